/*
 * Starts the intro tutorial. It disables the connection handler, plays the intro movie and tells
 * the server to enter the tutorial battle state. It then loads the battle scene against a fixed
 * goat opponent, using the player's own portrait.
 */
using System.Collections;
using ConnectionHandling;
using UnityEngine;

public class PlayMovieAndStartTutorial : MonoBehaviour
{
	public BattleHat BattleHat;

	private void Start()
	{
		StartCoroutine(PlayMovie());
	}

	private IEnumerator PlayMovie()
	{
		Singleton<ConnectionHandler>.Instance.Disable();
		yield return null; //let the connection handler disable

		//play movie (this does not work in the editor)
		Handheld.PlayFullScreenMovie("Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

		//set the server state to (hopefully) what we want to play
		Singleton<Server>.Instance.Send(new InternalCommand("battlescene.tutorial"));

		// Goldie stays unless SmartFox, its own user and a "portrait" user variable all exist.
		// Enum.Parse then needs the exact name of a Character member, or it throws and the scene
		// is not loaded.
		var ownPortrait = Character.goldie;
		if (Singleton<Server>.Instance.SmartFox != null)
		{
			var user = Singleton<Server>.Instance.SmartFox.MySelf;
			if (user != null)
			{
				var portraitVariable = user.GetVariable("portrait");
				if (portraitVariable != null)
				{
					var portraitString = portraitVariable.GetStringValue();
					ownPortrait = (Character)System.Enum.Parse(typeof(Character), portraitString);
				}
			}
		}

		StartCoroutine(BattleHat.LoadBattleScene(
			new BattleHatSettings
			{
				GameResults = new GameResult[0],
				GameType = GameType.Tutorial,
				OwnInfo = new PlayerInfo { Alias = "You", Portrait = ownPortrait },
				OppInfo = new PlayerInfo { Alias = "the goat", Portrait = Character.goat }
			}));
	}
}
