using UnityEngine;

/// <summary>
/// Leaves the battle: tells the server the player quits the game room and goes back to where the
/// game type was started from.
/// </summary>
public class RoomChanges : MonoBehaviour
{
	public void Quit()
	{
		// The tutorial plays offline, with no room to leave.
		var room = Singleton<RoomService>.Instance.FindGameRoomSelf();
		if (room != null)
		{
			var cmd = new ExtensionCommand(Requests.GameQuit);
			cmd.Params.Add("roomId", room.Id);
			Singleton<Server>.Instance.Send(cmd);
		}

		var settings = BattleHat.Settings;
		var gameType = settings != null ? settings.GameType : GameType.Tutorial;
		// Cleared so the overlay in the next scene starts hidden.
		BattleHat.ClearSettings();

		switch (gameType)
		{
			case GameType.PG:
				SceneLoader.LoadMainSceneTo(MainSceneState.Play1);
				break;
			case GameType.PvP:
				SceneLoader.LoadMainSceneTo(MainSceneState.Play2);
				break;
			case GameType.Arena:
				SceneLoader.LoadArenaAfterMatch();
				break;
			default:
				SceneLoader.LoadScene("MainScene");
				break;
		}
	}
}
