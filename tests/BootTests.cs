/*
 * On a fresh profile, boot leads to the movie scene with a 30 frame target; once the tutorial is
 * marked seen it goes straight to MainScene, each within the 3f limit given to Until.
 */
using Example;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootGoesToTheMovieFirstAndToMainSceneOnceTheTutorialWasSeen()
	{
		using (var game = new GameRun())
		{
			Engine.LoadScene(Scenes.BootScene);
			Assert.True(game.Until(() => Application.loadedLevelName != Scenes.BootScene, 3f));
			Assert.Equal("MovieScene", Application.loadedLevelName);
			Assert.Equal(30, Application.targetFrameRate);
			game.AssertNoExceptions();
		}
		using (var game = new GameRun().TutorialSeen())
		{
			Engine.LoadScene(Scenes.BootScene);
			Assert.True(game.Until(() => Application.loadedLevelName != Scenes.BootScene, 3f));
			Assert.Equal("MainScene", Application.loadedLevelName);
			game.AssertNoExceptions();
		}
	}
}
