using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

namespace ElreFen
{
	/// <summary>
	/// Animates the player's bar against the next competitor's bar on the game-over screen. Bar
	/// height is Lerp(min, max, best / competitor score).
	/// </summary>
	public class LeaderboardButton : MonoBehaviour {

		public string leaderboardID;

		public Animator leaderboardAnimator;

		public RectTransform mask;

		public RectTransform playerBar;
		public RectTransform enemyBar;
		public RectTransform unknownEnemyBar;

		public RectTransform playerIcon;

		/// <summary>
		/// Mathf.Lerp clamps t to 0..1, so any score at or past the competitor's gives the max
		/// height.
		/// </summary>
		public float maxPlayerBarHeight = 98.9f; 
		public float minPlayerBarHeight;

		public GameObject finger;

		public Text deltaLabel;
		public Text enemyName;
		public Text playerBarScore;
		public Text enemyBarScore;

		public RawImage enemyBarFill;
		public Image enemyBarImage;
		public RawImage playerBarFill;
		public Image playerBarImage;

		public AudioSource leaderboardConnected;
		public AudioSource overtakeSound;

		private RectTransform m_rectTransform;

		private bool m_overrideAnimatorSizeDelta;
		/// <summary>
		/// -1 means no override value has been written yet. LateUpdate ignores it.
		/// </summary>
		private float m_overridenSizeDeltaY = -1;

		private LTDescr m_currentSizeTween;

		/// <summary>
		/// Counts chained overtakes in one showing. ShowButton resets it to 0.
		/// </summary>
		private int m_overtakeComboLength;

		//use these names for enemies after overtake
		private string[] m_randomNames = {"Daniel","Bishop","Jack", "Simon","Katie", "Jodie", "Elisa", "Olivia"};


		private bool IsConnected() 
		{
			// The editor counts as connected so the bars can be shown without signing in.
			if(Application.isEditor)
				return true;

			else
				return Social.localUser.authenticated;
		}

		//this function should be called after user authenticate via GC
		//or if already authenticated on app start
		public void ShowLeaderboard() 
		{
			PlayerData.DontShowLBFingerHint = true;
			finger.SetActive(false);
			LoadScores();				
		}

		//called when overtake animation of leaderboard finished
		//need to choose will enemybar played or playerbar
		public void OnOvertakeFinished() 
		{
			m_overtakeComboLength++;

			//if player still ahead, play overtake again
			if(PlayerData.BestScore > PlayerData.NextCompetitorScore)
			{
				leaderboardAnimator.enabled = true;

				overtakeSound.Play();

				// Restarts from time 0 so each chained overtake replays in full.
				leaderboardAnimator.Play("Overtake", 0, 0);
			}

			//if player lost, play default animation
			else if(PlayerData.BestScore < PlayerData.NextCompetitorScore)
			{
				LeanTween.delayedCall(0.10f, ()=>
					{
						// The animator is disabled so it does not overwrite the bump tween on
						// sizeDelta.
						leaderboardAnimator.enabled = false;
						
						var playerBarSize = playerBar.sizeDelta;
						CancelSizeTween();
						
						m_currentSizeTween = LeanTween.value(gameObject, (float height)=>
							{
								playerBarSize.y = height;
								playerBar.sizeDelta = playerBarSize;
							}, playerBarSize.y, playerBarSize.y + 4.5f, 0.18f).setLoopPingPong(2);
					});
			}
			
			//if draw, play shake
			if(PlayerData.BestScore == PlayerData.NextCompetitorScore)
			{
				LeanTween.moveLocalX(playerBar.gameObject, -22.1f, 0.18f).setLoopPingPong(2).setEase(LeanTweenType.easeInQuint);

				HighlightEnemyBar();
			}
		}

		private void HighlightEnemyBar()
		{
			Color savedColor = enemyBarFill.color;
			
			LeanTween.value(gameObject, (Color c) => 
				{
					enemyBarFill.color = c;
					enemyBarImage.color = c;
				}, savedColor, savedColor * 1.3f, 0.18f).setLoopPingPong(2);
		}

		//cancel size tween if exist and set to null
		private void CancelSizeTween() 
		{
			//cancel size animations
			if(m_currentSizeTween != null)
			{
				LeanTween.cancel(m_currentSizeTween.id);
				m_currentSizeTween = null;
			}
		}

