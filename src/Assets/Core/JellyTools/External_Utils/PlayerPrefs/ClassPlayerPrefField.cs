using Newtonsoft.Json;

namespace Assets.Core.JellyTools.External_Utils.PlayerPrefs
{
    /// <summary>
    /// A class value kept as JSON under one PlayerPrefs key, read when created.
    /// </summary>
    public class ClassPlayerPrefField<T> where T : class
    {
        private readonly string _key;
        private readonly T _value;

        public ClassPlayerPrefField(string key, T defaultValue)
        {
            _key = key;
            string json = UnityEngine.PlayerPrefs.GetString(key, null);
            _value = string.IsNullOrEmpty(json) ? defaultValue : JsonConvert.DeserializeObject<T>(json);
        }

        public void SaveChanges()
        {
            UnityEngine.PlayerPrefs.SetString(_key, JsonConvert.SerializeObject(_value));
        }
    }
}
