/*
 * Coroutine helper that yields one frame at a time until a WWW request finishes, reports an error,
 * or a timeout in seconds runs out; a timeout of zero or less means it waits without limit.
 */
using UnityEngine;
using System.Collections;

namespace AWSSDK.Examples
{
    public static class WWWUtil
    {


        public static IEnumerator WaitForWWW(WWW www, float timeout = 0.0f)
        {
            if (null != www)
            {
                float absoluteTimeout = Time.time + timeout;

                while (!www.isDone && www.error == null && (0.0f >= timeout || Time.time <= absoluteTimeout))
                {
                    yield return null;
                }

            }
        }
    }
}
