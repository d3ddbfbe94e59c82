/*
 * Falling currency pickup. It starts above a random point on the top screen edge, drops at a
 * random speed, and destroys itself once it is below the spawner's world bounds or when collected.
 */
using Assets.Core.HyperEngine.Scripts.UnityObjects;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Logic;
using UnityEngine;

namespace Assets.Game.Scripts.Entities {
	public class CurrencyObject : HyperGame<FishGameData, FishGameConfig> {
		[SerializeField] private float _minSpeed = 2;
		[SerializeField] private float _maxSpeed = 5;

		private float _speed;

		public void Init() {
			// A viewport y of 1 is the top edge, and 10 extra world units up place the object
			// above it.
			var position = Camera.main.ViewportToWorldPoint(new Vector3(Random.value, 1)) + Vector3.up * 10;
			position.z = 0;
			transform.position = position;
			_speed = Random.Range(_minSpeed, _maxSpeed);
		}

		private void Update() {
			transform.position += Vector3.down * (_speed * Time.deltaTime);

			// Destroyed only once it is 3 units below the bottom of the world bounds.
			if (transform.position.y + 3 <= MonoSingleton<FishSpawner>.instance.WorldBounds.yMin) {
				Destroy(gameObject);
			}
		}

		public void Collected() {
			// Each pickup adds 1000 to the currency before the object is destroyed.
			AddToCurrency(1000);
			Destroy(gameObject);
		}

		protected override void OnHyperHighScoreRecord(int newHighScore)
		{
		}
	}
}
