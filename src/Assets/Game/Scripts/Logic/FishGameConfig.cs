/*
 * Tunable fish game settings, created as an editor asset and serialized to JSON. Fish.Bind reads
 * the two speed multipliers from the loaded instance.
 */
using Assets.Core.HyperEngine.Scripts.Engine.Config;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Game.Scripts.Logic {
	[CreateAssetMenu(fileName = "New fish game configuration", menuName = "Hyper Engine/Fish game configuration file", order = 90)]
	public class FishGameConfig : BaseGameConfiguration {
		[JsonProperty] public float BadFishSpeedMultiplier = 2;
		[JsonProperty] public float GoodFishSpeedMultiplier = 1;
		/// <summary>
		/// Range limits the inspector value to 1 through 10.
		/// </summary>
		[JsonProperty, Range(1, 10)] public int StartingLives = 5;
		[JsonProperty] public int CombosToSpawnCurrency = 5;
	}
}
