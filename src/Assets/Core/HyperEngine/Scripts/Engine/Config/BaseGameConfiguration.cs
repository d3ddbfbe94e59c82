/*
 * Base for config objects; CollectiblePrice is read from the JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Config
{
    public class BaseGameConfiguration : ScriptableObject
    {
        [JsonProperty] public int CollectiblePrice;
    }
}
