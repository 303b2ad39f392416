/*
 * Menu button that pulses in size with SoundButton.Samples while idle, which MenuManager hides and
 * shows across menu transitions; a click signs in if needed and opens the leaderboard UI.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace ElreFen {
public class NoAdsButton : MonoBehaviour {
  public MenuManager menuManager;
  public AudioSource clickSound;

  private Animator m_animator;
  private Image m_image;
  private bool m_pointerDown;
  private int m_normalStateHash;

  /// <summary>
  /// Resets the scale to 1 while pressed, since the pulse stops.
  /// </summary>
  public void OnPointerDown() {
    m_pointerDown = true;
    transform.localScale = Vector3.one;
  }

  public void OnPointerUp() {
    m_pointerDown = false;
  }

  /// <summary>
  /// Does nothing if inactive; disabling the component stops LateUpdate and disabling the animator
  /// stops it from overriding the shrink tween.
  /// </summary>
  public void Hide(float duration = 0.25f) {
    if (!gameObject.activeSelf) {
      return;
    }
    enabled = false;
    m_animator.enabled = false;
    LeanTween.scale(gameObject, Vector3.zero, duration).setEase(LeanTweenType.easeInQuad);
  }

  public void Show() {
    enabled = true;
    m_animator.enabled = true;
    m_animator.Play("Button NoAds Appearence", 0, 0f);
  }

  public void OnClick() {
    clickSound.Play();
    if (!Social.localUser.authenticated) {
      Social.localUser.Authenticate(delegate(bool success) {
        if (success) {
          PlayerPrefs.SetString("GameCenterDisabled", "f");
          PlayerData.LocalUserName = Social.localUser.userName;
          PlayerPrefs.SetString("LocalUsername", PlayerData.LocalUserName);
          Social.ShowLeaderboardUI();
          SocialModule.Instance.DownloadGameCenterNextOpponents(delegate(bool success2) {
            if (success2) {
            }
          });
        }
      });
    }
    else {
      Social.ShowLeaderboardUI();
    }
  }

  private void Start() {
    m_animator = GetComponent<Animator>();
    m_image = GetComponent<Image>();
    m_normalStateHash = Animator.StringToHash("Button NoAds Idle");
  }

  /// <summary>
  /// Only in the idle state and when not pressed: samples 2 to 4 are summed and clamped to 0 to
  /// 0.4, so 0.1 + 0.2 + 0.25 = 0.55 gives a scale of 1.4.
  /// </summary>
  private void LateUpdate() {
    if (SoundButton.Samples != null) {
      if (!m_pointerDown) {
        if (m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == m_normalStateHash) {
          float scaleOffset = SoundButton.Samples[3] + SoundButton.Samples[2] + SoundButton.Samples[4];
          scaleOffset = Mathf.Clamp(scaleOffset, 0f, 0.4f);
          transform.localScale = new Vector3(1f + scaleOffset, 1f + scaleOffset, 1f + scaleOffset);
        }
      }
    }
  }
}
}
