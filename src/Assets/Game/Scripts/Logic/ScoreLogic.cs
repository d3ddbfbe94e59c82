/*
 * Scores a match of n fish as floor(n(n+1)/4)*10, so 4 fish give 50, and a cleared fish as 100 per
 * size unit.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Logic
{
    public static class ScoreLogic
    {
        public static int GetScoreFromMatch(int fishCount)
        {
            return Mathf.FloorToInt(fishCount * (fishCount + 1) / 4f) * 10;
        }

        public static int GetScoreFromClearedFish(int fishSize)
        {
            return 100 * fishSize;
        }
    }
}
