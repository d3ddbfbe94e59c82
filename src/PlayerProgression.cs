/*
 * Reads progress from PlayerPrefs JSON into a static cache and writes it back. With useCache true,
 * GetPlayerProgress hands out the cached object, so every caller shares and changes the same
 * instance; SavePlayerProgress replaces the cache and writes it to disk.
 */
using Assets.Core.HyperEngine.Scripts.Meta;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's progress, kept as JSON in PlayerPrefs; every caller shares the one cached copy.
/// </summary>
public static class PlayerProgression
{
    private const string PlayerProgressKey = "PlayerProgress";

    private static PlayerProgressData _cachedProgress;

    public static PlayerProgressData GetPlayerProgress(bool useCache)
    {
        // With useCache false the stored JSON is read again and the cache points to the new copy,
        // leaving earlier copies out of it.
        if (useCache && _cachedProgress != null)
            return _cachedProgress;

        string json = PlayerPrefs.GetString(PlayerProgressKey, null);
        // With no saved JSON, a new PlayerProgressData with default values is used.
        _cachedProgress = string.IsNullOrEmpty(json) ? new PlayerProgressData() : JsonConvert.DeserializeObject<PlayerProgressData>(json);
        return _cachedProgress;
    }

    public static void SavePlayerProgress(PlayerProgressData data)
    {
        _cachedProgress = data;
        PlayerPrefs.SetString(PlayerProgressKey, JsonConvert.SerializeObject(data));
        PlayerPrefs.Save();
    }

    public static void SaveCachedPlayerProgress()
    {
        if (_cachedProgress != null)
            SavePlayerProgress(_cachedProgress);
    }
}
