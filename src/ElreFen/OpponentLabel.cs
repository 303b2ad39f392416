using UnityEngine;
using UnityEngine.UI;

namespace ElreFen {
/// <summary>
/// The label of the next opponent during a game, with the way left to their score.
/// </summary>
public class OpponentLabel : MonoBehaviour {
  public MenuManager menuManager;
  public Text progressLabel;

  private Animator m_animator;

  /// <summary>
  /// Shows the score against SocialModule.NextOpponentScore, e.g. "3 / 5"; nothing with no
  /// opponent left.
  /// </summary>
  public void UpdateProgress(int score) {
    if (SocialModule.NextOpponentScore == -1) {
      progressLabel.text = string.Empty;
    }
    else {
      progressLabel.text = score + " / " + SocialModule.NextOpponentScore;
    }
  }

  /// <summary>
  /// Plays the switch, then moves the label on to the next opponent above the best.
  /// </summary>
  public void PlaySwitchAnimation() {
    m_animator.Play("Opponent Label Switch", 0, 0f);
    LeanTween.delayedCall(0.5f, delegate() {
      menuManager.UpdateNextOpponentLabel();
      UpdateProgress(PlayerData.BestScore);
    });
  }

  private void Awake() {
    m_animator = GetComponent<Animator>();
  }
}
}
