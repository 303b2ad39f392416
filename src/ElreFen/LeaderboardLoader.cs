using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;

namespace ElreFen
{
	/// <summary>
	/// Handles the downloading and uploading of scores to/from Apple/Google/Facebook.
	/// </summary>
	public class LeaderboardLoader : MonoBehaviour 
	{
		/// <summary>
		/// Singleton instance, set in Awake().
		/// </summary>
		public static LeaderboardLoader Instance;

		public bool friendsOnly = true;

		public string leaderboardID;

		#region Local player info (position among friends)
		private PlayerData.LeaderboardScore m_leader; // globally best score
		private PlayerData.LeaderboardScore m_next; // next score after our score, unless we're the leader
		private PlayerData.LeaderboardScore m_current; // same as player's score, unless we're the leader
		private PlayerData.LeaderboardScore m_last; // last score on the leaderboard
		#endregion

		#region Virtualization options
		/// <summary>
		/// Fill the leaderboard with fake scores instead of downloading them.
		/// </summary>
		public bool virtualization;
		public bool syncLocalBest;
		#endregion

		/// <summary>
		/// The database of scores in the format: [playerID, score].
		/// </summary>
		private Dictionary<string, PlayerData.LeaderboardScore> m_scoreCache;
		public string[] randomNames = new string[] { "Kevin", "Richard", "Ripley", "Pascal", "Tom", "Ursula", "Holand", "Nolan", "Katerina", "John" };

		//! The audio source for the "You've been overtaken!" sound.
		public AudioSource gotOvertakenSound;

		#region Local player info (scores / names / leader calculations)
		/// <summary>
		/// Data about this player, which will be uploaded to the server.
		/// </summary>
		private PlayerData.LeaderboardScore m_localScore;

		/// <summary>
		/// The local user's name.
		/// </summary>
		private string m_localUsername;

		/// <summary>
		/// Where is the local user positioned at in the scoreboard.
		/// </summary>
		private LocalUserPosition m_localUserPosition;
		#endregion

		/// <summary>
		/// When we finish our download of leaderboard data.
		/// </summary>
		public enum DownloadResult
		{
			Failure,
			Success
		}

		/// <summary>
		/// In what position our local user is in.
		/// </summary>
		public enum LocalUserPosition
		{
			Leader,
			Next,
			Current,
			Last
		}

		#region Local user interactions
		/// <summary>
		/// Sets the user name after we've signed in with GameCenter.
		/// </summary>
		/// <param name="userName">Username.</param>
		public void SetLocalUserName(string userName)
		{
			m_localScore.name = userName;
			m_localUsername = userName;
		}
		#endregion

		#region Getters/setters
		public LeaderboardLoader.LocalUserPosition GetLocalUserPosition()
		{
			return m_localUserPosition;
		}
		#endregion

		#region Leaderboard information
		public bool IsEmpty()
		{
			return m_scoreCache == null || m_scoreCache.Keys.Count == 0;
		}

		/// <summary>
		/// Gets the leader of the leaderboard. We don't know if this entry is a local entry, so that needs to be checked.
		/// </summary>
		/// <returns>The leader.</returns>
		public PlayerData.LeaderboardScore GetLeader()
		{
			return m_leader;
		}

		public PlayerData.LeaderboardScore GetLast()
		{
			return m_last;
		}

		public PlayerData.LeaderboardScore GetCurrent()
		{
			return m_current;
		}

		public PlayerData.LeaderboardScore GetNext()
		{
			return m_next;
		}

		public void CheckWhetherIsLeader()
		{
			if (m_scoreCache == null || m_scoreCache.Count == 0)
			{
				return;
			}

			// Reloaded from prefs so the transition check compares with the persisted flag rather
			// than a value left in memory.
			PlayerData.WasLeaderAmongFriends = PlayerData.PlayerPrefsLoadBool("WasLeaderAmongFriends", false);

			// Rank is only set by SortScores, so this relies on a prior sort; a fresh score
			// defaults to the non-leader path.
			if (m_localScore.rank == 1) // if we're in number 1 position now
			{
				// Sound and banner play only on the transition into first place, not on every
				// check.
				if (!PlayerData.WasLeaderAmongFriends)
				{
					PlayerData.WasLeaderAmongFriends = true;
					PlayerData.PlayerPrefsSaveBool("WasLeaderAmongFriends", PlayerData.WasLeaderAmongFriends);

					PlayerData.AdsDisabled = true;
					PlayerData.PlayerPrefsSaveBool("AdsDisabled", PlayerData.AdsDisabled);

					// Delay gives the menu time to settle before the banner and sound fire.
					LeanTween.delayedCall(0.5f, ()=>
					{
						MenuManager.Instance.HideAds();
						MenuManager.Instance.number1AmongFriendsSound.Play();

						BannerManager.Instance.Show(BannerManager.NotificationType.GainedLeadershipAmongFriends, -1);
					});
				}
			}
			else // if we're no longer in number 1 position
			{
				// Ads are re-enabled on every check while not first, even without a transition.
				PlayerData.AdsDisabled = false;
				PlayerData.PlayerPrefsSaveBool("AdsDisabled", false);

				if (PlayerData.WasLeaderAmongFriends)
				{
					PlayerData.WasLeaderAmongFriends = false;
					PlayerData.PlayerPrefsSaveBool("WasLeaderAmongFriends", PlayerData.WasLeaderAmongFriends);

					// Only now we know that we're not the leader anymore.
					LeanTween.delayedCall(0.5f, ()=>
					{
						gotOvertakenSound.Play();

						MenuManager.Instance.ShowAds();
						BannerManager.Instance.Show(BannerManager.NotificationType.LostLeadershipAmongFriends, m_localScore.rank);
					});
				}
				// Redundant with the branch above but also covers the case where the flag was
				// already false.
				PlayerData.WasLeaderAmongFriends = false;
			}
		}

