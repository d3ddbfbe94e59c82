/*
 * Adds score, currency and per-game saved data on top of HyperBehaviour. Scores flow through
 * SetScore, which always reports the change and records a new high score when the score reaches or
 * passes the stored best. Added currency goes to both this session's tally and the saved total.
 * Per-game data lives in a player-prefs field under "GameData" and is saved when the behaviour is
 * destroyed, after the base class has saved player progress.
 */
using Assets.Core.JellyTools.External_Utils.PlayerPrefs;
using Assets.Core.HyperEngine.Scripts.Engine.Config;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.UnityObjects
{
    public abstract class HyperGame<TGameSpecificData, TGameConfig> : HyperBehaviour<TGameConfig>
        where TGameSpecificData : class, new() 
        where TGameConfig : BaseGameConfiguration
    {
        /// <summary>
        /// Counts only currency added through AddToCurrency during this behaviour's life, unlike
        /// Progression.Currency, which holds the saved total.
        /// </summary>
        public int GainedCurrency { get; private set; }

        public int FinalScore { get; private set; }

        protected readonly ClassPlayerPrefField<TGameSpecificData> GameSpecificData = new ClassPlayerPrefField<TGameSpecificData>("GameData", new TGameSpecificData());

        protected abstract void OnHyperHighScoreRecord(int newHighScore);

        protected override void OnHyperAwake()
        {
            // Reports the stored best at startup so subclasses can show it before any score is
            // set.
            OnHyperHighScoreRecord(Progression.HighScore);
        }

        protected void AddToCurrency(int value)
        {
            if (value <= 0)
            {
                Debug.LogWarning($"Attempted to add {value} currency.");
                return;
            }

            GainedCurrency += value;
            Progression.Currency += value;
            
            SharedUi.instance.UpdateCurrency(true);
        }
        
        /// <summary>
        /// The sign is not checked here, so a negative value lowers FinalScore.
        /// </summary>
        protected void IncreaseScore(int score)
        {
            SetScore(score + FinalScore);
        }
        
        protected void SetScore(int score)
        {
            FinalScore = score;
            
            OnHyperScoreChanged(FinalScore);

            // The strict comparison makes a tie count as a new record: with HighScore 10,
            // SetScore(10) stores 10 again and calls OnHyperHighScoreRecord(10).
            if (Progression.HighScore > FinalScore)
                return;
            
            Progression.HighScore = FinalScore;
            
            OnHyperHighScoreRecord(score);
        }

        protected override void OnHyperDestroy()
        {
            GameSpecificData.SaveChanges();
        }
        
        protected virtual void OnHyperScoreChanged(int newScore)
        {
        }
    }
}
