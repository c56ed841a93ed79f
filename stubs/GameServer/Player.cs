// Plain stand-in for the game's server (the real server is not rebuilt): one player's state.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>
	/// What the server keeps for one user name while it runs. Partial: the battle part adds its
	/// own fields in its own file.
	/// </summary>
	public partial class Player
	{
		public string Name;
		public string Alias;
		public int Scrap;
		public int Boxes;
		/// <summary>Item records as sent to the client ({ _id, itemId, version, creationDate, stats... }).</summary>
		public List<ISFSObject> Items = new List<ISFSObject>();
		/// <summary>Item "_id"s, one a build slot; its length is the number of slots.</summary>
		public List<string> Build = new List<string>();
		public List<string> UnlockedPortraits = new List<string>();
		public string Portrait;
		public int RankNum;
		public int RankStars;
		public int EncountersPassed;
		public bool InArena;
		/// <summary>Quest records as sent to the client ({ _id, questId, title, ..., isComplete }).</summary>
		public List<ISFSObject> Quests = new List<ISFSObject>();
		public int ExchangesLeft;
		public long NextQuestUpdate;
		/// <summary>Index of the next quest to take from the seed's pool.</summary>
		public int QuestPoolNext;

		public ISFSObject FindItem(string id) => Items.Find(i => i.GetUtfString("_id") == id);

		public ISFSObject FindQuest(string id) => Quests.Find(q => q.GetUtfString("_id") == id);

		public int Slots => Build.Count;
	}
}
