using UnityEngine;

namespace ElreFen {
/// <summary>
/// One of the two bodies the roll bounces between. Its highlight flickers while it is the side to
/// reach next.
/// </summary>
public class BraBody : MonoBehaviour {
  public enum Side {
    Left,
    Right
  }

  /// <summary>
  /// The side whose score trigger the roll reached last.
  /// </summary>
  public static Side LastTouched;

  public FlickerSprite highlight;
  public bool jointBroken;

  public void StartHighlighting() {
    highlight.gameObject.SetActive(true);
    highlight.enabled = true;
  }

  public void StopHighlighting() {
    highlight.enabled = false;
    highlight.gameObject.SetActive(false);
  }

  private void OnJointBreak2D() {
    jointBroken = true;
  }
}
}
