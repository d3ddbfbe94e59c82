/*
 * Extension methods that call an Action of zero, one or two arguments when it has any subscribers.
 * Otherwise, when logIfNoCalls is set, they write a Debug.Log naming the delegate type, such as
 * Action`1 for a one-argument event.
 */
using System;
using UnityEngine;

/// <summary>
/// Invokes an event only when someone listens; logIfNoCalls logs the events that nobody heard.
/// </summary>
public static class SafeInvokeExtensions
{
    public static void SafeInvoke(this Action action, bool logIfNoCalls = false)
    {
        if (action != null)
            action();
        else
            LogNoCalls(logIfNoCalls, typeof(Action));
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg, bool logIfNoCalls = false)
    {
        if (action != null)
            action(arg);
        else
            LogNoCalls(logIfNoCalls, typeof(Action<T>));
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2, bool logIfNoCalls = false)
    {
        if (action != null)
            action(arg1, arg2);
        else
            LogNoCalls(logIfNoCalls, typeof(Action<T1, T2>));
    }

    private static void LogNoCalls(bool logIfNoCalls, Type eventType)
    {
        // Off by default, so an event with no listeners passes silently.
        if (logIfNoCalls)
            Debug.Log($"SafeInvoke: nobody listens to this {eventType.Name} event");
    }
}
