// Replacement for the SmartFox client API, written for this project (not the real Sfs2X library).
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public interface User
	{
		int Id { get; }
		string Name { get; }
		bool IsItMe { get; }
		/// <summary>
		/// The variable, or null when the user has none by that name.
		/// </summary>
		UserVariable GetVariable(string name);
		List<UserVariable> GetVariables();
		bool ContainsVariable(string name);
		/// <summary>
		/// Stores a variable locally; a null-valued variable removes it. The server's updates come
		/// through here.
		/// </summary>
		void SetVariable(UserVariable userVariable);
	}

	public class SFSUser : User
	{
		private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

		public SFSUser(int id, string name, bool isItMe = false)
		{
			Id = id;
			Name = name;
			IsItMe = isItMe;
		}

		public int Id { get; private set; }

		public string Name { get; private set; }

		public bool IsItMe { get; private set; }

		public UserVariable GetVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;

		public List<UserVariable> GetVariables() => new List<UserVariable>(variables.Values);

		public bool ContainsVariable(string name) => variables.ContainsKey(name);

		public void SetVariable(UserVariable userVariable)
		{
			if (userVariable.IsNull())
			{
				variables.Remove(userVariable.Name);
			}
			else
			{
				variables[userVariable.Name] = userVariable;
			}
		}

		public override string ToString() => string.Format("[User: {0}, Id: {1}, isItMe: {2}]", Name, Id, IsItMe);
	}
}
