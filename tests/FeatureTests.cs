using System.Linq;
using ElreFen;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One test for each thing the game does, typed into the example as a player would.
	/// </summary>
	public class FeatureTests : GameTest
	{
		/// <summary>
		/// The rectangle only fills the by-ref slot; the bool result alone says whether a banner is
		/// up.
		/// </summary>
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
			// The overlay and the tap hint are both hidden at 2.1 s, and the hint appears by 2.3
			// s, so it comes only after the overlay has gone.
			Do("wait 2.1");
			Assert.False(scene.menu.overlay.gameObject.activeSelf || scene.menu.tapToStart.activeSelf);
			Do("wait 0.2");
			Assert.True(scene.menu.tapToStart.activeSelf);
		}

		[Fact]
		public void TapStartsAGameAgainstTheNextOpponent()
		{
			// With a best of 4, the opponent shown is the lowest score above it: Dan 6 is picked
			// over Cid 8, and Bob 3 is skipped.
			Do("pref BestScore 4", "player p1 Bob 3", "player p2 Cid 8", "player p3 Dan 6", "launch", "tap", "wait 1");
			Assert.Equal(MenuManager.MenuState.Gameplay, scene.menu.state);
			Assert.Equal("Dan: 6", scene.menu.nextOpponentLabel.text);
			Assert.True(scene.menu.opponentLabel.isActiveAndEnabled);
			Assert.False(scene.menu.mainMenu.activeSelf);
			Assert.Equal(1, PlayerData.TimesPlayed);
			Assert.False(scene.roll.GetComponent<Rigidbody2D>().isKinematic);
		}

		[Fact]
		public void ReachingTheOtherSideScoresOnce()
		{
			Do("player p1 Bob 1", "player p2 Cid 5", "launch", "tap", "wait 1");
			string shown = Do("enter right", "wait 0.3");
			Assert.Equal("1", scene.menu.scoreText.text);
			Assert.Contains("+1 \"+1\"", shown);
			Assert.True(scene.menu.tutorialHint.activeSelf);
			// The first point slows time to 0.1 behind the tutorial hint, and the next tap
			// restores 1.
			Assert.Equal(0.1f, Time.timeScale, 3);
			Do("tap");
			Assert.Equal(1f, Time.timeScale);
			// Leaving and re-entering the same side must not score; only the opposite side counts.
			Do("exit right", "enter right");
			Assert.Equal("1", scene.menu.scoreText.text);
			shown = Do("enter left");
			Assert.Equal("2", scene.menu.scoreText.text);
			Assert.Contains("leftLandedFX", shown);
			// After a left landing the right side becomes the highlighted target.
			Assert.True(scene.rightBra.highlight.isActiveAndEnabled);
			Assert.False(scene.leftBra.highlight.gameObject.activeSelf);
			// At 2 the player has passed Bob's 1, but the label still shows Bob until about 0.6 s
			// later.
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
			// The third point passes the saved best of 2, so the music switches to the record loop
			// and BestScore becomes 3.
			Assert.Contains("mainLoopNewRecord, newRecord", Do("enter right"));
			Assert.Equal("New Record!", scene.menu.goBestScore.text);
			Assert.True(scene.menu.goBestScore.GetComponent<Flicker>().enabled);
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
			Assert.Equal(1f, scene.menu.goBestScore.color.a);
			Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
			Assert.True(BannerShows());
			// The restart hint is still hidden 0.9 s after death and shown by 3.1 s.
			Assert.False(scene.menu.goTapToRestart.activeSelf);
			Do("wait 2.2");
			Assert.True(scene.menu.goTapToRestart.activeSelf);
			// The posted score must be the only entry on the board.
			Social.LoadScores(LeaderboardLoader.Instance.leaderboardID, scores => Assert.Equal(2, scores.Single().value));
		}

		[Fact]
		public void TapOnGameOverRestartsWithoutTheFirstLaunchSetup()
		{
			Do("launch");
			Play(1);
			GameOver();
			Example.Scene first = scene;
			// Cleared by hand, so that the later false proves the restart skipped the first-launch
			// ad setup.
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
			// Compared to one decimal place.
			Assert.Equal(23.1f, scene.bars.playerBar.anchoredPosition.y, 1);
			Assert.True(scene.bars.deltaLabel.gameObject.activeSelf);
			Do("wait 3");
			Assert.Equal("+0", scene.bars.deltaLabel.text);
			Assert.Equal("9", scene.bars.playerBarScore.text);
			Assert.Equal("10", scene.bars.enemyBarScore.text);
			Assert.Equal(10, PlayerData.NextCompetitorScore);
			Assert.False(scene.bars.leaderboardAnimator.enabled);
		}

		[Fact]
		public void FriendsBoardRanksTheBestAndCrownsTheLeader()
		{
			// The virtual friends are Alex 2 and Marie 4, so a score of 5 makes the local player
			// the leader, and leading turns the ads off.
			Do("virtual", "facebook 77 Ann user_friends publish_actions", "launch");
			Play(5);
			Do("enter death", "wait 0.1");
			Assert.Equal(5, Facebook.FacebookSession.scores["77"]);
			Assert.True(LeaderboardLoader.Instance.GetLeader().isLocal);
			Assert.Equal("Marie", LeaderboardLoader.Instance.GetNext().name);
			Assert.Equal("Alex", LeaderboardLoader.Instance.GetCurrent().name);
			Assert.True(PlayerData.AdsDisabled);
			Assert.Equal(1, PlayerPrefs.GetInt("AdsDisabled"));
			Assert.Contains("number1AmongFriendsSound", Do("wait 0.5"));
			Assert.True(BannerManager.Instance.banner.activeSelf);
			Assert.Contains("#1", BannerManager.Instance.message.text);
			// The banner ad stays hidden once ads are disabled.
			Assert.False(BannerShows());
		}

		[Fact]
		public void GameServiceButtonsSignInAndOpenTheLeaderboard()
		{
			// The refusal makes the launch skip sign-in; the opponent is added afterwards so that
			// only a later sign-in can load it.
			Do("pref BestScore 1", "refuse", "launch", "player p1 Bob 3");
			Assert.False(Social.localUser.authenticated);
			Social.localUser.refuses = false;
			// The gameCenter button is not shown on the main menu, so the sign-in retry comes from
			// the noAds press.
			Assert.Equal("gameCenter is not shown\n", Do("press gameCenter"));
			Do("press noAds");
			Assert.True(Social.localUser.authenticated);
			Assert.Equal("f", PlayerPrefs.GetString("GameCenterDisabled"));
			Assert.Equal("Bob", SocialModule.NextOpponents["p1"].name);
			Social.localUser.authenticated = false;
			Play(1);
			GameOver();
			// Emptied so that the check below proves the press reloads the opponents.
			SocialModule.NextOpponents = null;
			Assert.Contains("click", Do("press gameCenter"));
			Assert.True(Social.localUser.authenticated);
			Assert.Equal("Bob", SocialModule.NextOpponents["p1"].name);
		}

		[Fact]
		public void NoAdsMenuComesAndGoes()
		{
			Do("pref BestScore 1", "launch", "wait 1");
			Assert.True(scene.restoreButton.gameObject.activeSelf);
			Do("press noAdsLabel", "wait 1.5");
			Assert.Equal(MenuManager.MenuState.NoAdsMenu, scene.menu.state);
			// Opening the menu pans the camera to x = -8 and crossfades the music to 0.05 / 0.95;
			// closing reverses both.
			Assert.Equal(-8f, scene.menu.mainCamera.transform.position.x, 2);
			Assert.Equal(new[] { 0.05f, 0.95f }, scene.menu.mainLoopMixer.weights);
			Assert.Equal(1f, scene.buyButton.transform.localScale.x);
			Assert.False(scene.restoreButton.gameObject.activeSelf || scene.menu.quoteAnimator.gameObject.activeSelf);
			Assert.Contains("pressFX, click", Do("press buy"));
			Do("press back", "tap");
			Assert.Equal(MenuManager.MenuState.MainMenu, scene.menu.state);
			Do("wait 1.5");
			Assert.Equal(0f, scene.menu.mainCamera.transform.position.x, 2);
			Assert.Equal(new[] { 1f, 0f }, scene.menu.mainLoopMixer.weights);
			Assert.False(scene.menu.noAdsMenu.activeSelf);
			Assert.True(scene.menu.quoteAnimator.gameObject.activeSelf);
			Assert.Equal(1f, scene.noAdsButton.transform.localScale.x);
			scene.buyButton.OnClick();
			Assert.DoesNotContain("pressFX", Do("tap"));
			Assert.Equal(MenuManager.MenuState.Gameplay, scene.menu.state);
		}

		[Fact]
		public void SoundButtonMutesAndTheLogoShakeFollows()
		{
			Do("pref BestScore 1", "launch", "wait 0.5", "press sound", "wait 0.6");
			Assert.True(AudioListener.pause);
			// Muting clears the logo's shake state and weight; unmuting gives the weight back at
			// once.
			Assert.Null(scene.menu.logoAnimator.states[1]);
			Assert.Equal(0f, scene.menu.logoAnimator.weights[1]);
			Assert.Contains("click", Do("press sound"));
			Assert.False(AudioListener.pause);
			Assert.Equal(1f, scene.menu.logoAnimator.weights[1]);
			// With the logo inactive, the shake state must still come back after the menu round
			// trip.
			scene.menu.logoAnimator.gameObject.SetActive(false);
			Do("press noAdsLabel", "press back", "wait 2");
			Assert.Equal("Logo Game Shaking", scene.menu.logoAnimator.states[1]);
		}

		[Fact]
		public void InterstitialEveryThirdGamePausesTheSoundUntilItCloses()
		{
			Do("launch");
			for (int game = 1; game <= 3; game++)
			{
				Play(1);
				Do("enter death", "wait 1.4");
				Assert.False(AudioListener.pause);
				Assert.True(BannerShows());
				Do("wait 0.2");
				// At 1.4 s the banner is up but the sound is not paused; only the third game's
				// interstitial pauses it, and it is resumed within 3 s.
				Assert.Equal(game == 3, AudioListener.pause);
				Do("wait 3");
				Assert.False(AudioListener.pause);
				Restart();
			}
			scene.menu.HideAds();
			Assert.False(BannerShows());
		}

		[Fact]
		public void ButtonsPulseWithTheMusicShrinkOnHideAndRestWhilePressed()
		{
			Do("pref BestScore 1", "launch", "wait 0.1");
			Transform noAds = scene.noAdsButton.transform;
			noAds.localScale = Vector3.one * 2f;
			// While held, the button rests at scale 1, and the pulse does not rewrite the scale.
			Do("down noAds");
			Assert.Equal(1f, noAds.localScale.x);
			noAds.localScale = Vector3.one * 2f;
			Do("wait 0.1");
			Assert.Equal(2f, noAds.localScale.x);
			Do("up noAds");
			Assert.Equal(1f, noAds.localScale.x);
			// With 64 zero samples there is no music level driving the pulse.
			Assert.Equal(new float[64], SoundButton.Samples);
			Do("tap", "wait 0.1");
			// Hiding shrinks the buttons over about 0.3 s, down to 0.
			Assert.InRange(noAds.localScale.x, 0.1f, 0.99f);
			Do("wait 0.2");
			Assert.Equal(0f, noAds.localScale.x);
		}

		[Fact]
		public void SettingsClicksAndResetClearsTheSavedData()
		{
			Do("pref BestScore 3", "launch");
			Assert.Contains("played: click", Do("press settings"));
			Do("press reset");
			// The -1 default shows the key was deleted, not zeroed.
			Assert.Equal(-1, PlayerPrefs.GetInt("BestScore", -1));
		}

		[Fact]
		public void IsnResultsParseCodeAndDescription()
		{
			// Fields are split on '|': code, then description; a third field is ignored.
			ISN_Error error = new ISN_Error("5|Timeout|later");
			Assert.Equal(5, error.Code);
			Assert.Equal("Timeout", error.Description);
			ISN_Result failed = new ISN_Result("3|Denied");
			Assert.True(failed.IsFailed);
			Assert.Equal("Denied", failed.Error.Description);
			Assert.True(new ISN_Result(true).IsSucceeded);
			// A null error counts as a failure.
			Assert.True(new ISN_Result((ISN_Error)null).IsFailed);
		}

		[Fact]
		public void MenuRollSpinsAndMirrorsHalfTheTimeOnceTheBestIsPastOne()
		{
			Do("pref BestScore 1", "launch", "wait 1");
			Rigidbody2D body = scene.roll.GetComponent<Rigidbody2D>();
			Assert.True(body.isKinematic);
			Assert.InRange(body.rotation, -260f, -240f);
			PlayerData.BestScore = 2;
			int mirrored = 0;
			for (int launch = 0; launch < 12; launch++)
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
				Do("wait 0.1");
				// A mirrored roll sits at x = 0.82 and spins the other way.
				if (scene.roll.transform.position.x == 0.82f)
				{
					mirrored++;
					Assert.True(scene.roll.GetComponent<Rigidbody2D>().rotation > 0f);
				}
			}
			// The bounds require at least one mirrored and one plain launch among the 12.
			Assert.InRange(mirrored, 1, 11);
		}
	}
}