		//called from Overtake animation, when player winner
		public void OnOvertakeUpdateScore() 
		{
			// Each overtake raises the competitor by 2. The new name is a random name plus that
			// score, e.g. "Katie12".
			PlayerData.NextCompetitorScore += 2;

			//when player overtakes an enemy, update enemy name
			string randomName = m_randomNames[UnityEngine.Random.Range(0, m_randomNames.Length)];

			PlayerData.NextCompetitorName = randomName + PlayerData.NextCompetitorScore;

			enemyName.text = PlayerData.NextCompetitorName;

			playerBarScore.text = PlayerData.BestScore.ToString();
			enemyBarScore.text = PlayerData.NextCompetitorScore.ToString();

			// With min 20, max 98.9, best 6 and competitor 8: t = 0.75, so height = 20 + 0.75 *
			// 78.9 = 79.175.
			float height = Mathf.Lerp(minPlayerBarHeight, maxPlayerBarHeight, (float)PlayerData.BestScore / PlayerData.NextCompetitorScore);

			var sizeDelta = playerBar.sizeDelta;

			// The animator runs during overtake, so the tween writes only m_overridenSizeDeltaY
			// and LateUpdate applies it after animation.
			m_overrideAnimatorSizeDelta = true;

			CancelSizeTween();

			m_currentSizeTween = LeanTween.value(gameObject, (float h) => 
				{
					m_overridenSizeDeltaY = h;
				}, sizeDelta.y, height, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>
					{
						// Hands sizeDelta back to the animator once the height tween ends.
						m_overrideAnimatorSizeDelta = false;
					} );
		}

		//called when we should to know our's game center score was changed, for example when user authenticate
		private void LoadScores() {

			//use this if there is no competitor yet
			if(string.IsNullOrEmpty(PlayerData.NextCompetitorName))
			{
					//if dont have game center scores, use next competitors
					enemyBar.gameObject.SetActive(true);
					unknownEnemyBar.gameObject.SetActive(false);

					// Default competitor used when none is known yet.
					PlayerData.NextCompetitorName = "Daniel";
					PlayerData.NextCompetitorScore = 4;
					
					enemyName.text = PlayerData.NextCompetitorName;
					enemyBarScore.text = PlayerData.NextCompetitorScore.ToString();
					
					UpdatePlayerBar();
			}
		}

		private void UpdatePlayerBar() 
		{
			//calculate size depending on user score, from min to max
			float height = Mathf.Lerp(minPlayerBarHeight, maxPlayerBarHeight, (float)PlayerData.BestScore / PlayerData.NextCompetitorScore);

			var sizeDelta = playerBar.sizeDelta;

			// Only one size tween may write sizeDelta. Any earlier one is cancelled first.
			CancelSizeTween();

			m_currentSizeTween = LeanTween.value(gameObject, (float h)=>
				{
					sizeDelta.y = h;
					playerBar.sizeDelta = sizeDelta;
				}, sizeDelta.y, height, 0.5f).setEase(LeanTweenType.easeOutQuad);
			
			//if overtake - play overtake animations
			if(PlayerData.BestScore > PlayerData.NextCompetitorScore)
			{
				LeanTween.delayedCall(0.8f, ()=>
				{
					leaderboardAnimator.enabled = true;

					overtakeSound.Play();
				});
			}

			//play shake if scores are equal
			if(PlayerData.BestScore == PlayerData.NextCompetitorScore)
			{
				LeanTween.delayedCall(0.6f, ()=>
					{
						LeanTween.moveLocalX(playerBar.gameObject, -22.1f, 0.18f).setLoopPingPong(2).setEase(LeanTweenType.easeInQuint);

						HighlightEnemyBar();
					});
			}
		}

		private void UpdateEnemyBars() 
		{
			if(PlayerData.NextCompetitorName != string.Empty)
			{
			}
		}