		public void ReportBestScore()
		{
			// The prefs save and submission below still use PlayerData.BestScore when there is no
			// local score, but the Facebook path dereferences m_localScore.
			if(m_localScore != null)
			{
				m_localScore.score = PlayerData.BestScore;
			}

			PlayerData.PlayerPrefsSetInt("BestScore", PlayerData.BestScore);

			if (Social.localUser.authenticated) 
			{
				Social.ReportScore(PlayerData.BestScore, leaderboardID, success => 
				{
					if (success) 
					{
						Debug.Log("Score submitted!");
					} 
					else 
					{
						Debug.Log("Score wasn't submitted");
					}
				});
			}

			// offline
			if (!SocialModule.Instance.HasAllNeededPermissions () || !SocialModule.FacebookAvailable)
			{
				return;
			}

			SocialModule.Instance.ReportScoreToFacebook(m_localScore.score);
			SortScores();
			CheckWhetherIsLeader();
		}

		public void SetLocalUserData(string id, string name, int score)
		{
			if(m_localScore == null)
			{
				m_localScore = new PlayerData.LeaderboardScore();
			}

			m_localScore.isLocal = true;
			m_localScore.name = name;
			m_localScore.playerID = id;
			m_localScore.score = score;

			// If we don't have any other scores, you're the leader. Just for the sake of it.
			if(m_scoreCache == null || m_scoreCache.Count == 0)
			{
				m_leader = m_localScore;
			}
		}

		private void ReportFriends()
		{
			if(PlayerPrefs.GetInt("ReportedFriends", 0) == 0)
			{
				PlayerData.PlayerPrefsSetInt("ReportedFriends", 1);
			}
		}
		#endregion

		#region Local storage
		public void SaveToStorage()
		{
		}

		public void LoadFromStorage()
		{
		}
		#endregion

		#region Actual handling of scores
		/// <summary>
		/// Sorts all scores.
		/// </summary>
		public void SortScores()
		{
			// The local score is appended after the cache, so it must not also be stored in
			// m_scoreCache or it would be ranked twice. Throws if m_scoreCache or m_localScore is
			// null, so DownloadScores and SetLocalUserData must run first.
			List<PlayerData.LeaderboardScore> dataList = new List<PlayerData.LeaderboardScore>();	
			foreach(KeyValuePair<string, PlayerData.LeaderboardScore> score in m_scoreCache)
			{
				dataList.Add(score.Value);
			}
			dataList.Add(m_localScore);

			// Sorts descending by score. Equal scores keep no defined order and still get distinct
			// ranks, so a tie can rank the local player first or second.
			dataList.Sort((a, b) => 
				b.score.CompareTo(a.score)
			);

			int lowestRank = 1;
			PlayerData.LeaderboardScore[] bestScores = new PlayerData.LeaderboardScore[5];

			// Defaults to the local score; overwritten by whichever entry lands on rank 1.
			m_leader = m_localScore;

			for(int i = 0; i < dataList.Count; i ++)
			{
				PlayerData.LeaderboardScore score = dataList[i];
				// Ranks are 1-based list positions, so lowestRank below ends equal to the list
				// count.
				score.rank = i + 1;
			}

			for(int i = 0; i < dataList.Count; i ++)
			{
				PlayerData.LeaderboardScore score = dataList[i];

				// Starts at 1 and only grows, so m_last is never updated when the list has a
				// single entry and keeps its previous value.
				if(lowestRank < score.rank)
				{
					lowestRank = score.rank;
					m_last = score;
				}

				// Positive when this entry is ahead of the local player. Adding 2 maps ranks
				// -2..+2 onto bestScores[0..4], with [2] for the local player and left empty.
				int localScoreLeadDifference = m_localScore.rank - score.rank;

				if(Mathf.Abs(localScoreLeadDifference) <= 2 && localScoreLeadDifference != 0)
				{
					bestScores[localScoreLeadDifference + 2] = score;
				}

				if(score.rank == 1)
				{
					m_leader = score;
				}
			}

			// (Locate yourself among the pack, [2] is the localPlayer)
			// #1 || (3, 4)
			// #2 || (1,[2], 4)
			// #3 || (1 ,2, [3], 4)
			// #4 || (2, [3], 4, 5)
			// #5 || (3, [4], 5)
			if (m_localScore.rank == 1)
			{
				// As leader there is no one ahead, so index 1 holds the player one place below and
				// index 0 the player two places below.
				m_next = bestScores [1];
				m_current = bestScores [0];
			}
			else if (m_localScore.rank == 2)
			{
				// When second, the local player is shown as "next" and the leader-side neighbour
				// (rank 1) as current.
				m_next = m_localScore;
				m_current = bestScores [1];

				// With only two entries there is no distinct last entry to show.
				if (dataList.Count < 3) 
				{
					m_last = null;
				}
			}
			else if (m_localScore.rank > 2 && m_localScore.rank != lowestRank)
			{
				// Index 3 is the player one place below, so a middle rank shows that player as
				// next.
				m_next = bestScores [3];
				m_current = m_localScore;
			}
			else if (m_localScore.rank == lowestRank)
			{
				// Last place: index 3 and 4 are the two players just ahead. With the virtual data
				// of three entries, rank 3 would read index 4 from rank 1, so that case is
				// reassigned.
				m_current = bestScores [3];
				m_next = bestScores [4];

				if (dataList.Count == 3) 
				{
					m_current = m_localScore;
					m_next = bestScores [3];
				}
			}
		}
		#endregion

