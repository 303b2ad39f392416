/*
 * Scripted lines run through the host, and the tests then read the game's statics, the prefs and
 * the leaderboard to check the rules behind each feature. Every test relies on the base
 * constructor having reset those statics first. AddFriend writes straight into the loader's
 * private cache, and Names reads its four slots as one string, so the leaderboard's choices can be
 * checked in a single assertion.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElreFen;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules, branches and error paths that the game's features rest on.
	/// </summary>
	public class RuleTests : GameTest
	{
		/// <summary>
		/// Friends besides the loader's virtual Alex (2) and Marie (4): no path of the game fills
		/// the board with more, so they go straight into its cache.
		/// </summary>
		private static void AddFriend(string name, int score)
		{
			// GetField returns null if the private field is renamed, and the next line then throws
			// NullReferenceException.
			FieldInfo cache = typeof(LeaderboardLoader).GetField("m_scoreCache", BindingFlags.Instance | BindingFlags.NonPublic);
			Dictionary<string, PlayerData.LeaderboardScore> scores = (Dictionary<string, PlayerData.LeaderboardScore>)cache.GetValue(LeaderboardLoader.Instance);
			// The indexer overwrites an entry with the same name, so adding a friend twice keeps
			// only the last score; the name doubles as playerID.
			scores[name] = new PlayerData.LeaderboardScore { name = name, playerID = name, score = score };
		}

		private static string Names(LeaderboardLoader loader)
		{
			// Empty slots print "-", so a missing neighbour still shows up in the assertion.
			Func<PlayerData.LeaderboardScore, string> name = score => score == null ? "-" : score.name;
			return name(loader.GetLeader()) + " " + name(loader.GetNext()) + " " + name(loader.GetCurrent()) + " " + name(loader.GetLast());
		}

		[Fact]
		public void SortScoresPicksTheNeighboursOfEachPlace()
		{
			Do("virtual", "launch", "wait 0.2");
			LeaderboardLoader loader = LeaderboardLoader.Instance;
			// Each call sets the local best and re-sorts the same loader, so friends added earlier
			// stay in the cache for later calls.
			Action<int> sort = best => { loader.SetLocalUserData("me", "Me", best); loader.SortScores(); };
			sort(5);
			Assert.Equal("Me Marie Alex Alex", Names(loader));
			sort(3);
			Assert.Equal("Marie Me Alex Alex", Names(loader));
			sort(1);
			// With best 1, Me falls below Marie (4) and Alex (2), giving rank 3.
			Assert.Equal(3, loader.GetCurrent().rank);
			Assert.Equal("Marie Alex Me Me", Names(loader));
			AddFriend("Zoe", 10);
			AddFriend("Yan", 1);
			sort(3);
			Assert.Equal("Zoe Marie Me Yan", Names(loader));
			// After Zoe (10) and Yan (1) are added, a best of 0 puts Me last, under Yan.
			sort(0);
			Assert.Equal("Zoe Alex Yan Me", Names(loader));
		}

		[Fact]
		public void LeadershipAmongFriendsIsGainedThenLost()
		{
			Do("virtual", "facebook 77 Ann user_friends publish_actions", "launch");
			Play(5);
			// The short wait checks the flag before the game-over sequence finishes; the later
			// wait lets it finish.
			Do("enter death", "wait 0.6");
			Assert.True(PlayerData.WasLeaderAmongFriends);
			Assert.Equal(1, PlayerPrefs.GetInt("WasLeaderAmongFriends"));
			Do("wait 2.5");
			Restart();
			// Zoe's 10 beats Ann's 5, so Ann loses the lead in the next game.
			AddFriend("Zoe", 10);
			Play(1);
			Do("enter death", "wait 0.1");
			Assert.False(PlayerData.AdsDisabled || PlayerData.WasLeaderAmongFriends);
			// The -1 default tells a stored 0 apart from a missing key.
			Assert.Equal(0, PlayerPrefs.GetInt("AdsDisabled", -1));
			Assert.Equal(0, PlayerPrefs.GetInt("WasLeaderAmongFriends", -1));
			string shown = Do("wait 0.5");
			Assert.Contains("gotOvertakenSound", shown);
			Assert.Contains("bannerMessage \"A friend overtook you: you are #2 now.\"", shown);
			Do("wait 3.1");
			Assert.False(BannerManager.Instance.banner.activeSelf);
		}

		[Fact]
		public void FacebookWithoutThePermissionsGetsNoScore()
		{
			// The login lacks publish_actions, unlike the test above.
			Do("virtual", "facebook 77 Ann user_friends", "launch");
			Play(5);
			GameOver();
			Assert.Empty(Facebook.FacebookSession.scores);
			Assert.False(PlayerData.WasLeaderAmongFriends);
		}

		[Fact]
		public void FacebookUserIsTheLocalScoreWithoutVirtualFriends()
		{
			Do("facebook 77 Ann user_friends publish_actions", "launch");
			Play(2);
			GameOver();
			Assert.Equal(2, Facebook.FacebookSession.scores["77"]);
			Assert.Equal("Ann", LeaderboardLoader.Instance.GetLeader().name);
		}

		[Fact]
		public void NoOpponentAboveTheBestClearsTheLabel()
		{
			// The opponents score 3 and 9 against a best of 9, and the one tied at 9 does not
			// count as above it.
			Do("pref BestScore 9", "player p1 Bob 3", "player p2 Cid 9", "launch", "tap", "wait 1.1");
			Assert.Equal(-1, SocialModule.NextOpponentScore);
			Assert.Equal("", scene.menu.nextOpponentLabel.text);
			Assert.False(scene.menu.gameplayMenu.activeSelf);
		}

		[Fact]
		public void OvertakeEndingLevelShakesTheBar()
		{
			Do("launch");
			Play(2);
			GameOver();
			Do("press bars", "wait 1");
			Restart();
			Play(8);
			Do("enter death", "wait 2.2");
			// Starting at 0 means only swings to the left register as the minimum.
			float left = 0f;
			for (int frame = 0; frame < 20; frame++)
			{
				Do("wait 0.05");
				// Twenty steps of 0.05 s sample the bar's x position through the shake.
				left = Math.Min(left, scene.bars.playerBar.localPosition.x);
			}
			Assert.Equal(8, PlayerData.NextCompetitorScore);
			Assert.True(scene.bars.leaderboardAnimator.enabled);
			Assert.True(left < -5f);
		}

		[Fact]
		public void BrokenJointSilencesTheDeathSound()
		{
			Do("launch");
			Play(1);
			Do("break left");
			string shown = Do("enter death");
			// The death still reaches the GameOver state, but the game-over sound is left out of
			// what the screen showed.
			Assert.DoesNotContain("gameOver", shown);
			Assert.Equal(MenuManager.MenuState.GameOver, scene.menu.state);
		}

		[Fact]
		public void IsnErrorWithoutASeparatorThrows()
		{
			// "5" has no separator, so reading the second part of the split goes past the end of
			// the array.
			Assert.Throws<IndexOutOfRangeException>(() => new ISN_Error("5"));
		}

		[Theory]
		[InlineData(null, PlayerData.SavedBool.Unknown)]
		[InlineData(0, PlayerData.SavedBool.False)]
		[InlineData(1, PlayerData.SavedBool.True)]
		[InlineData(2, PlayerData.SavedBool.Unknown)]
		public void UnderageIsReadFromThePrefs(int? saved, PlayerData.SavedBool underage)
		{
			// A null case leaves the key unset; 2 is outside 0 and 1 and reads as Unknown.
			if (saved != null) Do("pref Underage " + saved);
			Do("launch");
			Assert.Equal(underage, PlayerData.Underage);
		}

		[Fact]
		public void RefusedSignInIsNotTriedAgainOnLaterLaunches()
		{
			Do("refuse", "launch");
			Assert.Equal("t", PlayerPrefs.GetString("GameCenterDisabled"));
			// Sign-in stops refusing after launch, yet the restart must not try again because the
			// pref stays set.
			Social.localUser.refuses = false;
			Do("tap", "enter death", "wait 2");
			Restart();
			Assert.False(Social.localUser.authenticated);
		}

		[Fact]
		public void LaterLaunchAfterARefusalSkipsSignIn()
		{
			Do("pref GameCenterDisabled t", "player p1 Bob 3", "launch", "tap", "wait 1");
			Assert.False(Social.localUser.authenticated);
			Assert.Null(SocialModule.NextOpponents);
		}

		[Theory]
		[InlineData(false, false, true)]
		[InlineData(true, false, false)]
		[InlineData(false, true, false)]
		public void AdsShowOnlyWhenNeitherFlagIsSet(bool adsDisabled, bool boughtNoAds, bool shown)
		{
			Do("pref BoughtNoAds " + (boughtNoAds ? 1 : 0), "launch");
			PlayerData.AdsDisabled = adsDisabled;
			PlayerData.TimesPlayed = 2;
			Play(1);
			Do("enter death", "wait 1.6");
			Rect banner = new Rect();
			// The banner's presence and the paused audio are expected to match the case.
			Assert.Equal(shown, HZBannerAd.GetCurrentBannerDimensions(ref banner));
			Assert.Equal(shown, AudioListener.pause);
		}

		[Fact]
		public void InterstitialLeavesSoundMutedWhenItWasMuted()
		{
			// Sound is muted before play, and it must still be paused once the ad has had 5 s.
			Do("pref BestScore 1", "launch", "press sound");
			PlayerData.TimesPlayed = 2;
			Play(1);
			Do("enter death", "wait 5");
			Assert.True(AudioListener.pause);
		}

		[Fact]
		public void RecordInOneGameLeavesTheNextGamesRecordAndBestWorking()
		{
			Do("launch");
			Play(2);
			GameOver();
			Restart();
			Play(3);
			GameOver();
			Assert.Equal("New Record!", scene.menu.goBestScore.text);
			Restart();
			Play(1);
			GameOver();
			Assert.Equal("Best: 3", scene.menu.goBestScore.text);
			Restart();
			Play(3);
			// After a game that didn't beat the best of 3, a fourth point in the next game must
			// still trigger newRecord.
			Assert.Contains("newRecord", Do("enter left"));
		}
	}
}
