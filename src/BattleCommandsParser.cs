/*
 * Converts "game.play" server extension commands into typed play results, keeps the newest one per
 * room id, and hands it to one registered receiver. The constructor registers the singleton with
 * the server as a command receiver. Receive picks a result class by the payload's "type" string,
 * stores it for its room and calls PushResolve. Subscribe also calls PushResolve, so a receiver
 * that registers late still gets the last result for the room it reports. A new Subscribe replaces
 * any earlier receiver.
 */
using System;
using System.Collections.Generic;

using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;

public class BattleCommandsParser: Singleton<BattleCommandsParser>, ICommandReceiver {

	/// <summary>
	/// Battle field reference.
	/// </summary>
	private IRoundResolveReceiver receiver;

	/// <summary>
	/// Entries are overwritten per room and never removed here, so a re-subscribing receiver gets
	/// the same stored result again.
	/// </summary>
	private readonly Dictionary<int, IPlayResult> roundResolves = new Dictionary<int, IPlayResult>();

	public BattleCommandsParser() {
		Singleton<Server>.Instance.Subscribe(this);
	}

	public void Subscribe(IRoundResolveReceiver receiver) {
		this.receiver = receiver;
		this.PushResolve();
	}

	public void Unsubscribe(IRoundResolveReceiver receiver) {
		// Clears only when the caller is the current receiver, so an old receiver unsubscribing
		// late does not drop a newer one.
		if (this.receiver == receiver) {
			this.receiver = null;
		}
	}

	#region ICommandReceiver implementation
	public bool Receive(Command command) {
		var cmd = command as ExtensionCommand;
		if (cmd != null && cmd.Cmd == "game.play") {
			int roomId = (int)cmd.Params["roomId"];

			var data = cmd.Params["playresult"] as ISFSObject;
			IPlayResult roundResolve;

			switch (data.GetUtfString("type")) {
			case "PlaySuccess":
				roundResolve = new PlaySuccess();
				break;
			case "PlayFailure":
				roundResolve = new PlayFailure(data);
				break;
			case "GameBegin":
				roundResolve = new GameBegin(data);
				break;
			case "RoundResolve":
				roundResolve = new RoundResolve(data);
				break;
			case "GameEnd":
				roundResolve = new GameEnd(data);
				// Reported when the end is parsed, whether or not a receiver is registered.
				Singleton<AnalyticsService>.Instance.EndedDuel(DuelEndType.Finish);
				break;
			default:
				// Throws before the dictionary is written, so the room keeps its previous result.
				throw new Exception("Invalid type of PlayResult!");
			}

			Singleton<Logger>.Instance.Log("Adding " + roundResolve.GetType().Name + " for room id: " + roomId);
			this.roundResolves[roomId] = roundResolve;

			this.PushResolve();
			return true;
		}
		return false;
	}
	#endregion

	private void PushResolve() {
		if (this.receiver == null) {
			return;
		}

		int roomId = this.receiver.InWhatRoom();

		IPlayResult result;
		// TryGetValue leaves result null when the room has no entry.
		this.roundResolves.TryGetValue(roomId, out result);

		if (result == null) {
			Singleton<Logger>.Instance.Log("Receiver is for room id: " + roomId + " but there are not round resolves.");
			return;
		}

		// Exact type comparison, so a subclass of these types would match no branch.
		if (result.GetType() == typeof(GameBegin)) {
			this.receiver.OnBattleBegin(result as GameBegin);
		} else if (result.GetType() == typeof(RoundResolve)) {
			this.receiver.OnRoundResolve(result as RoundResolve);
		} else if (result.GetType() == typeof(GameEnd)) {
			this.receiver.OnBattleEnd(result as GameEnd);
		} else if (result.GetType() == typeof(PlaySuccess)) {
			this.receiver.OnPlaySuccess();
		} else if (result.GetType() == typeof(PlayFailure)) {
			this.receiver.OnPlayFailure();
		}
	}
}
