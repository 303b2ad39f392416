// Stand-in for the Google Play Games plug-in: configuration and activation only, so that Social is
// the game service's.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}

namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static bool activated;

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

		public static void Activate()
		{
			activated = true;
			System.Console.WriteLine("play games: activated");
		}
	}
}
