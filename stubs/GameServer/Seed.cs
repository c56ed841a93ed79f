// Plain stand-in for the game's server (the real server is not rebuilt): its starting data.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>
	/// The data every new player starts from, read from seed.json (embedded in the program) or
	/// from the file given with --data. Free-form parts stay JSON and become SFSObjects as sent.
	/// </summary>
	public class Seed
	{
		public string Zone = "ScavengerArena";
		public string ClientVersion = "10";
		public int StartingScrap;
		public int StartingBoxes;
		public int BoxPrice;
		public int BreakItemEarn;
		public int MaxBuildSlots = 8;
		/// <summary>Price of the slot that brings the build to the key's size.</summary>
		public Dictionary<string, int> BuildSlotPrices = new Dictionary<string, int>();
		public List<string> Characters = new List<string>();
		public List<string> UnlockedPortraits = new List<string>();
		public string StartingPortrait = "goldie";
		public RankEntry StartingRank = new RankEntry { Num = 25 };
		public List<RankEntry> Ranks = new List<RankEntry>();
		public int EncountersPassed;
		/// <summary>{ id, name, nametype, picture, stats: {...}, statusEffect?: {...} }</summary>
		public List<JsonElement> ItemTemplates = new List<JsonElement>();
		/// <summary>Template ids of the items a new player owns.</summary>
		public List<int> StartingItems = new List<int>();
		/// <summary>Template ids equipped at start; each takes the first owned item of that id.</summary>
		public List<int> StartingBuild = new List<int>();
		/// <summary>{ name, portrait, HP, MP, behavior, taunts, scrap?, item?: template id }</summary>
		public List<JsonElement> Encounters = new List<JsonElement>();
		public QuestSeed DailyQuests = new QuestSeed();

		public class RankEntry
		{
			public int Num;
			public int Stars;
		}

		public class QuestSeed
		{
			public int Exchanges = 1;
			public int RefreshHours = 24;
			/// <summary>{ questId, title, description, progressGoal, scrap, isComplete, progress?, isStarter }</summary>
			public List<JsonElement> Assigned = new List<JsonElement>();
			/// <summary>Quests handed out, in order, after a claim or an exchange.</summary>
			public List<JsonElement> Pool = new List<JsonElement>();
		}

		/// <summary>
		/// Reads the file, or the embedded seed.json when file is null.
		/// </summary>
		public static Seed Load(string file = null)
		{
			string json;
			if (file != null)
			{
				json = File.ReadAllText(file);
			}
			else
			{
				using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GameServer.seed.json"))
				using (var reader = new StreamReader(stream))
				{
					json = reader.ReadToEnd();
				}
			}
			var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };
			return JsonSerializer.Deserialize<Seed>(json, options);
		}

		/// <summary>
		/// JSON object to SFSObject: whole numbers become int (long when too big), others double;
		/// arrays become SFSArrays.
		/// </summary>
		public static SFSObject ToSFSObject(JsonElement json)
		{
			var obj = SFSObject.NewInstance();
			foreach (var property in json.EnumerateObject())
			{
				obj.Put(property.Name, ToWrapper(property.Value));
			}
			return obj;
		}

		private static SFSDataWrapper ToWrapper(JsonElement json)
		{
			switch (json.ValueKind)
			{
				case JsonValueKind.Object:
					return new SFSDataWrapper(SFSDataType.SFS_OBJECT, ToSFSObject(json));
				case JsonValueKind.Array:
					var arr = SFSArray.NewInstance();
					foreach (var item in json.EnumerateArray())
					{
						arr.Add(ToWrapper(item));
					}
					return new SFSDataWrapper(SFSDataType.SFS_ARRAY, arr);
				case JsonValueKind.String:
					return new SFSDataWrapper(SFSDataType.UTF_STRING, json.GetString());
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new SFSDataWrapper(SFSDataType.BOOL, json.GetBoolean());
				case JsonValueKind.Number:
					if (json.TryGetInt32(out int i))
					{
						return new SFSDataWrapper(SFSDataType.INT, i);
					}
					if (json.TryGetInt64(out long l))
					{
						return new SFSDataWrapper(SFSDataType.LONG, l);
					}
					return new SFSDataWrapper(SFSDataType.DOUBLE, json.GetDouble());
			}
			return new SFSDataWrapper(SFSDataType.NULL, null);
		}
	}
}
