/*
 * Holds the inspector-assigned image, progress bar, labels, overlay, animation, close button,
 * hiding callback and closing sounds for a GIF preview panel; its Start method is empty.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace ElreFen
{
	public class GIFPreview : MonoBehaviour {

		public RawImage image;
		public Image progressBarFull;
		public Text progressLabel;
		public Text statusLabel;
		public RawImage overlay;

		public Animation progressBarAnim;

		public Button closeButton;

		public Action hidingStartedCallback;
		public AudioSource gifPreviewClosedSound;
		public AudioClip gifPreviewClosedSadness;
		public AudioClip gifPreviewClosed;
		private bool m_playingNormalSound;

		// Use this for initialization
		private void Start () {
		}
	}
}
