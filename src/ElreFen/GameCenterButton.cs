/*
 * Drives a leaderboard button that pulses with audio levels while idle and opens the platform
 * leaderboard after a game over. LateUpdate reads SoundButton.Samples every frame once Start has
 * cached the animator and idle-state hash. Pressing the button pauses the pulse, and Hide stops
 * both the pulse and the animator before shrinking the button away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElreFen
{
	public class GameCenterButton : MonoBehaviour {

		private Animator m_animator;
		private Image m_image;

		private bool m_pointerDown;

		private int m_normalStateHash;

		public MenuManager menuManager;

		public AudioSource clickSound;

		public void OnPointerDown() 
		{
			m_pointerDown = true;
			// Resets any pulse scale so the pressed button sits at its normal size.
			this.transform.localScale = Vector3.one;
		}

		public void OnPointerUp() 
		{
			m_pointerDown = false;
		}

		public void Hide() 
		{
			// An inactive button is left as is, with no shrink tween started.
			if(!this.gameObject.activeSelf)
				return;

			// Disabling the component stops LateUpdate and disabling the animator stops it
			// animating, so neither overwrites the scale while the tween shrinks it to zero.
			this.enabled = false;
			m_animator.enabled = false;
			LeanTween.scale(this.gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInQuad);
		}

		public void OnClick() 
		{
			// Clicks in any other menu state are ignored.
			if(menuManager.state == MenuManager.MenuState.GameOver)
			{
				clickSound.Play();

				if(!Social.localUser.authenticated)
				{
					Social.localUser.Authenticate((success) => 
					{
						if(success)
						{
							PlayerPrefs.SetString("GameCenterDisabled", "f");
							PlayerData.LocalUserName = Social.localUser.userName;
							PlayerPrefs.SetString("LocalUsername", PlayerData.LocalUserName);

							Social.ShowLeaderboardUI();

							//download connected game center users
							SocialModule.Instance.DownloadGameCenterNextOpponents((success2) => 
							{
								if(success2)
								{
								}
							});
						}
					});
				} else {
					Social.ShowLeaderboardUI();
				}
			}
		}

		// Use this for initialization
		private void Start () {
			m_animator = GetComponent<Animator>();
			m_image = GetComponent<Image>();
			// LateUpdate compares this with the layer 0 short name hash, so the pulse runs only
			// while the animator is in this idle state.
			m_normalStateHash = Animator.StringToHash("Button Share Idle");
		}
		
		// Update is called once per frame
		private void LateUpdate () {

			if(SoundButton.Samples != null && !m_pointerDown)
			{
				if(m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == m_normalStateHash)
				{
					float scaleOffset = SoundButton.Samples[3] + SoundButton.Samples[2] + SoundButton.Samples[4];
					// Example: samples 0.1, 0.2 and 0.15 sum to 0.45, which clamps to 0.4 for a
					// uniform scale of 1.4.
					scaleOffset = Mathf.Clamp(scaleOffset, 0f, 0.4f);
					transform.localScale = new Vector3(1f + scaleOffset, 1f + scaleOffset, 1f + scaleOffset);
				}	
			}

		}

	}
}
