// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public interface Room
	{
		int Id { get; }
		string Name { get; }
		bool IsGame { get; }
		bool IsJoined { get; }
		/// <summary>
		/// The variable, or null when the room has none by that name.
		/// </summary>
		RoomVariable GetVariable(string name);
		List<RoomVariable> GetVariables();
		bool ContainsVariable(string name);
		void SetVariable(RoomVariable roomVariable);
	}

	public class SFSRoom : Room
	{
		private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();

		public SFSRoom(int id, string name, bool isGame = false)
		{
			Id = id;
			Name = name;
			IsGame = isGame;
		}

		public int Id { get; private set; }

		public string Name { get; private set; }

		public bool IsGame { get; private set; }

		public bool IsJoined { get; set; }

		public RoomVariable GetVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;

		public List<RoomVariable> GetVariables() => new List<RoomVariable>(variables.Values);

		public bool ContainsVariable(string name) => variables.ContainsKey(name);

		public void SetVariable(RoomVariable roomVariable)
		{
			if (roomVariable.IsNull())
			{
				variables.Remove(roomVariable.Name);
			}
			else
			{
				variables[roomVariable.Name] = roomVariable;
			}
		}

		public override string ToString() => string.Format("[Room: {0}, Id: {1}, isGame: {2}]", Name, Id, IsGame);
	}
}
