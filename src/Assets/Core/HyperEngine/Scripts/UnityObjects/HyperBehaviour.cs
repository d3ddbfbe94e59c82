/*
 * Base for scene behaviours that need the player's progress and the loaded game configuration.
 * Awake fills Progression and Config before calling OnHyperAwake, so subclasses may use both
 * there. OnDestroy saves the cached player progress first and then calls OnHyperDestroy.
 */
using Assets.Core.HyperEngine.Scripts.Engine.Config;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Core.HyperEngine.Scripts.UnityObjects.Utils;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.UnityObjects
{
    public abstract class HyperBehaviour<TGameConfig> : MonoBehaviour where TGameConfig : BaseGameConfiguration
    {
        protected TGameConfig Config { get; private set; }
        protected PlayerProgressData Progression { get; private set; }

        private void Awake()
        {
            Progression = PlayerProgression.GetPlayerProgress(true);
            Config = ConfigManager.GetLoadedConfig<TGameConfig>();
            OnHyperAwake();
        }

        /// <summary>
        /// Returns null when nothing is selected. Otherwise the sprite is looked up by name under
        /// the collectibles resource folder, which also yields null if no sprite of that name
        /// exists.
        /// </summary>
        public Sprite GetSelectedAvatar()
        {
            string selectedCollectible = Progression.SelectedCollectible;
            
            if (StringUtil.IsNullOrEmpty(selectedCollectible))
                return null;
            
            return CollectibleUtils.LoadCollectibleSprite(selectedCollectible);
        }

        protected void ReturnToLobby()
        {
            SharedUi.instance.LoadSubScene(0);
        }

        protected abstract void OnHyperDestroy();

        protected abstract void OnHyperAwake();

        private void OnDestroy()
        {
            PlayerProgression.SaveCachedPlayerProgress();
            
            OnHyperDestroy();
        }
    }
}
