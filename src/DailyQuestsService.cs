/*
 * Keeps the player's daily quests in step with the server through three daily_quest responses: the
 * full assigned list (with exchanges left and next update time), a completion, and a progress
 * update, each published through a ServerProp so listeners are told. Completion and progress find
 * their quest by ID in the list the info response set, so they rely on that response having
 * arrived first. DeleteQuest and AddQuest edit that same list in place without notifying
 * subscribers.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class DailyQuestsService : Singleton<DailyQuestsService>, ICommandReceiver
{


	public DailyQuestsService()
	{
		AssignedQuests = new ServerProp<List<QuestData>>();
		QuestCompleteDescription = new ServerProp<string>();
		QuestUpdateProgress = new ServerProp<int>();
		ExchangesLeft = 0;

		Singleton<Server>.Instance.Subscribe(this);
	}

	public ServerProp<List<QuestData>> AssignedQuests { get; private set; }
	public ServerProp<string> QuestCompleteDescription { get; set; }
	public ServerProp<int> QuestUpdateProgress { get; set; }
	public int ExchangesLeft { get; private set; }
	public long NextUpdateTime { get; private set; }

	/// <summary>
	/// Returns true for the three handled command names, even when no quest with the given ID is
	/// found, and false for anything else.
	/// </summary>
	public bool Receive(Command command)
	{
		var ecommand = command as ExtensionCommand;
		if (ecommand != null)
		{
			if (ecommand.Cmd == "daily_quest.get_assigned_quests_info")
			{
				var quests = (ISFSArray)ecommand.Params ["quests"];
                // Convert is used rather than a cast, so any numeric type the server sends is
                // accepted for these two fields.
                ExchangesLeft = Convert.ToInt32(ecommand.Params["exchangesLeft"]);
                NextUpdateTime = Convert.ToInt64(ecommand.Params["nextUpdateTime"]);

				SetAssignedQuests(quests);

				Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "Receive quests.Count = "+quests.Count, null);
				Singleton<Logger>.Instance.Log(LogTag.DailyQuests, "Receive ExchangesLeft = "+ExchangesLeft, null);
				return true;
			} 
			else if (ecommand.Cmd == "daily_quest.complete_quest")
			{
				var questID = (string)ecommand.Params ["id"];

				foreach (var quest in AssignedQuests.Value) {
					if (quest.ID.Equals (questID)) {
						quest.isComplete = true;
			            // The translated description is a format string that the quest's goal
			            // fills, e.g. a text with {0} and a goal of 5 shows 5 in its place.
			            QuestCompleteDescription.SetValueAndReady(string.Format(Localization.Translate(quest.description), quest.progressGoal));
						break;
					}
				}
				return true;
			} 
			else if (ecommand.Cmd == "daily_quest.update_progress")
			{
				var questID = (string)ecommand.Params ["id"];

				foreach (var quest in AssignedQuests.Value) {
					if (quest.ID.Equals (questID)) {
						// Unlike the info fields, progress is unboxed with a direct cast, so it
						// must arrive as an int.
						quest.progress = (int)ecommand.Params ["progress"];
						QuestUpdateProgress.SetValueAndReady(quest.progress);
						break;
					}
				}
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the removed quest's position, or -1 if none matches; with quests [a,b,c], deleting b
	/// returns 1 and leaves [a,c], and AddQuest(1, q) then puts q in b's old place.
	/// </summary>
	public int DeleteQuest(string id)
	{
		var index = -1;
		for (var i = 0; i < AssignedQuests.Value.Count; i++) {
			var quest = AssignedQuests.Value[i];
			if (quest.ID.Equals (id)) {
				index = i;
				break;
			}
		}

		if (index != -1) {
			AssignedQuests.Value.RemoveAt(index);
		}
		return index;
	}

	public void AddQuest(int index, QuestData quest)
	{
		AssignedQuests.Value.Insert(index, quest);
	}

	void SetAssignedQuests(ISFSArray questsArray)
	{
		var quests = new List<QuestData>();
		for (var i = 0; i < questsArray.Size(); i++)
		{
			var sfsquest = questsArray.GetSFSObject(i);

			var quest = new QuestData (sfsquest);

			quests.Add(quest);
		}
		// Publishing a fresh list replaces the old one and notifies subscribers, unlike the
		// in-place edits in DeleteQuest and AddQuest.
		AssignedQuests.SetValueAndReady(quests);
	}
}
