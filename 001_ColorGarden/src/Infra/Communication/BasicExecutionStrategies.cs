using System;
using System.Threading;
using System.Threading.Tasks;

namespace Infra.Communication
{
    public interface IBasicExecutionStrategies
    {
        /// <summary>
        /// Runs funcOfTask; each caught TException goes to funcOnException, and the task is run
        /// again up to maximumRetries times. Returns defaultValue when the retries run out.
        /// </summary>
        Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask,
            Func<TException, Task> funcOnException,
            T defaultValue,
            CancellationToken cancellationToken,
            int maximumRetries = 1) where TException : Exception;
    }

    public class BasicExecutionStrategies : IBasicExecutionStrategies
    {
        public async Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask,
            Func<TException, Task> funcOnException, T defaultValue,
            CancellationToken cancellationToken, int maximumRetries = 1) where TException : Exception
        {
            for (var attempt = 0; attempt <= maximumRetries; attempt++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    return await funcOfTask();
                }
                catch (TException e)
                {
                    await funcOnException(e);
                }
            }

            return defaultValue;
        }
    }
}
