/*
 * Plays the assigned landing particle effect whenever OnCollisionWithMoney is called.
 */
using UnityEngine;

namespace ElreFen
{
	public class ScoreSensor : MonoBehaviour
	{
		public ParticleSystem landedFX;

		void Start()
		{
		}

		public void OnCollisionWithMoney()
		{
			landedFX.Play();
		}
	}
}
