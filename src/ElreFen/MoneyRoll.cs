/*
 * The money object that the player swings between two sensors. While the body is kinematic it
 * spins in place as a menu decoration. During play, entering a sensor other than the one in
 * location adds a point through IncreaseScore, which updates PlayerData and the labels and then
 * calls MenuManager.OnScoreIncreased. The death trigger ends the round.
 */
using UnityEngine;
using Lean;
using UnityEngine.UI;

namespace ElreFen {
public class MoneyRoll : MonoBehaviour {
  public enum Location {
    Outside,
    Left,
    Right
  }

  public PlayerController playerController;
  public MenuManager menuManager;
  public Animator currentScoreAnimator;
  public Animation shakeLabelAnimation;
  public TextMesh bestScoreText;
  public TextMesh scoreText;
  public TextMesh scoreTextRed;
  public int score;
  /// <summary>
  /// Starts as Outside, so the first sensor of either side scores; after that the sides must
  /// alternate, because entering the same side again does not score.
  /// </summary>
  public Location location;
  public Text balanceLabel;
  public BraBody leftBra, rightBra;
  public LeanPool plus1Labels;
  public AudioSource gameOverSound;
  public AudioClip[] gameOverClips;
  public AudioSource newRecord;
  public AudioSource[] scoreIncreasedSFX;

  /// <summary>
  /// Set on trigger enter and cleared on exit; read by other scripts through the getters.
  /// </summary>
  private bool m_insideLScoreTrigger;
  private bool m_insideRScoreTrigger;
  private Rigidbody2D m_body;
  private float m_menuAngle;
  private float m_menuAngleDelta;


  public bool IsInsideLeftScoreTrigger() { return m_insideLScoreTrigger; }
  public bool IsInsideRightScoreTrigger() { return m_insideRScoreTrigger; }
  public float GetMenuAngleDelta() { return m_menuAngleDelta; }

  public void IncreaseScore() {
    scoreIncreasedSFX[UnityEngine.Random.Range(0, scoreIncreasedSFX.Length)].Play();

    score++;
    PlayerData.MoneyBalance++;
    // Record music starts only when beating a nonzero best, and only once while HasBeatenTheRecord
    // is unset. ShowNewRecord needs a nonzero best at round start, so it is skipped on a first
    // game.
    if (score > PlayerData.BestScore) {
      if (PlayerData.BestScore != 0) {
        if (!PlayerData.HasBeatenTheRecord) {
          menuManager.StartNewRecordMusic();
          newRecord.Play();
        }
      }

      PlayerData.BestScore = score;
      PlayerData.HasBeatenTheRecord = true;

      if (PlayerData.LastBestScore != 0) {
        menuManager.ShowNewRecord();

        if (!AudioListener.pause) {
          currentScoreAnimator.SetLayerWeight(1, 1f);
        }
      }
    }

    scoreText.text = score.ToString();
    scoreTextRed.text = scoreText.text;
    // The pool may return nothing, in which case no popup is shown. Each +1 rises 2.5 units over
    // 1.4 s and fades out over 1.2 s after a 0.2 s delay, then goes back to the pool.
    GameObject plus1 = plus1Labels.FastSpawn(transform.position, Quaternion.identity, null);
    if (plus1) {
      TextMesh text = plus1.GetComponent<TextMesh>();
      Color textColor = text.color;
      textColor.a = 1f;
      text.color = textColor;
      LeanTween.value(plus1, delegate(float alpha) {
        textColor.a = alpha;
        text.color = textColor;
      }, 1f, 0f, 1.2f).setDelay(0.2f);
      LeanTween.moveLocalY(plus1, plus1.transform.position.y + 2.5f, 1.4f).setOnComplete(
        delegate() {
          plus1Labels.FastDespawn(plus1, 0f);
        }
      );
    }

    menuManager.OnScoreIncreased(score);
  }

  private void OnTriggerExit2D(Collider2D collider) {
    if (collider.CompareTag("Right Score Trigger")) {
      m_insideRScoreTrigger = false;
    }
    if (collider.CompareTag("Left Score Trigger")) {
      m_insideLScoreTrigger = false;
    }
  }

  private void OnTriggerEnter2D(Collider2D collider) {
    // Triggers count only while playing, which stops menu spinning from scoring.
    if (!playerController.IsPlaying()) {
      return;
    }
    if (collider.CompareTag("Death Trigger")) {
      leftBra.StopHighlighting();
      rightBra.StopHighlighting();

      // The game-over sound plays only while both joints are intact.
      if (!leftBra.jointBroken && !rightBra.jointBroken) {
        gameOverSound.clip = gameOverClips[UnityEngine.Random.Range(0, gameOverClips.Length)];
        gameOverSound.Play();
      }

      // The zero delay runs the game-over switch after the physics callback rather than inside it.
      LeanTween.delayedCall(0f, delegate() {
        menuManager.GoToGameOverFromGameplay();
      });
    }
    else if (collider.CompareTag("Right Score Trigger")) {
      m_insideRScoreTrigger = true;
      if (location != Location.Right) {
        BraBody.LastTouched = BraBody.Side.Right;
        collider.GetComponent<ScoreSensor>().OnCollisionWithMoney();
        IncreaseScore();

        // Once best is above 1, the highlight moves to the opposite side as a hint.
        if (PlayerData.BestScore > 1) {
          rightBra.StopHighlighting();
          leftBra.StartHighlighting();
        }
      }
      location = Location.Right;
    }
    else if (collider.CompareTag("Left Score Trigger")) {
      m_insideLScoreTrigger = true;
      if (location != Location.Left) {
        BraBody.LastTouched = BraBody.Side.Left;
        collider.GetComponent<ScoreSensor>().OnCollisionWithMoney();
        IncreaseScore();

        if (PlayerData.BestScore > 1) {
          leftBra.StopHighlighting();
          rightBra.StartHighlighting();
        }
      }
      location = Location.Left;
    }
  }

  /// <summary>
  /// Starts kinematic, spinning at -250 degrees per second.
  /// </summary>
  private void Start() {
    location = Location.Outside;
    m_body = GetComponent<Rigidbody2D>();
    m_body.isKinematic = true;
    m_menuAngle = 0f;
    m_menuAngleDelta = -250f;

    // Once best is above 1, there is a 50% chance to start at x 0.82, spinning the other way.
    if (UnityEngine.Random.Range(0f, 100f) < 50f && PlayerData.BestScore > 1) {
      Vector3 pos = transform.position;
      pos.x = 0.82f;
      transform.position = pos;
      m_menuAngleDelta = -m_menuAngleDelta;
    }
  }

  /// <summary>
  /// Rotation is driven by hand only while kinematic; a dynamic body is left to the physics engine.
  /// </summary>
  private void FixedUpdate() {
    if (m_body.isKinematic) {
      m_menuAngle += Time.fixedDeltaTime * m_menuAngleDelta;
      m_body.MoveRotation(m_menuAngle);
    }
  }
}
}
