/*
 * Keeps a sound on/off flag in PlayerPrefs under SoundSettings, defaulting to on, and applies it
 * as the global listener volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyButtons : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _soundBtnStates;
    [SerializeField]
    private Image _buttonImage;

    private int _sound = 1;
    void Start()
    {
        _sound = PlayerPrefs.GetInt("SoundSettings", 1);
        ApplySoundChange();
    }

    public void ToggleSound()
    {
        if (_sound == 0)
            _sound = 1;
        else
            _sound = 0;

        ApplySoundChange();
    }

    void ApplySoundChange()
    {
        AudioListener.volume = _sound;
        PlayerPrefs.SetInt("SoundSettings", _sound);
        // The flag, 0 or 1, indexes the sprite array, so the array needs at least two entries.
        _buttonImage.sprite = _soundBtnStates[_sound];
    }
}
