using UnityEngine;

namespace ElreFen {
/// <summary>
/// Takes the player's taps on the screen: starts a game from the main menu, ends the tutorial
/// slow-down, and restarts from the game-over screen.
/// </summary>
public class PlayerController : MonoBehaviour {
  public MenuManager menuManager;
  public MoneyRoll moneyRoll;

  private bool m_isPlaying;
  private LTDescr m_tapCooldown;

  public bool IsPlaying() { return m_isPlaying; }

  /// <summary>
  /// Taps are ignored for that many seconds.
  /// </summary>
  public void SetTapCooldown(float seconds) {
    if (m_tapCooldown != null) {
      LeanTween.cancel(m_tapCooldown.id);
    }
    m_tapCooldown = LeanTween.delayedCall(seconds, delegate() {
      m_tapCooldown = null;
    });
  }

  public void OnGameOver() {
    m_isPlaying = false;
  }

  public void OnTap() {
    if (m_tapCooldown != null) {
      return;
    }
    if (menuManager.state == MenuManager.MenuState.MainMenu) {
      // A new game: counted for the ads, and the record not yet beaten in it.
      PlayerData.TimesPlayed++;
      PlayerData.HasBeatenTheRecord = false;
      m_isPlaying = true;
      // The roll stops its menu spin and falls to physics.
      moneyRoll.GetComponent<Rigidbody2D>().isKinematic = false;
      menuManager.GoToGameplayFromMainMenu();
    }
    else if (menuManager.state == MenuManager.MenuState.Gameplay) {
      if (menuManager.IsShowingTutorial()) {
        menuManager.StopSlowingDownTimeTutorial();
        Time.timeScale = 1f;
      }
    }
    else if (menuManager.state == MenuManager.MenuState.GameOver) {
      menuManager.OnGameOverTap();
    }
  }
}
}
