// Stand-in for the Heyzap ad service. No ad is fetched: each ad shown or removed prints a line, and an
// interstitial tells the listener "show", then "hide" when it closes after a few seconds.
using System;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public static bool started;

		public static void Start(string publisherId, int options)
		{
			started = true;
			Console.WriteLine("ads: started");
		}

		public static void HideDebugLogs() { }
		public static void HideThirdPartyDebugLogs() { }
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		private static string s_position;

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			s_position = options.Position;
			Console.WriteLine("ad: banner at the " + s_position);
		}

		public static bool GetCurrentBannerDimensions(ref Rect banner)
		{
			if (s_position != null) banner = new Rect(0f, 0f, 320f, 50f);
			return s_position != null;
		}

		public static void Destroy()
		{
			if (s_position != null) Console.WriteLine("ad: banner removed");
			s_position = null;
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		private static AdDisplayListener s_listener;

		public static void SetDisplayListener(AdDisplayListener listener) { s_listener = listener; }

		public static bool IsAvailable() { return HeyzapAds.started; }

		public static void Show()
		{
			Console.WriteLine("ad: interstitial");
			s_listener("show", null);
			LeanTween.delayedCall(3f, delegate() {
				Console.WriteLine("ad: interstitial closed");
				s_listener("hide", null);
			}).setIgnoreTimeScale(true);
		}

		public static void Fetch() { }
	}
}
