using UnityEngine;
using UnityEngine.UI;

namespace ElreFen {
/// <summary>
/// Toggles the sound. Also keeps the music spectrum in Samples, which the other buttons pulse with.
/// </summary>
public class SoundButton : MonoBehaviour {
  /// <summary>
  /// Made once, then filled every frame from the audio listener.
  /// </summary>
  public static float[] Samples;

  public MenuManager menuManager;
  public AudioSource clickSound;

  private Animator m_animator;

  public bool IsMuted() {
    return AudioListener.pause;
  }

  public void Hide(float duration) {
    // As NoAdsButton.Hide: the component and the animator stop so the shrink tween owns the scale.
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
    m_animator.Play("Button Sound Appearence", 0, 0f);
  }

  public void OnClick() {
    clickSound.Play();
    AudioListener.pause = !AudioListener.pause;
    if (IsMuted()) {
      menuManager.OnSoundDisabled();
    }
    else {
      menuManager.OnSoundEnabled();
    }
  }

  private void Start() {
    m_animator = GetComponent<Animator>();
    if (Samples == null) {
      Samples = new float[64];
    }
  }

  private void Update() {
    AudioListener.GetSpectrumData(Samples, 0, FFTWindow.BlackmanHarris);
  }
}
}
