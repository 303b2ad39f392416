/*
 * Makes a UI button pulse in scale with three entries of the shared SoundButton.Samples while its
 * animator is idle. Pressing it stops the pulse, a click plays a sound only in the no-ads menu
 * state, and Hide tweens it away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElreFen
{
    public class RestoreButton : MonoBehaviour
    {
        Animator m_animator;
        Image m_image;

        bool m_pointerDown;
        int m_normalStateHash;

        public NoAdsMenu noAdsMenu;
        public AudioSource purchasedSound;
        public MenuManager menuManager;
        public AudioSource clickSound;

        public void OnPointerDown()
        {
            // Pressing resets the scale to 1 and sets the flag that makes LateUpdate skip the
            // pulse until OnPointerUp clears it.
            m_pointerDown = true;

            transform.localScale = Vector3.one;
        }

        public void OnPointerUp()
        {
            m_pointerDown = false;
        }

        public void Hide()
        {
            if(!gameObject.activeSelf)
                return;

            // Disabling this component and the animator leaves the 0.25-second tween to zero as
            // the only thing changing scale.
            enabled = false;
            m_animator.enabled = false;
            LeanTween.scale(gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInQuad);
        }

        public void OnClick()
        {
            // Clicks in any other menu state are ignored, with no sound.
            if (menuManager.state != MenuManager.MenuState.NoAdsMenu)
                return;

            clickSound.Play();

        }

        public void OnEnable()
        {
            gameObject.SetActive(false);
        }

        // Use this for initialization
        void Start()
        {
            m_animator = GetComponent<Animator>();
            m_image = GetComponent<Image>();
            // Compared each frame with the animator's current state on layer 0.
            m_normalStateHash = Animator.StringToHash("Button NoAds Idle");
        }

        void LateUpdate()
        {
            if (SoundButton.Samples == null)
                return;

            if (m_pointerDown)
                return;

            if(m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash != m_normalStateHash)
                return;

            // Samples needs at least five entries. For example, 0.1 + 0.2 + 0.3 = 0.6 is clamped
            // to 0.4, giving a uniform scale of 1.4.
            float scaleOffset = SoundButton.Samples[3] + SoundButton.Samples[2] + SoundButton.Samples[4];
            scaleOffset = Mathf.Clamp(scaleOffset, 0.0f, 0.4f);
            transform.localScale = new Vector3(1.0f + scaleOffset, 1.0f + scaleOffset, 1.0f + scaleOffset);
        }
    }
}
