using System.Linq;
using ElreFen;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One test a job of the game, typed into the example as a player would.
	/// </summary>
	public class JobTests : GameTest
	{
		private static bool BannerShows()
		{
			Rect banner = new Rect();
			return HZBannerAd.GetCurrentBannerDimensions(ref banner);
		}

		[Fact]
		public void LaunchStartsTheServicesSignsInAndHintsTheFirstTap()
		{
			Do("player p1 Bob 3", "launch");
			Assert.True(HeyzapAds.started && PlayGamesPlatform.activated);
			Assert.Equal("Player", PlayerPrefs.GetString("LocalUsername"));
			Assert.Equal("f", PlayerPrefs.GetString("GameCenterDisabled"));
			Assert.Equal(3, SocialModule.NextOpponents["p1"].score);
			Assert.True(scene.menu.overlay.gameObject.activeSelf);
			Assert.False(scene.soundButton.gameObject.activeSelf || scene.noAdsButton.gameObject.activeSelf);
			Do("wait 2.1");
			Assert.False(scene.menu.overlay.gameObject.activeSelf || scene.menu.tapToStart.activeSelf);
			Do("wait 0.2");
			Assert.True(scene.menu.tapToStart.activeSelf);
		}

		[Fact]
		public void TapStartsAGameAgainstTheNextOpponent()
		{
			Do("pref BestScore 4", "player p1 Bob 3", "player p2 Cid 8", "player p3 Dan 6", "launch", "tap", "wait 1");
			Assert.Equal(MenuManager.MenuState.Gameplay, scene.menu.state);
			Assert.Equal("Dan: 6", scene.menu.nextOpponentLabel.text);
			Assert.True(scene.menu.opponentLabel.isActiveAndEnabled);
			Assert.False(scene.menu.mainMenu.activeSelf);
			Assert.Equal(1, PlayerData.TimesPlayed);
		}

		[Fact]
		public void ReachingTheOtherSideScoresOnce()
		{
			Do("player p1 Bob 1", "player p2 Cid 5", "launch", "tap", "wait 1");
			string shown = Do("enter right", "wait 0.3");
			Assert.Equal("1", scene.menu.scoreText.text);
			Assert.Contains("+1 \"+1\"", shown);
			Assert.True(scene.menu.tutorialHint.activeSelf);
			Assert.Equal(0.1f, Time.timeScale, 3);
			Do("tap");
			Assert.Equal(1f, Time.timeScale);
			Do("exit right", "enter right");
			Assert.Equal("1", scene.menu.scoreText.text);
			shown = Do("enter left");
			Assert.Equal("2", scene.menu.scoreText.text);
			Assert.Contains("leftLandedFX", shown);
			Assert.True(scene.rightBra.highlight.isActiveAndEnabled);
			Assert.False(scene.leftBra.highlight.gameObject.activeSelf);
			Assert.Equal("Bob: 1", scene.menu.nextOpponentLabel.text);
			Do("wait 0.6");
			Assert.Equal("Cid: 5", scene.menu.nextOpponentLabel.text);
		}

		[Fact]
		public void PassingAnEarlierBestIsANewRecord()
		{
			Do("pref BestScore 2", "launch");
			Play(2);
			Assert.Equal("mainLoop", scene.menu.mainLoop.clip.name);
			Assert.Contains("mainLoopNewRecord, newRecord", Do("enter right"));
			Assert.Equal("New Record!", scene.menu.goBestScore.text);
			Assert.Equal(3, PlayerData.BestScore);
		}

		[Fact]
		public void DeathTriggerEndsTheGame()
		{
			Do("launch");
			Play(2);
			Do("enter death", "wait 0.9");
			Assert.Equal(MenuManager.MenuState.GameOver, scene.menu.state);
			Assert.Equal("Best: 2", scene.menu.goBestScore.text);
			Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
			Assert.True(BannerShows());
			Assert.False(scene.menu.goTapToRestart.activeSelf);
			Do("wait 0.2");
			Assert.True(scene.menu.goTapToRestart.activeSelf);
			Social.LoadScores(LeaderboardLoader.Instance.leaderboardID, scores => Assert.Equal(2, scores.Single().value));
		}

		[Fact]
		public void TapOnGameOverRestartsWithoutTheFirstLaunchSetup()
		{
			Do("launch");
			Play(1);
			GameOver();
			Example.Scene first = scene;
			HeyzapAds.started = false;
			Do("tap");
			Assert.True(scene.menu.overlay.gameObject.activeSelf);
			Do("wait 0.5");
			Assert.NotSame(first, scene);
			Assert.True(MenuManager.HasRestartedOnce());
			Assert.False(HeyzapAds.started);
			Assert.Equal(MenuManager.MenuState.MainMenu, scene.menu.state);
			Assert.True(scene.menu.overlay.gameObject.activeSelf);
			Do("wait 0.3");
			Assert.False(scene.menu.overlay.gameObject.activeSelf);
		}

		[Fact]
		public void LeaderboardBarsRiseAndOvertakeInAChain()
		{
			Do("launch");
			Play(2);
			GameOver();
			Assert.True(scene.bars.unknownEnemyBar.gameObject.activeSelf);
			Do("press bars");
			Assert.False(scene.bars.finger.activeSelf);
			Assert.Equal("Daniel", scene.bars.enemyName.text);
			Restart();
			Play(9);
			Do("enter death", "wait 0.9");
			Assert.Equal(23.1f, scene.bars.playerBar.anchoredPosition.y, 1);
			Assert.True(scene.bars.deltaLabel.gameObject.activeSelf);
			Do("wait 3");
			Assert.Equal("+0", scene.bars.deltaLabel.text);
			Assert.Equal("9", scene.bars.playerBarScore.text);
			Assert.Equal("10", scene.bars.enemyBarScore.text);
			Assert.Equal(10, PlayerData.NextCompetitorScore);
			Assert.False(scene.bars.leaderboardAnimator.enabled);
		}
	}
}
