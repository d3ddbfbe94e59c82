/*
 * Loads collectible sprites from the Collectibles resources folder. A sprite's name is the key the
 * rest of the game stores for that collectible.
 */
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.UnityObjects.Utils
{
    public static class CollectibleUtils
    {
        private const string CollectiblesFolderName = "Collectibles";

        public static Sprite GetDefaultCollectible()
        {
            // Throws if the folder holds no sprites, because element zero is read without a length
            // check.
            return GetAllCollectibles()[0];
        }

        public static Sprite LoadCollectibleSprite(string collectibleName)
        {
            return Resources.Load<Sprite>($"{CollectiblesFolderName}/{collectibleName}");
        }

        public static Sprite[] GetAllCollectibles()
        {
            return Resources.LoadAll<Sprite>($"{CollectiblesFolderName}");
        }
    }
}
