/*
 * Wraps Unity's callback-based advertising ID request in a task. The callback completes one
 * TaskCompletionSource with the ID, or fails it with InvalidOperationException when Unity reports
 * an error or tracking is disabled. If Unity rejects the request outright, NotSupportedException
 * is thrown before any waiting.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public class AdvertisingIdProvider : IAdvertisingIdProvider
    {
        private readonly TaskCompletionSource<string> _taskCompletionSource = new TaskCompletionSource<string>();

        public async Task<string> GetAdvertisingId()
        {
            // A false return means the platform does not support the request, so no callback is
            // expected.
            if (!Application.RequestAdvertisingIdentifierAsync((id, enabled, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    _taskCompletionSource.SetException(new InvalidOperationException(error));
                    return;
                }

                // The error check comes first, so an error string takes precedence over the
                // tracking flag.
                if (!enabled)
                {
                    _taskCompletionSource.SetException(new InvalidOperationException(
                        "User has disabled advertising tracking"));
                    return;
                }
            
                _taskCompletionSource.SetResult(id);
            }))
            {
                throw new NotSupportedException("Advertising is not supported on current platform");
            }
            
            return await _taskCompletionSource.Task;
        }
    }
}
