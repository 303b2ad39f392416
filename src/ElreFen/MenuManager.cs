/*
 * Runs the game's menus as a small state machine covering main menu, gameplay, game over and a
 * no-ads screen, kept in m_menuState and read through state. Start sets up ads, Play Games and
 * sign-in only on a cold launch; the static HasRestarted flag survives the scene reload that
 * OnRestartPlayClicked triggers, so later loads only fade the overlay out. Other scripts call
 * GoToGameplayFromMainMenu when play starts and GoToGameOverFromGameplay on death. Each transition
 * drives the camera, the audio mixer snapshots and the menu objects through LeanTween. During play
 * OnScoreIncreased refreshes the score display, the rival label and a slow-motion tutorial, and
 * UpdateNextOpponentLabel chooses the rival shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using Heyzap;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElreFen {
public class MenuManager : MonoBehaviour {
  /// <summary>
  /// Only Gameplay lets OnScoreIncreased and the rival-download callbacks act, and
  /// GoToGameOverFromGameplay moves to GameOver only from Gameplay.
  /// </summary>
  public enum MenuState {
    MainMenu,
    Gameplay,
    GameOver,
    NoAdsMenu
  }

  /// <summary>
  /// Static, so it keeps its value across SceneManager.LoadScene; Start reads it to tell a restart
  /// from the first launch.
  /// </summary>
  private static bool HasRestarted = false;
  /// <summary>
  /// Stays null until this object's Start runs.
  /// </summary>
  public static MenuManager Instance = null;
  public static bool HasRestartedOnce() { return HasRestarted; }

  public PlayerController playerController;

  public UnityEngine.Audio.AudioMixer mainLoopMixer;
  public UnityEngine.Audio.AudioMixerSnapshot[] mainLoopSnapshots;
  public AudioSource mainLoop;
  public AudioClip mainLoopNewRecord;

  public AudioSource restartSound;
  public GameObject tutorialHint;
  public FlickerSprite tutorialHintFlicker;
  public SpriteRenderer tutorialHintSprite;
  public SpriteRenderer tutorialHintHand;
  public GameObject mainMenu;
  public GameObject gameOverMenu;
  public GameObject gameplayMenu;

  public GameObject mainCamera;
  public Animator scoreTextAnimator;
  public TextMesh scoreText;
  public TextMesh scoreTextRed;
  public Animator logoAnimator;

  public SettingsButton settingsButton;
  public SoundButton soundButton;
  public GameObject noAdsLabel;
  public NoAdsButton noAdsButton;

  public Animator quoteAnimator;
  public Text quote1;
  public Text quote2;

  public Text nextOpponentLabel;

  public RawImage overlay;

  public GameObject fakeAdBanner;
  public OpponentLabel opponentLabel;

  public GameObject tapToStart;
  public TextMesh goBestScore;
  public LeaderboardButton goLeaderboard;
  public GameObject goShareButton;
  public GameObject goTwitterButton;
  public GameObject goPlayButton;
  public GameObject goTapToRestart;

  public GameObject noAdsMenu;

  private MenuState m_menuState;
  private bool m_pollingForScorePulse = false;
  /// <summary>
  /// Limits ShowNewRecord to once per round; cleared in Start and at game over.
  /// </summary>
  private bool m_hasShownNewRecord = false;
  /// <summary>
  /// Blocks repeat taps during the 0.4 s before the reload; the reloaded scene gets a fresh
  /// instance with it false.
  /// </summary>
  private bool m_isRestarting;
  /// <summary>
  /// Handle to the time-scale tween, kept so StopSlowingDownTimeTutorial can cancel it.
  /// </summary>
  private LTDescr m_timeSlowdownTutorial;
  private bool m_showingTutorial = false;
  private bool m_slowingDownAfterBreak;
  /// <summary>
  /// Rival score whose switch animation has already played, so each rival score triggers it at most
  /// once; -1 means none yet.
  /// </summary>
  private int m_opponentLabelBeatenScore = -1;
  /// <summary>
  /// True while UpdateNextOpponentLabel has a rival to show; keeps late download callbacks from
  /// redoing the label, and is cleared at game over.
  /// </summary>
  private bool m_showingOpponentLabel = false;

  public AudioSource number1AmongFriendsSound;

  public MenuState state { get { return m_menuState; } }

  public void SetSlowingDownAfterBreak(bool value) { m_slowingDownAfterBreak = value; }
  public bool IsSlowingDownAfterBreak() { return m_slowingDownAfterBreak; }

  /// <summary>
  /// Only cancels the tween, so Time.timeScale keeps whatever value the tween last wrote.
  /// </summary>
  public void StopSlowingDownTimeTutorial() {
    if (m_timeSlowdownTutorial != null) {
      LeanTween.cancel(m_timeSlowdownTutorial.id);
      m_timeSlowdownTutorial = null;    
    }
  }
  public bool IsShowingTutorial() { return m_showingTutorial; }

  public void ShowAds() {
    if (!PlayerData.AdsDisabled && !PlayerData.BoughtNoAds) {
      Heyzap.HZBannerShowOptions options = new Heyzap.HZBannerShowOptions();
      options.Position = "bottom";
      HZBannerAd.ShowWithOptions(options);
    }
  }

  /// <summary>
  /// Calls Destroy only when a banner reports dimensions, so nothing is destroyed when no banner is
  /// up.
  /// </summary>
  public void HideAds() {
    Rect emptyRect = new Rect();
    if (HZBannerAd.GetCurrentBannerDimensions(ref emptyRect)) {
      HZBannerAd.Destroy();
    }
  }

  /// <summary>
  /// Replaces the loop clip and starts it again from the beginning.
  /// </summary>
  public void StartNewRecordMusic() {
    mainLoop.clip = mainLoopNewRecord;
    mainLoop.Play();
  }

  /// <summary>
  /// Clears every PlayerPrefs key, including BoughtNoAds, GameCenterDisabled and LocalUsername.
  /// </summary>
  public void ResetSavedata() {
    PlayerPrefs.DeleteAll();
  }

  /// <summary>
  /// Loaded in Awake, so the purchase flag is set before Start runs and before any later ShowAds
  /// check.
  /// </summary>
  private void Awake() {
    PlayerData.BoughtNoAds = PlayerData.PlayerPrefsLoadBool("BoughtNoAds", false);
    if (PlayerData.BoughtNoAds) {
      HideAds();
    }
  }

  /// <summary>
  /// Needs a known rival name and an inactive gameplay menu; the 1 s delay makes the label appear
  /// after the menu transition has started.
  /// </summary>
  private void ShowOpponentLabel() {
    if (!String.IsNullOrEmpty(SocialModule.NextOpponentName) && !gameplayMenu.activeSelf) {
      LeanTween.delayedCall(1f, delegate() {
        gameplayMenu.SetActive(true);
      });
    }
  }

  private void Start() {
    Instance = this;

    AudioListener.volume = 1f;

    m_opponentLabelBeatenScore = -1;

    goTapToRestart.SetActive(false);
    tutorialHint.SetActive(false);

    // A first-time player, with best score 0, gets the tap-to-start hint after 2.2 s if still on
    // the main menu, and the sound and no-ads buttons stay hidden.
    if (PlayerData.BestScore == 0) {
      LeanTween.delayedCall(2.2f, delegate() {
        if (m_menuState == MenuState.MainMenu) {
          tapToStart.SetActive(true);
        }
      });
      soundButton.gameObject.SetActive(false);
      noAdsButton.gameObject.SetActive(false);
    }

    // After a restart the overlay begins fully opaque in the camera's background color and fades
    // out over 0.3 s, the reverse of the fade-in in OnRestartPlayClicked, so the reload is not
    // seen.
    if (HasRestarted) {
      Color overlayColor = Camera.main.backgroundColor;
      overlayColor.a = 1f;
      overlay.color = overlayColor;
      overlay.gameObject.SetActive(true);
      LeanTween.value(gameObject, delegate(float alpha) {
        overlayColor.a = alpha;
        overlay.color = overlayColor;
      }, 1f, 0f, 0.3f).setOnComplete(delegate() {
        overlay.gameObject.SetActive(false);
      });
    }
    else {
      // Cold launch only: ad SDK, Play Games activation and the interstitial listener are set up
      // once per process.
      HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
      HeyzapAds.HideDebugLogs();
      HeyzapAds.HideThirdPartyDebugLogs();

      GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
      PlayGamesPlatform.InitializeInstance(config);
      PlayGamesPlatform.DebugLogEnabled = true;
      PlayGamesPlatform.Activate();

      // Captured by the listener so that hiding an interstitial restores the pause state from
      // before it showed: if sound was already paused, soundWasEnabled is false and it stays
      // paused.
      bool soundWasEnabled = false;

      Heyzap.HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag) {
        if (adState.Equals("show")) {
          soundWasEnabled = !AudioListener.pause;
          AudioListener.pause = true;
        }
        if (adState.Equals("hide")) {
          AudioListener.pause = !soundWasEnabled;
        }
        if (adState.Equals("failed")) {}
        if (adState.Equals("available")) {}
        if (adState.Equals("fetch_failed")) {}
        if (adState.Equals("audio_starting")) {}
        if (adState.Equals("audio_finished")) {}
      };

      HZInterstitialAd.SetDisplayListener(listener);

      // A cold launch uses a slower 1 s fade from the background color.
      Color overlayColor = Camera.main.backgroundColor;
      overlayColor.a = 1f;
      overlay.color = overlayColor;
      overlay.gameObject.SetActive(true);
      LeanTween.value(gameObject, delegate(float alpha) {
        overlayColor.a = alpha;
        overlay.color = overlayColor;
      }, 1f, 0f, 1f).setOnComplete(delegate() {
        overlay.gameObject.SetActive(false);
      });

      // A failed sign-in stores "t", so later launches skip the prompt until prefs are cleared; a
      // success stores "f" and the user name.
      if (!Social.localUser.authenticated && PlayerPrefs.GetString("GameCenterDisabled", "f") == "f") {
        Social.localUser.Authenticate(delegate(bool success) {
          if (success) {
            PlayerPrefs.SetString("GameCenterDisabled", "f");
            PlayerData.LocalUserName = Social.localUser.userName;
            PlayerPrefs.SetString("LocalUsername", PlayerData.LocalUserName);
            // Refreshes the label only if the download worked, no rival is shown yet and the
            // player is already in gameplay; otherwise GoToGameplayFromMainMenu reads the data
            // when play starts.
            SocialModule.Instance.DownloadGameCenterNextOpponents(delegate(bool success2) {
              if (success2 && !m_showingOpponentLabel) {
                if (m_menuState == MenuState.Gameplay) {
                  UpdateNextOpponentLabel();
                  ShowOpponentLabel();
                }
              }
            });
            
          }
          else {
            PlayerPrefs.SetString("GameCenterDisabled", "t");
          }
        });
      }
      else {
        // Already signed in, or sign-in turned off: the rival list is still requested.
        SocialModule.Instance.DownloadGameCenterNextOpponents(delegate(bool success2) {
          if (success2 && !m_showingOpponentLabel) {
            if (m_menuState == MenuState.Gameplay) {
              UpdateNextOpponentLabel();
              ShowOpponentLabel();
            }
          }
        });
      }
    }

    // Shared by both paths: reset to the main menu with empty score text and no game-over UI.
    logoAnimator.gameObject.SetActive(true);
    m_menuState = MenuState.MainMenu;
    scoreText.text = string.Empty;
    scoreTextRed.text = string.Empty;
    scoreTextAnimator.gameObject.SetActive(true);
    gameOverMenu.SetActive(false);
    goBestScore.gameObject.SetActive(false);
    mainMenu.SetActive(true);
    m_hasShownNewRecord = false;
  }

  /// <summary>
  /// Layer 1 of the logo animator is the shaking layer, which the sound callbacks switch on and off
  /// by weight.
  /// </summary>
  public void OnLogoAppeared() {
    if (!soundButton.IsMuted()) {
      logoAnimator.Play("Logo Game Shaking", 1);
    }
  }
  public void OnSoundDisabled() {
    logoAnimator.SetLayerWeight(1, 0f);
  }
  public void OnSoundEnabled() {
    logoAnimator.SetLayerWeight(1, 1f);
  }

  /// <summary>
  /// Only works once the tap-to-restart prompt is visible, which is 1 to 3 s after game over.
  /// </summary>
  public void OnGameOverTap() {
    if (!m_isRestarting && goTapToRestart.activeSelf) {
      m_isRestarting = true;
      OnRestartPlayClicked();
    }
  }

  /// <summary>
  /// Sets HasRestarted first so the reloaded scene's Start takes the restart path, fades the
  /// overlay in over 0.3 s, then at 0.4 s resets the mixer weights to 1, 0 and reloads the active
  /// scene.
  /// </summary>
  public void OnRestartPlayClicked() {
    restartSound.Play();

    HasRestarted = true;

    Color overlayColor = Camera.main.backgroundColor;
    overlayColor.a = 0f;
    overlay.color = overlayColor;
    overlay.gameObject.SetActive(true);
    LeanTween.value(gameObject, delegate(float alpha) {
      overlayColor.a = alpha;
      overlay.color = overlayColor;
    }, 0f, 1f, 0.3f);

    LeanTween.delayedCall(0.4f, delegate() {
      mainLoopMixer.TransitionToSnapshots(
          mainLoopSnapshots,
          new float[] {1f, 0f},
          0.3f
      );

      System.GC.Collect();
      SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    });
  }

  /// <summary>
  /// Called by MoneyRoll after it has already updated PlayerData.BestScore, so the checks below see
  /// the new best.
  /// </summary>
  public void OnScoreIncreased(int currentScore) {
    if (m_menuState == MenuState.Gameplay) {
      if (opponentLabel.isActiveAndEnabled) {
        opponentLabel.UpdateProgress(currentScore);
      }

      // The animation side follows BraBody.LastTouched, which MoneyRoll sets before scoring.
      if (BraBody.LastTouched == BraBody.Side.Left) {
        scoreTextAnimator.Play("Current Score Appearence L", 0, 0f);
      }
      else if (BraBody.LastTouched == BraBody.Side.Right) {
        scoreTextAnimator.Play("Current Score Appearence R", 0, 0f);
      }

      // Plays the switch animation the first time the best passes the rival; with a rival at 12,
      // reaching 13 plays it and stores 12, so later points skip it.
      if (SocialModule.NextOpponentScore != -1) {
        if (m_opponentLabelBeatenScore != SocialModule.NextOpponentScore) {
          if (PlayerData.BestScore > SocialModule.NextOpponentScore) {
            m_opponentLabelBeatenScore = SocialModule.NextOpponentScore;
            opponentLabel.PlaySwitchAnimation();
          }
        }
      }

      // Best is 1 only on the point that set a record of 1, so the tutorial covers a new player's
      // first point: time slows from 1 to 0.1 over 0.2 s, counted in real time so the slowdown
      // does not slow itself.
      if (PlayerData.BestScore == 1) {
        m_timeSlowdownTutorial = LeanTween.value(gameObject, delegate(float timeScale) {
          Time.timeScale = timeScale;
        }, 1f, 0.1f, 0.2f).setIgnoreTimeScale(true);
        m_showingTutorial = true;
        tutorialHint.SetActive(true);
      }
      else {
        // Any later point fades the hint sprite and hand to clear over 0.1 s and then hides the
        // hint.
        m_showingTutorial = false;
        tutorialHintFlicker.enabled = false;
        Color hintColor = tutorialHintSprite.color;
        LeanTween.value(tutorialHint, delegate(float alpha) {
          hintColor.a = alpha;
          tutorialHintSprite.color = hintColor;
        }, hintColor.a, 0f, 0.1f);
        Color handColor = tutorialHintHand.color;
        LeanTween.value(tutorialHint, delegate(float alpha) {
          handColor.a = alpha;
          tutorialHintHand.color = handColor;
        }, handColor.a, 0f, 0.1f).setOnComplete(delegate() {
          tutorialHint.SetActive(false);
        });
      }
    }
  }

  /// <summary>
  /// Runs once per round and only while the best-score label is hidden; after 3.5 s the flickering
  /// label is hidden again if play is still going on.
  /// </summary>
  public void ShowNewRecord() {
    if (!goBestScore.gameObject.activeSelf) {
      if (!m_hasShownNewRecord) {
          m_hasShownNewRecord = true;
          goBestScore.gameObject.SetActive(true);
          goBestScore.text = "New Record!";
          Flicker flicker = goBestScore.GetComponent<Flicker>();
          flicker.enabled = true;
          scoreTextAnimator.SetLayerWeight(1, 1f);
          LeanTween.delayedCall(3.5f, delegate() {
            if (state == MenuState.Gameplay) {
              flicker.gameObject.SetActive(false);
            }
          });
      }
    }
  }

  /// <summary>
  /// Cancelling camera tweens first stops the -8 slide from GoToNoAdsMenu from fighting the return
  /// to x 0.
  /// </summary>
  public void GoToMainMenuFromNoAds() {
    m_menuState = MenuState.MainMenu;

    LeanTween.cancel(mainCamera);
    LeanTween.moveLocalX(mainCamera, 0f, 1.4f).setEase(LeanTweenType.easeOutQuint).setOnComplete(delegate() {
      noAdsLabel.SetActive(false);
    });
    mainLoopMixer.TransitionToSnapshots(
      mainLoopSnapshots,
      new float[] {1f, 0f},
      0.8f
    );
    // The 1.3 s tap cooldown roughly matches the camera slide, so taps during the return are held
    // back; menu items come back at 0.7 s.
    playerController.SetTapCooldown(1.3f);
    LeanTween.delayedCall(0.7f, delegate() {
      quoteAnimator.gameObject.SetActive(true);
      logoAnimator.gameObject.SetActive(true);
      noAdsButton.Show();
      soundButton.Show();
      noAdsMenu.SetActive(false);
    });
  }
  
  /// <summary>
  /// Mixer weights go to 0.05, 0.95 over 0.4 s while the camera slides to x -8, where noAdsMenu is
  /// placed at x -7.99.
  /// </summary>
  public void GoToNoAdsMenu() {
    m_menuState = MenuState.NoAdsMenu;
    noAdsLabel.SetActive(false);
    noAdsButton.Hide(0.1f);
    soundButton.Hide(0.1f);
    mainLoopMixer.TransitionToSnapshots(
      mainLoopSnapshots,
      new float[] {0.05f, 0.95f},
      0.4f
    );

    // The zero-delay call runs the quote and menu swap on a later LeanTween update rather than
    // inline.
    LeanTween.delayedCall(0f, delegate() {
      quoteAnimator.gameObject.SetActive(false);
      RectTransform quoteTransform = quoteAnimator.transform.FindChild("Quote").GetComponent<RectTransform>();
      Vector2 quoteAnchoredPosition = quoteTransform.anchoredPosition;
      quoteAnchoredPosition.y = -113.7402f;
      quoteTransform.anchoredPosition = quoteAnchoredPosition;
      quoteTransform.GetComponent<Text>().color = new Color32(36, 206, 94, 255);
      quoteAnimator.Play("Appearence", 0, 0f);
      logoAnimator.gameObject.SetActive(false);
      noAdsMenu.transform.position = new Vector3(-7.99f, -1.010004f, 1.61f);
      noAdsMenu.SetActive(true);
    });
    
    LeanTween.moveLocalX(mainCamera, -8f, 1.4f).setEase(LeanTweenType.easeOutQuint);
  }

  /// <summary>
  /// A round with no points shows "0". From the gameplay state it switches to GameOver and shows
  /// the menu; the ad, audio and camera steps run on every call.
  /// </summary>
  public void GoToGameOverFromGameplay() {
    if (scoreText.text == string.Empty) {
      scoreText.text = "0";
    }
    m_showingOpponentLabel = false;
    // The interstitial is tried on every third play: TimesPlayed 3, 6 or 9 shows one if available,
    // and 0 is excluded.
    LeanTween.delayedCall(1.5f, delegate() {
      if (!PlayerData.AdsDisabled && !PlayerData.BoughtNoAds && PlayerData.TimesPlayed % 3 == 0 && PlayerData.TimesPlayed > 0) {
        if (Heyzap.HZInterstitialAd.IsAvailable()) {
          Heyzap.HZInterstitialAd.Show();
          // Requests the next interstitial right after one is shown.
          Heyzap.HZInterstitialAd.Fetch();
        }
      }
    });

    opponentLabel.GetComponent<Animator>().Play("Opponent Label Disappearence");

    LeaderboardLoader.Instance.ReportBestScore();
    LeaderboardLoader.Instance.DownloadScores(delegate(LeaderboardLoader.DownloadResult scoreResult) {
      if (scoreResult == LeaderboardLoader.DownloadResult.Success) {
        if (!LeaderboardLoader.Instance.IsEmpty()) {
          LeaderboardLoader.Instance.SortScores();
        }
      }
    });

    // On plays divisible by 4, 0 included, the banner is destroyed so ShowAds creates a new one.
    if (PlayerData.TimesPlayed % 4 == 0) {
      HZBannerAd.Destroy();
    }
    ShowAds();
    mainLoopMixer.TransitionToSnapshots(
      mainLoopSnapshots,
      new float[] {0f, 1f},
      0.3f
    );

    LeanTween.moveLocalY(Camera.main.gameObject, -1.8f, 1f).setEase(LeanTweenType.easeOutQuad);

    tutorialHint.SetActive(false);
    m_pollingForScorePulse = true;
    m_hasShownNewRecord = false;

    // A second call while already in GameOver skips this block.
    if (state == MenuState.Gameplay) {
      m_menuState = MenuState.GameOver;
      // Keeps the "New Record!" text from ShowNewRecord when a record was beaten on top of an
      // earlier nonzero best; otherwise the label shows the best score.
      if (!PlayerData.HasBeatenTheRecord || PlayerData.LastBestScore == 0) {
        goBestScore.text = "Best: " + PlayerData.BestScore;
        goBestScore.GetComponent<Flicker>().Reset();
      }
      // On the first game over the share buttons stay hidden for 2 s and tap-to-restart appears 1
      // s after them; later game overs show tap-to-restart after 1 s.
      if (!PlayerData.DontShowLBFingerHint) {
        goShareButton.SetActive(false);
        goTwitterButton.SetActive(false);
        LeanTween.delayedCall(2f, delegate() {
          goShareButton.SetActive(true);
          goTwitterButton.SetActive(true);
          LeanTween.delayedCall(1f, delegate() {
            goTapToRestart.SetActive(true);
          });
        });
      }
      else {
        LeanTween.delayedCall(1f, delegate() {
          goTapToRestart.SetActive(true);
        });
      }
      gameOverMenu.SetActive(true);
      goLeaderboard.ShowButton();
      goBestScore.gameObject.SetActive(true);
      playerController.OnGameOver();
    }
    PlayerData.DontShowLBFingerHint = true;
  }

  /// <summary>
  /// Picks the rival with the lowest score strictly above BestScore: with best 10 and rivals at 8,
  /// 15 and 12, the one at 12 is chosen. On a tie the first one found is kept. With no list or no
  /// higher rival, the score goes back to -1, the name to empty and the label is cleared.
  /// </summary>
  public void UpdateNextOpponentLabel() {
    if (SocialModule.NextOpponents != null) {
      string opponentName = String.Empty;
      int score = int.MaxValue;
      SocialModule.OpponentRecord opponentRecord = null;
      foreach (KeyValuePair<string, SocialModule.OpponentRecord> pair in SocialModule.NextOpponents) {
        SocialModule.OpponentRecord opponent = pair.Value;
        if (opponent.score > PlayerData.BestScore) {
          if (opponent.score < score) {
            score = opponent.score;
            opponentName = pair.Key;
            opponentRecord = opponent;
          }
        }
      }
      if (!String.IsNullOrEmpty(opponentName) && opponentRecord != null) {
        if (opponentRecord.score > PlayerData.BestScore) {
          m_showingOpponentLabel = true;
          SocialModule.NextOpponentScore = opponentRecord.score;
          SocialModule.NextOpponentName = opponentRecord.name;
          // The label uses the record's name field, not the dictionary key.
          nextOpponentLabel.text = opponentRecord.name + ": " + opponentRecord.score;
        }
        else {
          m_showingOpponentLabel = false;
          SocialModule.NextOpponentScore = -1;
          SocialModule.NextOpponentName = String.Empty;
          nextOpponentLabel.text = String.Empty;
        }
      }
      else {
        m_showingOpponentLabel = false;
        SocialModule.NextOpponentScore = -1;
        SocialModule.NextOpponentName = String.Empty;
        nextOpponentLabel.text = String.Empty;
      }
    }
    else {
      m_showingOpponentLabel = false;
      SocialModule.NextOpponentScore = -1;
      SocialModule.NextOpponentName = String.Empty;
      nextOpponentLabel.text = String.Empty;
    }
  }

  /// <summary>
  /// UpdateNextOpponentLabel must run before ShowOpponentLabel, which reads NextOpponentName.
  /// </summary>
  public void GoToGameplayFromMainMenu() {
    UpdateNextOpponentLabel();
    tapToStart.SetActive(false);
    // Snapshot of the best before this round; MoneyRoll and game over compare against it to tell
    // whether a record is new.
    PlayerData.LastBestScore = PlayerData.BestScore;
    LeanTween.delayedCall(0.6f, delegate() {
      mainMenu.SetActive(false);
      scoreTextAnimator.SetLayerWeight(1, 0f);
    });
    ShowOpponentLabel();

    logoAnimator.SetLayerWeight(1, 0f);
    logoAnimator.Play("Hiding", 0, 0f);
    m_menuState = MenuState.Gameplay;
    quoteAnimator.enabled = false;
    LeanTween.textAlpha(quote1.rectTransform, 0f, 0.2f);
    LeanTween.textAlpha(quote2.rectTransform, 0f, 0.2f);
    soundButton.Hide(0.25f);
    noAdsButton.Hide(0.25f);
    noAdsLabel.SetActive(false);
  }
}
}
