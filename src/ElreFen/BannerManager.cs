using UnityEngine;
using UnityEngine.UI;

namespace ElreFen
{
	/// <summary>
	/// Shows a notification banner for a while.
	/// </summary>
	public class BannerManager : MonoBehaviour
	{
		public enum NotificationType
		{
			GainedLeadershipAmongFriends,
			LostLeadershipAmongFriends
		}

		/// <summary>
		/// Singleton instance, set in Awake().
		/// </summary>
		public static BannerManager Instance;

		public GameObject banner;
		public Text message;
		public float showTime = 3f;

		private LTDescr m_hide;

		/// <summary>
		/// Rank is the player's place among friends; -1 when it is not shown.
		/// </summary>
		public void Show(NotificationType type, int rank)
		{
			if (type == NotificationType.GainedLeadershipAmongFriends)
			{
				message.text = "You are #1 among your friends! No more ads.";
			}
			else
			{
				message.text = "A friend overtook you: you are #" + rank + " now.";
			}

			banner.SetActive(true);

			if (m_hide != null)
			{
				LeanTween.cancel(m_hide.id);
			}
			m_hide = LeanTween.delayedCall(showTime, ()=>
			{
				banner.SetActive(false);
			});
		}

		void Awake()
		{
			Instance = this;
		}
	}
}
