// Stand-in for the Unity engine's coroutines and yield instructions (UnityEngine); see README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of nested iterators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _resumeTime;
        private int _resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _stack.Push(routine);
        }

        internal bool Done { get; private set; }

        internal bool WaitsForEndOfFrame
        {
            get { return _wait is WaitForEndOfFrame; }
        }

        internal bool Runs(IEnumerator routine)
        {
            return _routine == routine;
        }

        internal void Stop()
        {
            Done = true;
            _owner._coroutines.Remove(this);
        }

        /// <summary>
        /// True when what the coroutine waits for has come.
        /// </summary>
        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= _resumeTime;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= _resumeTime;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                case WaitForEndOfFrame _:
                    return true;
                default:
                    return Time.frameCount >= _resumeFrame;
            }
        }

        /// <summary>
        /// Runs the coroutine to its next wait, descending into nested iterators.
        /// </summary>
        internal void Advance()
        {
            while (_stack.Count > 0 && !Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _wait = current;
                _resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds seconds)
                {
                    _resumeTime = Time.time + seconds._seconds;
                }
                else if (current is WaitForSecondsRealtime realtime)
                {
                    _resumeTime = Time.realtimeSinceStartup + realtime.waitTime;
                }
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Unity's WaitForSecondsRealtime derives from CustomYieldInstruction and has keepWaiting; here
    /// it is a plain YieldInstruction that Coroutine.Ready checks against
    /// Time.realtimeSinceStartup.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    /// <summary>
    /// A background operation (scene load) that coroutines can wait for.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
