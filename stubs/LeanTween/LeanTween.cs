// Stand-in for the LeanTween library: a scale tween that a hidden runner moves each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutSine
}

/// <summary>
/// This stub's descriptor supports only an ease and a ping-pong loop, with two ease types;
/// LeanTween's LTDescr also has setters such as setDelay and setOnComplete, and many more eases.
/// </summary>
public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float start, time;
    internal LeanTweenType ease;
    internal bool pingPong;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> Tweens = new List<LTDescr>();
    static LeanTween _runner;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        if (_runner == null)
        {
            var runner = new GameObject("~LeanTween");
            DontDestroyOnLoad(runner);
            _runner = runner.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = gameObject, from = gameObject.transform.localScale, to = to, start = Time.time, time = time };
        Tweens.Add(tween);
        return tween;
    }

    public static void cancel(GameObject gameObject) => Tweens.RemoveAll(t => t.target == gameObject);

    void Update()
    {
        foreach (var tween in Tweens.ToArray())
        {
            float progress = (Time.time - tween.start) / tween.time;
            if (tween.pingPong)
                progress = 1 - Math.Abs(progress % 2 - 1);
            else if (progress >= 1)
                Tweens.Remove(tween);
            progress = Math.Min(progress, 1);
            if (tween.ease == LeanTweenType.easeInOutSine)
                progress = (float)(1 - Math.Cos(Math.PI * progress)) / 2;
            if (tween.target == null)
                Tweens.Remove(tween);
            else
                tween.target.transform.localScale = Vector3.Lerp(tween.from, tween.to, progress);
        }
    }
}
