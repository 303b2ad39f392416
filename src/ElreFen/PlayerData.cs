using UnityEngine;

namespace ElreFen {
/// <summary>
/// Game state shared by the scripts. Static, so it carries over the scene reload; what must outlive
/// the app is saved to PlayerPrefs by its owners.
/// </summary>
public static class PlayerData {
  public class LeaderboardScore {
    public string name;
    public string playerID;
    public int score;
    public int rank;
    public bool isLocal;
  }

  public enum SavedBool {
    Unknown,
    False,
    True
  }

  public static int BestScore;
  public static int LastBestScore;
  public static int NextCompetitorScore;
  public static string NextCompetitorName;
  public static int MoneyBalance;
  public static int TimesPlayed;
  public static string LocalUserName;
  public static string LocalPlayerID;
  public static bool DontShowLBFingerHint;
  public static bool WasLeaderAmongFriends;
  public static bool AdsDisabled;
  public static bool BoughtNoAds;
  public static bool HasFriendsPlaying;
  public static bool HasBeatenTheRecord;
  public static SavedBool Underage;

  /// <summary>
  /// Bools are saved as the ints 1 and 0.
  /// </summary>
  public static bool PlayerPrefsLoadBool(string key, bool defaultValue) {
    return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
  }

  public static void PlayerPrefsSaveBool(string key, bool value) {
    PlayerPrefs.SetInt(key, value ? 1 : 0);
  }

  public static void PlayerPrefsSetInt(string key, int value) {
    PlayerPrefs.SetInt(key, value);
  }
}
}
