using System;
using Infra.Communication;
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ColorGarden.Communication;
using Core;
using Game.BELBEREL_Engine.Scripts.Common;
using XLog;

namespace Infra.Communication.Strategy
{
    public class ExecutionStrategies : BasicExecutionStrategies, IExecutionStrategies
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(ExecutionStrategies));

        private const int ReconnectIntervalMs = 500;

        private readonly ILoginService _loginService;

        public ExecutionStrategies(ILoginService loginService)
        {
            _loginService = loginService;
        }

        public async Task<T> RetryOnException<T, TException>(Func<Task<T>> funcOfTask,
            Func<TException, Task> funcOnException, T defaultValue,
            CancellationToken cancellationToken = default,
            int maximumRetries = 1) where TException : Exception
        {
            return await base.RetryOnException(funcOfTask, funcOnException, defaultValue, cancellationToken, maximumRetries);
        }

        public Task<T> RetryOnAuthException<T, TException>(Func<Task<T>> funcOfTask, T defaultValue, CancellationToken cancellationToken,
            int maximumRetries = 1) where TException : Exception
        {
            // TException triggers a retry here; on an ApiResponseException with an auth error code
            // it re-authenticates before the next attempt, while other failures retry without a
            // login.
            return RetryOnException<T, TException>(funcOfTask, async (e) =>
            {
                if (e is ApiResponseException apiException && ResponseErrorCode.AuthErrors.Contains(apiException.ErrorCode))
                {
                    await _loginService.Authenticate();
                }
            }, defaultValue, cancellationToken, maximumRetries);
        }

        /// <summary>
        /// Repeats funcOfTask until it completes without a bad or missing response, showing the
        /// popup after each failure and waiting ReconnectIntervalMs before the next attempt; a
        /// cancelled token ends the wait with OperationCanceledException.
        /// </summary>
        public async Task RetryIfNoInternetWithReconnectPopup(Func<Task> funcOfTask,  IView popup, CancellationToken token)
        {
            while (true)
            {
                try
                {
                    await funcOfTask();
                    break;
                }
                catch (BadResponseException)
                {
                }
                catch (NoResponseException)
                {
                }
                popup.SetActive(true);
                await Task.Delay(ReconnectIntervalMs, token);
            }
        }
    }
}
