/*
 * Keeps the score, lives, saved level progress and end-of-game flow for a round. Start subscribes
 * to GameLogic events: matches and cleared fish add score, and bad fish cost a life. It also
 * subscribes to level completion from FishSpawner and to the continue screen's result. When lives
 * reach zero, drawing is disabled. After a short real-time delay, one rewarded continue is offered
 * if available; otherwise the game-over screen is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Core.HyperEngine.Scripts.UnityObjects;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Entities;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Game.Scripts.Logic
{
    public class GameManager : HyperGame<FishGameData, FishGameConfig>
    {
		[SerializeField]
		private TextAdapter _scoresText;
		[SerializeField] private GameOverScreen _gameOverScreen;
		[SerializeField]
		private ContinueScreen _continueScreen;

		[SerializeField] private ParticleSystem _levelUpParticles;
		[SerializeField] private GameObject _miniTutorial;


		private int _remainingLives;
		/// <summary>
		/// Set by the first successful continue, after which DelayedEndGame goes straight to game
		/// over, so a round gets one continue at most.
		/// </summary>
		private bool _continuedAlready = false;

        /// <summary>
        /// Static copy of the saved level. FishSpawner starts from it and skips its generation
        /// delay when its current level equals it.
        /// </summary>
        public static int SavedLevel;
		
		#region Monobehaviour Methods

		// Use this for initialization
		void Start()
		{
			_remainingLives = Config.StartingLives;
            SavedLevel = Progression.Level;
			SetScore(0);

			if (!Progression.DidTurorial)
			{
				_miniTutorial.SetActive(true);
			}

			GameLogic.CaughtBadFish += OnCaughtBadFish;
			GameLogic.CaughtFishMatch += OnCaughtFishMatch;
			GameLogic.FishCleared += OnFishCleared;
			FishSpawner.instance.LevelCompleted += OnLevelCompleted;
			ContinueScreen.Continue += OnContinue;

            SharedUi.instance.ShowBackButtonInGame = false;
        }
		
		public void TutorialFinished()
		{
			Progression.DidTurorial = true;
			PlayerProgression.SavePlayerProgress(Progression);
			_miniTutorial.SetActive(false);
		}
		
		private void OnLevelCompleted(int level)
		{
			// Only progress past the saved level counts. Example: with saved Level 4, completing
			// level 3 returns here (4 <= 4), while completing level 4 saves 5. Replayed levels
			// show no ad, particles or analytics event.
			if (level + 1 <= Progression.Level)
			{
				return;
			}

			// Interstitials follow level completion only from level 2 onward.
			if (level >= 2)
			{
				if (IronSourceManager.instance != null) IronSourceManager.instance.ShowInterstitial();
			}

			Progression.Level = level + 1;
			PlayerProgression.SavePlayerProgress(Progression);

			if (_levelUpParticles != null) _levelUpParticles.Play();
            
			AnalyticsManager.SendLevelUpEvent(Progression.Level);
		}

		protected override void OnHyperScoreChanged(int newScore)
		{
			base.OnHyperScoreChanged(newScore);
			// "N0" adds group separators and no decimals, so 12345 shows as 12,345 under an
			// English culture.
			_scoresText.text = newScore.ToString("N0");
		}

		protected override void OnHyperDestroy()
		{
			base.OnHyperDestroy();

			GameLogic.CaughtBadFish -= OnCaughtBadFish;
			GameLogic.CaughtFishMatch -= OnCaughtFishMatch;
			GameLogic.FishCleared -= OnFishCleared;
			ContinueScreen.Continue -= OnContinue;
		}
		
        private void OnCaughtFishMatch(Fish[] fish)
        {
            IncreaseScore(ScoreLogic.GetScoreFromMatch(fish.Length));
        }

        private void OnFishCleared(Fish fish)
        {
            IncreaseScore(ScoreLogic.GetScoreFromClearedFish(fish.Size));
        }

        private void OnCaughtBadFish()
        {
            // Each bad fish costs one life, and the game ends exactly when the count hits zero.
            _remainingLives--;
            if (_remainingLives == 0)
            {
                EndGame();
            }
        }
		
		private void EndGame()
		{
			ShapeDrawingController.instance.enabled = false;

            StartCoroutine(DelayedEndGame());
        }

        private IEnumerator DelayedEndGame()
        {
            // Real-time wait, so it is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(.3f);

            if (IronSourceManager.IsRVAvailable && !_continuedAlready)
            {
                _continueScreen.Show(FinalScore);
            }
            else
            {
                GameOver();
            }
        }

        public void OnContinue(bool success)
        {
            if (success)
            {
                _continueScreen.gameObject.SetActive(false);
                // Gives back one life, so the next bad fish ends the game again. Drawing is
                // re-enabled because EndGame turned it off.
                _remainingLives++;
                ShapeDrawingController.instance.enabled = true;
                _continuedAlready = true;
                
            }
            else
            {
                GameOver();
            }
        }

		private void GameOver()
		{
			_continueScreen.gameObject.SetActive(false);
			_gameOverScreen.Show(FinalScore, Progression.HighScore);
			if (IronSourceManager.instance != null) IronSourceManager.instance.ShowInterstitial();
		}

		protected override void OnHyperHighScoreRecord(int newHighScore)
		{
		}

		#endregion
    }
}
