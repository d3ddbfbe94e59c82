using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Counts whole seconds down on a runner object that survives scene changes, calling onTick with
    /// the seconds left (at once too when tickOnStart), then onComplete.
    /// </summary>
    public class Timer : IDisposable
    {
        private readonly GameObject _runner;

        public Timer(int seconds, Action<int> onTick, bool tickOnStart, Action onComplete)
        {
            _runner = new GameObject("Timer");
            Object.DontDestroyOnLoad(_runner);
            _runner.AddComponent<TimerRunner>().StartCoroutine(Run(seconds, onTick, tickOnStart, onComplete));
        }

        private static IEnumerator Run(int seconds, Action<int> onTick, bool tickOnStart, Action onComplete)
        {
            if (tickOnStart)
                onTick(seconds);

            while (seconds > 0)
            {
                yield return new WaitForSeconds(1);
                seconds--;
                if (seconds > 0)
                    onTick(seconds);
            }

            onComplete();
        }

        public void Dispose()
        {
            Object.Destroy(_runner);
        }

        private class TimerRunner : MonoBehaviour
        {
        }
    }
}
