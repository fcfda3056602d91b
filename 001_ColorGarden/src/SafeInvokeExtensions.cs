using System;
using UnityEngine;

/// <summary>
/// Raises an event only when it has subscribers. With catchExceptions each subscriber runs on its
/// own and a failing one is logged without stopping the others.
/// </summary>
public static class SafeInvokeExtensions
{
    public static void SafeInvoke(this Action action, bool catchExceptions = false)
    {
        Invoke(action, d => ((Action)d)(), catchExceptions);
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg, bool catchExceptions = false)
    {
        Invoke(action, d => ((Action<T>)d)(arg), catchExceptions);
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2, bool catchExceptions = false)
    {
        Invoke(action, d => ((Action<T1, T2>)d)(arg1, arg2), catchExceptions);
    }

    private static void Invoke(Delegate action, Action<Delegate> call, bool catchExceptions)
    {
        if (action == null)
        {
            return;
        }
        if (!catchExceptions)
        {
            call(action);
            return;
        }
        foreach (var handler in action.GetInvocationList())
        {
            try
            {
                call(handler);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
