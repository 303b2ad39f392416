// Stand-in for the Facebook SDK: the device's Facebook session, signed out until the host or a test
// signs a user in with the permissions granted; keeps the scores posted to it.
using System;
using System.Collections.Generic;

namespace Facebook
{
	public static class FacebookSession
	{
		public static string userId;
		public static string userName;
		public static string[] permissions = new string[0];
		public static Dictionary<string, int> scores = new Dictionary<string, int>();

		public static bool signedIn { get { return userId != null; } }

		public static void SignIn(string id, string name, params string[] granted)
		{
			userId = id;
			userName = name;
			permissions = granted;
		}

		public static void PostScore(int score)
		{
			scores[userId] = score;
			Console.WriteLine("facebook: " + userName + " posted " + score);
		}
	}
}
