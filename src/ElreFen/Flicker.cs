using UnityEngine;

namespace ElreFen {
/// <summary>
/// Blinks the TextMesh on this object while enabled.
/// </summary>
public class Flicker : MonoBehaviour {
  public float period = 0.15f;

  private LTDescr m_blink;

  /// <summary>
  /// Stops the blinking and leaves the text shown.
  /// </summary>
  public void Reset() {
    enabled = false;
    SetAlpha(1f);
  }

  private void SetAlpha(float alpha) {
    TextMesh text = GetComponent<TextMesh>();
    Color color = text.color;
    color.a = alpha;
    text.color = color;
  }

  private void OnEnable() {
    m_blink = LeanTween.value(gameObject, SetAlpha, 1f, 0f, period).setLoopPingPong();
  }

  private void OnDisable() {
    LeanTween.cancel(m_blink.id);
  }
}
}
