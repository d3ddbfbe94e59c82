/*
 * Mirrors the sound setting in a toggle and writes the player's changes back to
 * SettingsManager.Sounds.
 */
using Assets.Core.HyperEngine.Scripts.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.HyperEngine.Scripts.UnityObjects.UI
{
    public class SettingsPopup : MonoBehaviour
    {
        [SerializeField] private Toggle _soundToggle;

        private void Awake()
        {
            _soundToggle.onValueChanged.AddListener(OnSoundToggleChanged);
            // The listener is already attached, so if this assignment changes the toggle, the
            // callback writes the same value back.
            _soundToggle.isOn = SettingsManager.Sounds.Value;
        }

        private void OnSoundToggleChanged(bool soundsOn)
        {
            SettingsManager.Sounds.Value = soundsOn;
        }
    }
}
