/*
 * Counts the fish caught in matches and, once the count reaches the configured combo threshold,
 * starts a coroutine that creates currency objects one at a time as children of this object. The
 * number created is the spawner's current level times a per-level amount.
 */
using System.Collections;
using Assets.Core.HyperEngine.Scripts.UnityObjects;
using Assets.Game.Scripts.Entities;
using Assets.Game.Scripts.Logic;
using UnityEngine;

namespace Assets.Game.Scripts.Logic
{
    public class CurrencySpawner : HyperBehaviour<FishGameConfig>
    {
        /// <summary>
        /// Fish matched since the last currency spawn. The threshold is subtracted rather than
        /// reset, so any surplus carries over.
        /// </summary>
        private int _counter;
        [SerializeField] private CurrencyObject _currencyPrefab;
        /// <summary>
        /// Seconds to wait between two spawned currency objects.
        /// </summary>
        [SerializeField] private float _delayBetweenSpawns = 100f;
        [SerializeField] private int _currencyPerLevel;


        private void OnCaughtFishMatch(Fish[] fishes)
        {
            _counter += fishes.Length;
            if (_counter >= Config.CombosToSpawnCurrency)
            {
                // Example: threshold 5, counter 3, a match of 4 fish makes 7, which spawns and
                // leaves 2. Each call spawns at most once, even when the counter reaches twice the
                // threshold.
                _counter -= Config.CombosToSpawnCurrency;
                SpawnCurrency();
            }
        }

        private void SpawnCurrency()
        {
            // Example: level 3 with _currencyPerLevel 2 creates 6 objects. A count of 0 creates
            // none.
            StartCoroutine(SpawnCurrencyInternal(FishSpawner.instance.CurrentLevel * _currencyPerLevel));
        }

        private IEnumerator SpawnCurrencyInternal(int count)
        {
            var spawnCount = 0;
            while (spawnCount < count)
            {
                var currency = Instantiate(_currencyPrefab, transform);
                currency.Init();
                yield return new WaitForSeconds(_delayBetweenSpawns);
                spawnCount++;
            }
        }

        #region MonoBehaviour Methods

        private void Start()
        {
            GameLogic.CaughtFishMatch += OnCaughtFishMatch;
        }

        protected override void OnHyperDestroy()
        {
            GameLogic.CaughtFishMatch -= OnCaughtFishMatch;
        }

        #endregion

        protected override void OnHyperAwake()
        {
        }
    }
}
