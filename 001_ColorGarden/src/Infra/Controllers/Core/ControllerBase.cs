using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Infra.Controllers.Core
{
    /// <summary>
    /// A unit of flow with a start and a stop. Children added through CreateAndAddController are
    /// stopped with their parent; events go down to children and bubble up to parents.
    /// </summary>
    public abstract class ControllerBase
    {
        private readonly List<ControllerBase> _children = new List<ControllerBase>();
        private readonly CancellationTokenSource _stopSource = new CancellationTokenSource();
        private readonly TaskCompletionSource<bool> _stopped = new TaskCompletionSource<bool>();
        private ControllerBase _parent;
        private bool _isStarted;
        private bool _isCompleted;
        private object _result;

        protected ControllerBase(ControllerFactory controllerFactory)
        {
            ControllerFactory = controllerFactory;
        }

        internal ControllerFactory ControllerFactory { get; }

        /// <summary>
        /// Cancelled when the controller stops, before its children are stopped.
        /// </summary>
        public CancellationToken StopToken => _stopSource.Token;

        public void Start(object arg = null)
        {
            _isStarted = true;
            SetArg(arg);
            AddEventHandlers();
            OnStart();
        }

        /// <summary>
        /// Stops the children (last added first), then this controller; does nothing when it is
        /// not running.
        /// </summary>
        public void Stop()
        {
            if (!_isStarted || _stopSource.IsCancellationRequested)
            {
                return;
            }
            _stopSource.Cancel();
            for (int i = _children.Count - 1; i >= 0; i--)
            {
                _children[i].Stop();
            }
            RemoveEventHandlers();
            OnStop();
            _parent?._children.Remove(this);
            _stopped.TrySetResult(_isCompleted);
        }

        protected virtual void SetArg(object arg)
        { }

        protected virtual void OnStart()
        { }

        protected virtual void OnStop()
        { }

        protected virtual void AddEventHandlers()
        { }

        protected virtual void RemoveEventHandlers()
        { }

        /// <summary>
        /// Returns true when the event is consumed and must go no further.
        /// </summary>
        protected virtual bool HandleEvent(object e)
        {
            return false;
        }

        /// <summary>
        /// Sends the event down to every child and their children, until one consumes it.
        /// </summary>
        protected bool DispatchEvent(object e)
        {
            foreach (var child in _children.ToArray())
            {
                if (child.HandleEvent(e) || child.DispatchEvent(e))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the event up to the parent and its parents, until one consumes it.
        /// </summary>
        protected bool DispatchBubblingEvent(object e)
        {
            for (var parent = _parent; parent != null; parent = parent._parent)
            {
                if (parent.HandleEvent(e))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the result and stops the controller; the awaiting parent gets a completed result.
        /// </summary>
        private protected void CompleteWith(object result)
        {
            if (!_stopSource.IsCancellationRequested)
            {
                _isCompleted = true;
                _result = result;
            }
            Stop();
        }

        internal void AddChild(ControllerBase child)
        {
            child._parent = this;
            _children.Add(child);
        }

        internal async Task<OperationResult<TResult>> WaitResult<TResult>()
        {
            return await _stopped.Task
                ? new OperationResult<TResult>((TResult)_result)
                : new OperationResult<TResult>();
        }
    }
}
