/*
 * Fades the alpha of the SpriteRenderer on this object from 1 to 0 and back, period seconds each
 * way, from enable until disable cancels the tween.
 */
using UnityEngine;

namespace ElreFen {
/// <summary>
/// Blinks the SpriteRenderer on this object while enabled.
/// </summary>
public class FlickerSprite : MonoBehaviour {
  public float period = 0.15f;

  private LTDescr m_blink;

  private void OnEnable() {
    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
    m_blink = LeanTween.value(gameObject, delegate(float alpha) {
      Color color = sprite.color;
      color.a = alpha;
      sprite.color = color;
    }, 1f, 0f, period).setLoopPingPong();
  }

  private void OnDisable() {
    LeanTween.cancel(m_blink.id);
  }
}
}
