// Stand-in for the game service behind Social (sign-in and leaderboards). The local user signs in
// unless the host or a test says the service refuses; boards keep each player's best reported score,
// and the host can put other players on a board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public class UserProfile
	{
		public string id;
		public string userName;
	}

	public class LocalUser : UserProfile
	{
		public bool authenticated;
		public bool refuses;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = !refuses;
			Console.WriteLine(authenticated ? "game service: signed in as " + userName : "game service: sign-in refused");
			callback(authenticated);
		}
	}

	public class Score
	{
		public string userID;
		public long value;
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser = new LocalUser { id = "local", userName = "Player" };
		private static Dictionary<string, Dictionary<string, long>> s_boards = new Dictionary<string, Dictionary<string, long>>();
		private static Dictionary<string, string> s_names = new Dictionary<string, string>();

		private static Dictionary<string, long> Board(string board)
		{
			if (!s_boards.ContainsKey(board)) s_boards[board] = new Dictionary<string, long>();
			return s_boards[board];
		}

		/// <summary>
		/// The host's part: another player who has this score on the board.
		/// </summary>
		public static void AddPlayer(string board, string id, string userName, long score)
		{
			s_names[id] = userName;
			Board(board)[id] = score;
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				s_names[localUser.id] = localUser.userName;
				Dictionary<string, long> entries = Board(board);
				long best;
				entries[localUser.id] = entries.TryGetValue(localUser.id, out best) ? Math.Max(best, score) : score;
			}
			callback(localUser.authenticated);
		}

		public static void LoadScores(string board, Action<Score[]> callback)
		{
			callback(Board(board).OrderByDescending(e => e.Value).Select(e => new Score { userID = e.Key, value = e.Value }).ToArray());
		}

		public static void LoadUsers(string[] ids, Action<UserProfile[]> callback)
		{
			callback(ids.Where(s_names.ContainsKey).Select(id => new UserProfile { id = id, userName = s_names[id] }).ToArray());
		}

		public static void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, Dictionary<string, long>> board in s_boards)
			{
				Console.WriteLine("leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(e => e.Value).Select(e => s_names[e.Key] + " " + e.Value)));
			}
			if (s_boards.Count == 0) Console.WriteLine("leaderboard: no scores yet");
		}
	}
}
