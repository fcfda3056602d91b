/*
 * Adds retry helpers to the basic strategies. Each operation is passed as a factory rather than a
 * running task, so an implementation can invoke it again. The generic versions also take a default
 * value of the result type, and maximumRetries defaults to one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Infra.Communication.Strategy
{
    public interface IExecutionStrategies : IBasicExecutionStrategies
    {
        Task RetryIfNoInternetWithReconnectPopup(Func<Task> funcOfTask, IView popup, CancellationToken token);

        Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask,
            Func<TException, Task> funcOnException,
            T defaultValue,
            CancellationToken cancellationToken,
            int maximumRetries = 1) where TException : Exception;
        
        /// <summary>
        /// Unlike RetryOnException, this takes no exception callback, and its token is optional.
        /// </summary>
        Task<T> RetryOnAuthException<T, TException>(Func<Task<T>> funcOfTask, 
            T defaultValue,
            CancellationToken cancellationToken = default,
            int maximumRetries = 1) where TException : Exception;
    }
}
