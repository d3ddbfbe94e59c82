using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine
{
    public static class SettingsManager
    {
        /// <summary>
        /// Kept under the same PlayerPrefs key as the lobby's sound button, and applied to the
        /// listener volume the same way.
        /// </summary>
        public static class Sounds
        {
            private const string SoundSettingsKey = "SoundSettings";

            public static bool Value
            {
                get => PlayerPrefs.GetInt(SoundSettingsKey, 1) == 1;
                set
                {
                    PlayerPrefs.SetInt(SoundSettingsKey, value ? 1 : 0);
                    AudioListener.volume = value ? 1 : 0;
                }
            }
        }
    }
}
