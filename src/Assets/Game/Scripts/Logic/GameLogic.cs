/*
 * Judges a set of selected fish and raises one event for the result. A fish in the bad group
 * raises CaughtBadFish, mixed groups raise CaughtIncompatibleFish, and two or more fish of one
 * group are merged into the largest and raise CaughtFishMatch.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Game.Scripts.Logic
{
    public static class GameLogic
    {
        public static event Action CaughtBadFish;
        public static event Action CaughtIncompatibleFish;
        public static event Action<Fish[]> CaughtFishMatch;
        public static event Action<Fish> FishCleared;

		public static void FishSelected(Fish[] fish) 
		{
            //Check if it is all is right, No fish is found etc.
            if (fish == null || fish.Length == 0) return;

            // Bad fish are checked first, so a selection holding a bad fish never counts as a
            // mismatch or a match.
            if (fish.Any(f => f.Group == Fish.BadFishGroup))
            {
                CaughtBadFish.SafeInvoke(logIfNoCalls: true);
                return;
            }

            // A single fish that is not bad raises no event.
            if (fish.Length < 2)
            {
                return;
            }

            if( fish.Any(f => f.Group != fish[0].Group) )
            {
                CaughtIncompatibleFish.SafeInvoke(logIfNoCalls: true);
                return;
            }
            
            CombineFish(fish);
            CaughtFishMatch.SafeInvoke(fish, logIfNoCalls: true);
        }

        public static void FishClearing(Fish fish)
        {
            FishCleared.Invoke(fish);
        }

        private static void CombineFish(Fish[] fish)
        {
            // The host is the first fish with the largest Size, so ties go to the earliest in the
            // array. Every other fish is combined into it.
            var host = fish.First(f => f.Size == fish.Max(f2 => f2.Size));
            foreach (var f in fish)
            {
                if (host == f) continue;
                host.CombineFish(f);
            }
        }
    }
}
