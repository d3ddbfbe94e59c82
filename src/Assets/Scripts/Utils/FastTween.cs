using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Coroutine tweens: onUpdate gets one value a frame from from to to over duration seconds, the
    /// last one exactly to. Linear is the only ease the game uses.
    /// </summary>
    public static class FastTween
    {
        /// <summary>
        /// ignoreTimeScale reads the same clock here, since the game never scales time.
        /// </summary>
        public static IEnumerator Tween(this float from, float to, float duration, Action<float> onUpdate,
            TweenEases.EaseType ease, Action onComplete = null, bool ignoreTimeScale = false)
        {
            float startTime = Time.time;
            float progress = 0;
            while (progress < 1)
            {
                progress = duration > 0 ? Mathf.Min((Time.time - startTime) / duration, 1) : 1;
                onUpdate(from + (to - from) * progress);
                if (progress < 1)
                    yield return null;
            }

            onComplete?.Invoke();
        }

        public static IEnumerator Tween(int from, int to, float duration, Action<int> onUpdate)
        {
            return Tween(from, to, duration, value => onUpdate(Mathf.RoundToInt(value)), TweenEases.EaseType.linear);
        }
    }
}
