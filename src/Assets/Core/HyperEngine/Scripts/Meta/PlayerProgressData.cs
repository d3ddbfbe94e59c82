/*
 * Saved player state: level, tutorial flag, high score, coins, the selected collectible and the
 * names owned. Collectibles starts empty, so a new player owns nothing until
 * EnsureHasDefaultCollectible adds a name, and that call never adds one twice.
 */
using System.Collections.Generic;

namespace Assets.Core.HyperEngine.Scripts.Meta
{
    public class PlayerProgressData
    {
        /// <summary>
        /// The highest level reached; 0 until the first level has been generated.
        /// </summary>
        public int Level;
        public bool DidTurorial;
        public int HighScore;
        public int Currency;
        public string SelectedCollectible;
        public List<string> Collectibles = new List<string>();

        public bool HasCollectible(string collectibleName)
        {
            return Collectibles.Contains(collectibleName);
        }

        public void EnsureHasDefaultCollectible(string collectibleName)
        {
            if (!HasCollectible(collectibleName))
                Collectibles.Add(collectibleName);
        }
    }
}