		#region Internal and Social scores downloader
		public void PublishScoreToFacebook(int score)
		{
		}

		private void DownloadFacebookScores(Action<DownloadResult> onFinished = null)
		{
		}
			
		/// <summary>
		/// Main downloader of scores. With virtualization on, fills the leaderboard with fake scores.
		/// </summary>
		public void DownloadScores(Action<DownloadResult> onFinished = null)
		{
			// Creates the cache on the first call only. With virtualization on, later calls return
			// early so the fake entries are not added twice, since Dictionary.Add throws on
			// duplicate keys.
			if(m_scoreCache == null)
			{
				m_scoreCache = new Dictionary<string, PlayerData.LeaderboardScore>();
			}
			else if(virtualization)
			{
				if(onFinished != null)
				{
					onFinished.Invoke(DownloadResult.Success);
				}
				return;
			}

			if(virtualization)
			{
				PlayerData.LeaderboardScore two = new PlayerData.LeaderboardScore();
				two.name = "Alex";
				two.playerID = "G:545";
				two.score = 2; 

				PlayerData.LeaderboardScore four = new PlayerData.LeaderboardScore();
				four.name = "Marie";
				four.playerID = "G:32";
				four.score = 4; 

                m_scoreCache.Add(two.playerID, two);
                m_scoreCache.Add(four.playerID, four);

				// Replaces any local score set earlier, including its name and ID.
				m_localScore = new PlayerData.LeaderboardScore();
				m_localScore.name = "Me";
				m_localScore.isLocal = true;
				m_localScore.playerID = "G:4325";
				m_localScore.score = 0;
				
				SortScores();

				if(onFinished != null)
				{
					onFinished.Invoke(DownloadResult.Success);
				}
				return;
			}

			// Without virtualization it always reports failure.
			if(onFinished != null)
			{
				onFinished.Invoke(DownloadResult.Failure);
			}
		}
		#endregion

		#region Awake/Start
		void Awake()
		{
			// Keeps one instance across scene loads; the duplicate object is destroyed.
			if(Instance != null)
			{
				Destroy(this.gameObject);
				return;
			}

			Instance = this;
			PlayerData.BestScore = PlayerPrefs.GetInt("BestScore", 0);
			DontDestroyOnLoad(this.gameObject);
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		void Start()
		{			
			m_localUserPosition = LocalUserPosition.Leader;
			PlayerData.WasLeaderAmongFriends = PlayerData.PlayerPrefsLoadBool("WasLeaderAmongFriends", false);
			PlayerData.HasFriendsPlaying = PlayerData.PlayerPrefsLoadBool("HasFriendsPlaying", false);
			PlayerData.LocalPlayerID = PlayerPrefs.GetString("LocalID", string.Empty);

			int underage = PlayerPrefs.GetInt("Underage", -1);

			// Any stored value other than 0 or 1, including the missing default of -1, is treated
			// as unknown.
			if(underage < 0 || underage > 1)
			{
				PlayerData.Underage = PlayerData.SavedBool.Unknown;
			}
			else
			{
				if(underage == 0)
				{
					PlayerData.Underage = PlayerData.SavedBool.False;
				}
				else if(underage == 1)
				{
					PlayerData.Underage = PlayerData.SavedBool.True;
				}
			}

			// Short delay so other singletons have run Awake and Start before scores are fetched.
			LeanTween.delayedCall(0.1f, ()=>
			{
				DownloadScores((DownloadResult result) => 
					{
						Debug.Log("Scores downloaded: " + result);
					});
			});
		}
		#endregion
	}
}