		public void ShowButton() 
		{
			m_overtakeComboLength = 0;

			playerBarScore.text = PlayerData.LastBestScore.ToString();

			var pos = playerBar.anchoredPosition;
			// Both bars start below view and slide up to 23.1. The enemy bars follow 0.2s later.
			pos.y = -80f;
			playerBar.anchoredPosition = pos;

			LeanTween.moveLocalY(playerBar.gameObject, 23.1f, 1.0f).setEase(LeanTweenType.easeOutQuint);

			var enemyBarPosition = unknownEnemyBar.anchoredPosition;
			enemyBarPosition.y = -100f;
			unknownEnemyBar.anchoredPosition = enemyBarPosition;
			enemyBar.anchoredPosition = enemyBarPosition;

			int enemyScore = 10;

			//show unknown enemy bar is we dont know his name. score though it is 50 scores more than player current score
			if(string.IsNullOrEmpty(PlayerData.NextCompetitorName))
			{
				// The unknown rival is placed 50 ahead, so a last best of 30 gives 80.
				PlayerData.NextCompetitorScore = PlayerData.LastBestScore + 50;
				enemyScore = PlayerData.LastBestScore + 50;

				enemyBar.gameObject.SetActive(false);
				unknownEnemyBar.gameObject.SetActive(true);
			}
			else
			{
				enemyBar.gameObject.SetActive(true);
				unknownEnemyBar.gameObject.SetActive(false);

				enemyName.text = PlayerData.NextCompetitorName;
				enemyBarScore.text = PlayerData.NextCompetitorScore.ToString();
				enemyScore = PlayerData.NextCompetitorScore;
			}

			//size in scores between next competitor and last best score of player
			float deltaEnemyAndLastScore = enemyScore - PlayerData.LastBestScore;

			//size in scores between player's current and last best score
			float deltaScoreInRun = PlayerData.BestScore - PlayerData.LastBestScore;

			//calculate final sizes for player bar
			float playerBarSizeInitial = Mathf.Lerp(minPlayerBarHeight, maxPlayerBarHeight, (float)PlayerData.LastBestScore / enemyScore);

			//set initial size
			var playerBarSize = playerBar.sizeDelta;
			playerBarSize.y = playerBarSizeInitial;
			playerBar.sizeDelta = playerBarSize;
			
			//set initial score
			playerBarScore.text = PlayerData.LastBestScore.ToString();

			LeanTween.moveLocalY(unknownEnemyBar.gameObject, 23.1f, 1.0f).setEase(LeanTweenType.easeOutQuint).setDelay(0.2f);

			LeanTween.moveLocalY(enemyBar.gameObject, 23.1f, 1.0f).setEase(LeanTweenType.easeOutQuint).setDelay(0.2f);

			//play finger hint
			if(!PlayerData.DontShowLBFingerHint)
			{
				PlayerData.DontShowLBFingerHint = true;
				LeanTween.delayedCall(1.0f, ()=>
				{
					finger.SetActive(true);
				});
			}

			deltaLabel.gameObject.SetActive(false);

			//if there were overtaking in this run
			if(PlayerData.BestScore > PlayerData.LastBestScore)
			{
				deltaLabel.text = "+" + deltaScoreInRun.ToString();

				LeanTween.delayedCall(0.7f, ()=>
				{
					deltaLabel.gameObject.SetActive(true);
				});

				//final values for player bar depending on score
				float playerBarSizeFinal = Mathf.Lerp(minPlayerBarHeight, maxPlayerBarHeight, (float)PlayerData.BestScore / enemyScore);
				
				// The next ShowButton starts from this best. playerBarScore.text still holds the
				// old last best, which is parsed below.
				PlayerData.LastBestScore = PlayerData.BestScore;

				//save current initial score to use it in lerp on final score,
				int scoreInt = int.Parse(playerBarScore.text);
				float savedScore = scoreInt;
				
				//make bar flash while updating score
				var savedColor = playerBarFill.color;

				LeanTween.value(gameObject, (Color color) => {

					playerBarFill.color = color;
					playerBarImage.color = color;
				}, savedColor, Color.white, 0.21f).setLoopPingPong(3);
				
				LeanTween.value(gameObject, (float currentScoreFloat)=>
				{
					// Skips resizing while a tracked size tween owns the bar.
					if(m_currentSizeTween == null)
					{
						// Height follows the counting score. From 30 to 40, a score of 35 puts the
						// bar halfway between the initial and final heights.
						playerBarSize.y = Mathf.Lerp(playerBarSizeInitial, playerBarSizeFinal, Mathf.InverseLerp(savedScore, PlayerData.BestScore, currentScoreFloat));
						playerBar.sizeDelta = playerBarSize;
					}
					
					int currentScore = (int)currentScoreFloat;
					
					// Labels change only when the integer part changes. The delta counts down and
					// reaches "+0" when the tween ends.
					if(scoreInt != currentScore)
					{
						deltaLabel.text = "+" + (PlayerData.BestScore - currentScore).ToString();
						playerBarScore.text = currentScore.ToString();
						scoreInt = currentScore;
					}
				}, scoreInt, PlayerData.BestScore, 0.7f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.6f);
				
				if(PlayerData.BestScore > PlayerData.NextCompetitorScore)
				{
					LeanTween.delayedCall(1.0f, ()=>
						{
							leaderboardAnimator.enabled = true;
							
							overtakeSound.Play();
						});
				}
			}
			else
			{
				// No new best: after 0.8s the bar gives a small bump instead.
				LeanTween.delayedCall(0.8f, ()=>
					{
						var sizeDelta = playerBar.sizeDelta;
						
						CancelSizeTween();
						
						m_currentSizeTween = LeanTween.value(gameObject, (float height)=>
							{
								sizeDelta.y = height;
								playerBar.sizeDelta = sizeDelta;
							}, sizeDelta.y, sizeDelta.y + 4.5f, 0.18f).setLoopPingPong(2);
					});
			}
		}

		private void Start() 
		{
			m_overtakeComboLength = 0;
			
			m_rectTransform = GetComponent<RectTransform>();
		}
		


		//do this every frame to prevent animator nullify our script results in sizeDelta
		private void LateUpdate() 
		{
			if(m_overrideAnimatorSizeDelta && m_overridenSizeDeltaY != -1)
			{
				var size = playerBar.sizeDelta;
				size.y = m_overridenSizeDeltaY;
				playerBar.sizeDelta = size;
			}
		}

	}
}
