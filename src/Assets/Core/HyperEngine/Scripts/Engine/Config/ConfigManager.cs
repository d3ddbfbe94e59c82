/*
 * Gives each configuration type one shared instance, made on first request by creating the
 * ScriptableObject and populating it from the GameConfig text asset; later requests return the
 * cached object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Config
{
    /// <summary>
    /// One configuration instance per type, filled from the GameConfig JSON under Resources.
    /// </summary>
    public static class ConfigManager
    {
        private const string ConfigAssetName = "GameConfig";

        private static readonly Dictionary<Type, BaseGameConfiguration> LoadedConfigs = new Dictionary<Type, BaseGameConfiguration>();

        public static T GetLoadedConfig<T>() where T : BaseGameConfiguration
        {
            if (!LoadedConfigs.TryGetValue(typeof(T), out BaseGameConfiguration config))
            {
                config = ScriptableObject.CreateInstance<T>();
                // Every type reads the same JSON, and each takes the properties it declares.
                JsonConvert.PopulateObject(Resources.Load<TextAsset>(ConfigAssetName).text, config);
                LoadedConfigs[typeof(T)] = config;
            }

            return (T)config;
        }
    }
}
