using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using Facebook;

namespace ElreFen
{
	/// <summary>
	/// Downloads the next opponents from the game service and reports scores to Facebook.
	/// </summary>
	public class SocialModule : MonoBehaviour
	{
		public class OpponentRecord
		{
			public string name;
			public int score;
		}

		/// <summary>
		/// Singleton instance, set in Awake().
		/// </summary>
		public static SocialModule Instance;

		/// <summary>
		/// Other players on the leaderboard, by player ID.
		/// </summary>
		public static Dictionary<string, OpponentRecord> NextOpponents;
		public static string NextOpponentName = string.Empty;
		/// <summary>
		/// -1 means no opponent.
		/// </summary>
		public static int NextOpponentScore = -1;

		/// <summary>
		/// What Facebook must grant to read and post friends' scores.
		/// </summary>
		private static string[] s_neededPermissions = { "user_friends", "publish_actions" };

		public static bool FacebookAvailable
		{
			get { return FacebookSession.signedIn; }
		}

		public bool HasAllNeededPermissions()
		{
			return Array.TrueForAll(s_neededPermissions, permission => Array.IndexOf(FacebookSession.permissions, permission) >= 0);
		}

		public void ReportScoreToFacebook(int score)
		{
			FacebookSession.PostScore(score);
		}

		/// <summary>
		/// Fills NextOpponents with every other player on the loader's leaderboard. Reports false
		/// when not signed in.
		/// </summary>
		public void DownloadGameCenterNextOpponents(Action<bool> onFinished)
		{
			if (!Social.localUser.authenticated)
			{
				onFinished(false);
				return;
			}

			Social.LoadScores(LeaderboardLoader.Instance.leaderboardID, (Score[] scores) =>
			{
				List<string> ids = new List<string>();
				foreach (Score score in scores)
				{
					if (score.userID != Social.localUser.id)
					{
						ids.Add(score.userID);
					}
				}

				Social.LoadUsers(ids.ToArray(), (UserProfile[] users) =>
				{
					NextOpponents = new Dictionary<string, OpponentRecord>();
					foreach (UserProfile user in users)
					{
						OpponentRecord record = new OpponentRecord();
						record.name = user.userName;
						record.score = (int)Array.Find(scores, score => score.userID == user.id).value;
						NextOpponents[user.id] = record;
					}
					onFinished(true);
				});
			});
		}

		void Awake()
		{
			// Keeps one instance across scene loads, as LeaderboardLoader does.
			if (Instance != null)
			{
				Destroy(this.gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}

		void Start()
		{
			// The signed-in Facebook user is the local score that friends are ranked against.
			if (FacebookAvailable)
			{
				LeaderboardLoader.Instance.SetLocalUserData(FacebookSession.userId, FacebookSession.userName, PlayerData.BestScore);
			}
		}
	}
}
