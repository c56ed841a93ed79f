/*
 * Data classes built from the server's SFSObject payloads, one per play-result type, chosen by
 * BattleCommandsParser from the "type" field. Each constructor reads fixed keys, and GameEnd wraps
 * a nested RoundResolve read from "roundResolve".
 */
using Sfs2X.Entities.Data;
using Sfs2X.Logging;

public struct PlayerPlay {
	public string player;
	public int itemIndex;

	public override string ToString() {
		return string.Format("[PlayerPlay] player[{0}] itemIndex[{1}]", player, itemIndex);
	}
}

public class PlaySuccess: IPlayResult {
}

public class PlayFailure: IPlayResult {

	public readonly string Error;

	public PlayFailure(ISFSObject data) {
		Error = data.GetUtfString("error");
	}
}

public class GameBegin: IPlayResult {

	/// <summary>
	/// Two slots: a "vitals" array longer than two throws IndexOutOfRangeException in the loop, and
	/// a shorter one leaves the remaining slots default.
	/// </summary>
	public Vital[] StartVitals = new Vital[2];

	public GameBegin(ISFSObject data) {
		var vitals = data.GetSFSArray("vitals");
		for (int i = 0; i < vitals.Size(); i++) {
			var vital = vitals.GetSFSObject(i);
			this.StartVitals[i] = default(Vital);
			this.StartVitals[i].playerName = vital.GetUtfString("playerName");
			this.StartVitals[i].health = vital.GetInt("health");
			this.StartVitals[i].energy = vital.GetInt("energy");
		}
	}
}

public class RoundResolve: IPlayResult {

	public const int UNABLE_TO_PLAY = -100;

	public ISFSArray BattleCommands;
	/// <summary>
	/// Same two-slot rule as GameBegin applies to "playerPlays".
	/// </summary>
	public PlayerPlay[] PlayerPlays = new PlayerPlay[2];

	public RoundResolve(ISFSObject data) {
		var playerPlays = data.GetSFSArray("playerPlays");
		for (int i = 0; i < playerPlays.Size(); i++) {
			var playerPlay = playerPlays.GetSFSObject(i);
			this.PlayerPlays[i].player = playerPlay.GetUtfString("playerName");
			this.PlayerPlays[i].itemIndex = playerPlay.GetInt("itemIndex");
		}

		// Kept as the raw SFS array; its entries are not parsed here.
		this.BattleCommands = data.GetSFSArray("commands");
	}
}

public class GameEnd: IPlayResult {

	public RoundResolve RoundResolve;
	public string PlayerWon;
	public string Result;

	/// <summary>
	/// This and the two-string constructor leave RoundResolve null, so readers of GameEnd must
	/// handle that.
	/// </summary>
	public GameEnd() {
	}

	public GameEnd(string playerWon, string result) {
		PlayerWon = playerWon;
		Result = result;
	}

	public GameEnd(ISFSObject data) {
		this.RoundResolve = new RoundResolve(data.GetSFSObject("roundResolve"));
		this.PlayerWon = data.GetUtfString("playerWon");
		this.Result = data.GetUtfString("result");
	}
}
