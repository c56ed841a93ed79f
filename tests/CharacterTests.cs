/*
 * A locked portrait cannot be confirmed in the character picker, while an unlocked one is saved on
 * the server, in the SmartFox user variable and on the main menu portrait. With the server down,
 * no portrait counts as unlocked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
	[Fact]
	public void PickerRefusesALockedCharacterAndChangesThePortraitToAnUnlockedOne()
	{
		using (var game = new GameRun())
		{
			game.LoginPastTips();
			game.Tap("CharacterPortrait");
			Assert.True(game.Until(() => Engine.FindByPath("CharacterSceneUI") != null), "CharacterScene not loaded");
			game.Run(0.2f);
			var tiles = game.Get<CharacterSceneUI>().Characters;
			Assert.True(tiles.Single(t => t.Character == Character.mike).Locked.activeSelf);
			Assert.False(tiles.Single(t => t.Character == Character.jack).Locked.activeSelf);

			game.Tap("mike");
			Assert.False(game.Find("ConfirmButton").GetComponent<Button>().interactable);
			// Engine.Tap reports false here, because the confirm button is not interactable.
			Assert.False(Engine.Tap(game.Find("ConfirmButton")));
			game.Tap("CancelSelectionButton");

			game.Tap("jack");
			game.Tap("ConfirmButton");
			Assert.True(game.Until(() => Engine.FindByPath("Menu/Character/CharacterPortrait") != null), "not back in MainScene");
			game.Run(0.5f);

			Assert.Equal("jack", game.OnServer(p => p.Portrait));
			Assert.Equal("jack", Singleton<Server>.Instance.SmartFox.MySelf.GetVariable("portrait").GetStringValue());
			Assert.Equal("jack", game.Find("CharacterPortrait").GetComponent<Image>().sprite.name);
			Assert.Equal(Character.jack, game.Get<ChracterSceneUI>().SelectedCharacter);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AnotherPortraitTappedBeforeTheUnlockedOnesArriveCountsAsLocked()
	{
		// With the server down the unlock list never arrives, so even jack, unlocked in the first
		// test, cannot be confirmed.
		using (var game = new GameRun(serverUp: false).TutorialSeen())
		{
			game.Load("CharacterScene");
			game.Tap("jack");
			Assert.False(game.Find("ConfirmButton").GetComponent<Button>().interactable);
			game.AssertNoExceptions();
		}
	}
}
