using System;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine
{
    /// <summary>
    /// A coin bonus that is ready at once for a new player, then again each interval after a claim.
    /// </summary>
    public static class BonusManager
    {
        public const int BonusCurrency = 1000;
        public const int BonusIntervalMinutes = 10;

        private const string NextBonusTimeKey = "NextBonusTime";

        public static DateTime GetNextBonusTime()
        {
            return new DateTime(long.Parse(PlayerPrefs.GetString(NextBonusTimeKey, "0")));
        }

        public static bool TryClaimBonus()
        {
            if (DateTime.Now < GetNextBonusTime())
                return false;

            var progress = PlayerProgression.GetPlayerProgress(true);
            progress.Currency += BonusCurrency;
            PlayerPrefs.SetString(NextBonusTimeKey, DateTime.Now.AddMinutes(BonusIntervalMinutes).Ticks.ToString());
            PlayerProgression.SavePlayerProgress(progress);
            return true;
        }
    }
}
