/*
 * Logs in as a guest and waits until scrap and rank have both arrived. It then checks the guest's
 * starting 3500 scrap and that at least two portraits are unlocked.
 */
using ConnectionHandling;
using Xunit;

public class LoginTests
{
	[Fact]
	public void GuestLoginReachesOnlineWithTheAccountFetched()
	{
		using (var game = new GameRun())
		{
			game.LoginAsGuest();
			Assert.True(game.Until(() => Singleton<EconomyService>.Instance.Scrap.IsReady && Singleton<RankService>.Instance.CurrentRank.IsReady));
			Assert.Equal(3500, Singleton<EconomyService>.Instance.Scrap.Value);
			Assert.True(Singleton<PortraitsService>.Instance.UnlockedPortraits.Count >= 2);
			game.AssertNoExceptions();
		}
	}
}
