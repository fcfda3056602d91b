/*
 * Conveyor step that reacts to authentication errors. When a request that needs a session fails
 * with RefreshTokenExpired or SessionNotValid, it runs the login service to obtain new tokens and
 * then rethrows the original error. Any other failure that occurs after a response has arrived
 * returns that response instead of throwing. SetLoginExecutor must be called before such a request
 * arrives.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication;

namespace ColorGarden.Communication.RequestConveyor
{
    public class ExpiredSessionTokenRequestConveyorStep : IReloginExecutorRequestConveyorStep
    { 
        private ILoginService _auth;

        public void SetLoginExecutor(ILoginService auth)
        {
            _auth = auth;
        }

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams)
        {
            while (true)
            {
                ApiResponse<T> response = null;
                try
                {
                    response = await func();
                    response.EnsureSuccess();
                    return response;
                }
                catch (ApiResponseException e) when (!reqParams.IsSessionLess &&
                                                     ResponseErrorCode.AuthErrors.Contains(e.ErrorCode))
                {
                    // The true or false result of Authenticate is ignored, and the original
                    // exception propagates either way.
                    await _auth.Authenticate();
                    //to preserve stack trace
                    ExceptionDispatchInfo.Capture(e).Throw();
                }            
                catch (Exception) when (response != null)
                {
                    // The response variable is set only when the call itself returned. This branch
                    // therefore catches a non-auth EnsureSuccess failure and hands back the
                    // unsuccessful response.
                    return response;
                }
            }
        }
    }
}
