/*
 * Pulses this button's scale with the audio spectrum while its animator is idle, and shrinks it
 * away on Hide. Each frame, LateUpdate fills the shared SoundButton.Samples buffer and sets the
 * scale from it unless the pointer is held. Clicks play effects only in the NoAdsMenu state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElreFen
{
	public class NoAdsBuyButton : MonoBehaviour
	{
		public ParticleSystem pressFX;
		public NoAdsMenu noAdsMenu;
		
		public AudioSource purchasedSound;
		
		public MenuManager menuManager;
		public AudioSource clickSound;

		private Animator m_animator;
		private Image m_image;

		private bool m_pointerDown;
		private int m_normalStateHash;

		void Start()
		{
			m_animator = GetComponent<Animator>();
			m_image = GetComponent<Image>();

			// Compared with the layer 0 state's short name hash, so pulsing happens only in this
			// idle state.
			m_normalStateHash = Animator.StringToHash("Button NoAds Idle");
		}

		public void OnPointerDown()
		{
			m_pointerDown = true;
			// Drops any pulse scale so the button stays at normal size while held.
			transform.localScale = Vector3.one;
		}

		public void OnPointerUp()
		{
			m_pointerDown = false;
		}
		
		public void Hide()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}
			
			// Disabling stops LateUpdate, so it cannot overwrite the scale during the shrink
			// tween.
			enabled = false;
			m_animator.enabled = false;

			LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInQuad);
		}
		
		public void OnClick()
		{
			if (menuManager.state == MenuManager.MenuState.NoAdsMenu)
			{
				pressFX.Play();
				clickSound.Play();
			}
		}

		void LateUpdate()
		{
			// While Samples is null, the scale is left unchanged.
			if (SoundButton.Samples != null)
			{
				AudioListener.GetSpectrumData(SoundButton.Samples, 0, FFTWindow.BlackmanHarris);

				if (!m_pointerDown)
				{
					if (m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == m_normalStateHash)
					{
						// Sums bins 2 to 4. The clamp to 0–0.4 makes the scale run from 1 to 1.4, as the
						// other buttons pulse.
						float scaleOffset = SoundButton.Samples[3] + SoundButton.Samples[2] + SoundButton.Samples[4];
					
						scaleOffset = Mathf.Clamp(scaleOffset, 0f, 0.4f);
						transform.localScale = new Vector3(1f + scaleOffset, 1f + scaleOffset, 1f + scaleOffset);
					}
				}
			}
		}
	}
}
