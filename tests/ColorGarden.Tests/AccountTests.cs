/*
 * Runs the game through GameBoot against the game server started in this process and checks device
 * registration per platform, session reuse on relaunch, progress restored after a reinstall,
 * recovery from rejected session and refresh tokens, and behaviour with server communication
 * turned off. The server starts once, through a static field, and each test first checks that it
 * has not faulted. Tests boot the game, then resolve its services from the scene's container
 * through Get. Game tasks only finish while frames run, so results are read through Run and Error,
 * which pump the frame loop first. The last three tests call the communicators' response parsing
 * and the execution strategies directly, with counting fakes for login and the popup.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ColorGarden.Api;
using ColorGarden.Authentication.Api;
using ColorGarden.Communication;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using ColorGarden.Dto.PlayerData;
using ColorGarden.Player;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.Communication;
using Infra.Communication.Strategy;
using Infra.Core;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Zenject;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Device account and player progress against the game server stand-in, started in this process.
    /// </summary>
    public class AccountTests : IDisposable
    {
        private const int Port = 5301;
        /// <summary>
        /// The initializer runs once per process, before the first test of this class. Main runs
        /// synchronously up to its first await on GetContextAsync, so the listener is already
        /// started when this Task is stored. A bad port or a failed Start ends up as a faulted task
        /// rather than an exception here.
        /// </summary>
        private static readonly Task Server = GameServer.Program.Main(new[] { Port.ToString() });

        public AccountTests()
        {
            // Makes every test fail at once, with a clear cause, when the server could not start,
            // for example because the port is taken.
            Assert.False(Server.IsFaulted);
        }

        public void Dispose()
        {
            // Puts Application.platform back to Android after each test, whatever platform that
            // test started the game with.
            Application.platform = RuntimePlatform.Android;
        }

        [Theory]
        [InlineData(RuntimePlatform.Android)]
        [InlineData(RuntimePlatform.IPhonePlayer)]
        public void StartRegistersAndLogsInThenRelaunchRestoresTheSession(RuntimePlatform platform)
        {
            string save = GameBoot.NewSave();
            // Starting twice with the same save acts as a relaunch of the same install.
            GameBoot.Start(save, port: Port, platform: platform);
            UserSession session = Get<GameSession>().UserSession;

            Assert.NotNull(session?.SessionToken);
            Assert.Equal(session.RefreshToken, Get<ILocalStorage>().GetData<UserSession>().RefreshToken);
            // The device was registered the platform's way: the server knows it there now.
            Assert.False(Run(Get<IAuthenticationApi>().StandaloneRegister()).FirstRegistration);

            GameBoot.Start(save, port: Port, platform: platform);
            // The server's NewSession makes new random tokens on every login or refresh. An equal
            // token therefore shows that the relaunch reused the stored session without calling
            // the server.
            Assert.Equal(session.SessionToken, Get<GameSession>().UserSession.SessionToken);
        }

        [Fact]
        public void ProgressSavedToTheServerComesBackOnANewInstall()
        {
            GameBoot.Start(GameBoot.NewSave(), port: Port);
            string device = SystemInfo.deviceUniqueIdentifier;
            GameManager.instance.RewardCoinsAmount(1234);
            double coins = GameManager.instance.GetPaidCoinsAmount();
            // The empty loop is intended: each StoredCoins call runs frames through Run, which
            // gives the game time to upload the save. StoredCoins gives -1 while the server holds
            // no data. The loop stops after 20 checks, and the assertion below then reports any
            // mismatch.
            for (int i = 0; i < 20 && StoredCoins() != coins; i++)
            {
            }
            Assert.Equal(coins, StoredCoins());

            string reinstall = GameBoot.NewSave();
            // A new save with the old device identifier acts as a reinstall. The server's Register
            // keeps the user id of a device it has seen, so the new install gets back the same
            // user and its stored data.
            SystemInfo.deviceUniqueIdentifier = device;
            GameBoot.Start(reinstall, port: Port);

            Assert.Equal(coins, GameManager.instance.GetPaidCoinsAmount());
            Assert.NotNull(GameBoot.Find("_worldTitle"));
        }

        [Fact]
        public void InvalidSessionOrExpiredRefreshLogsInAgain()
        {
            GameBoot.Start(GameBoot.NewSave(), port: Port);
            GameSession gameSession = Get<GameSession>();
            // The server holds no session "invalid", so the next user-data call is answered 401
            // with SessionNotValid, while the refresh token is still a real one.
            gameSession.UpdateUserSession(new UserSession { SessionToken = "invalid", RefreshToken = gameSession.UserSession.RefreshToken });

            // The conveyor logs in again and passes the error on; the service tries once more.
            Assert.Equal(ResponseErrorCode.SessionNotValid, Error(Get<IPlayerDataApi>().GetData()).ErrorCode);
            Assert.NotEqual("invalid", gameSession.UserSession.SessionToken);
            // Neither token is known to the server now. Its refresh route answers
            // RefreshTokenExpired for any token it does not hold, not only for expired ones, yet
            // the service still gets the data.
            gameSession.UpdateUserSession(new UserSession { SessionToken = "invalid", RefreshToken = "expired" });
            Assert.NotNull(Run(Get<IUserDataService>().GetUserData(CancellationToken.None)));

            // "expired" was never issued by the server, so refresh fails with code -1102.
            Assert.Equal(ResponseErrorCode.RefreshTokenExpired, Error(Get<IAuthenticationApi>().Refresh("expired")).ErrorCode);
            gameSession.UpdateUserSession(new UserSession { SessionToken = "invalid", RefreshToken = "expired" });
            Assert.True(Run(Get<ILoginService>().Authenticate()));
            // The session got by logging in again is also written to local storage.
            Assert.Equal(gameSession.UserSession.SessionToken, Get<ILocalStorage>().GetData<UserSession>().SessionToken);
        }

        [Fact]
        public void CommunicationOffRefusesEveryRequest()
        {
            GameBoot.Start(GameBoot.NewSave(), port: Port);
            Get<CommunicationSettings>().EnableServerCommunication = false;

            // Error code 0 shows that the request was refused before any server code came back.
            // The service then gives null and login gives false.
            Assert.Equal(0, Error(Get<IPlayerDataApi>().GetData()).ErrorCode);
            Assert.Null(Run(Get<IUserDataService>().GetUserData(CancellationToken.None)));
            Assert.False(Run(Get<ILoginService>().Authenticate()));
        }

        [Fact]
        public void CommunicatorsReadTheirErrorCodes()
        {
            // Builds the deserializer callback that ProcessResponse takes: given the target type,
            // it parses the fixed JSON text into it.
            Func<Type, object> Body(string json) => type => JsonConvert.DeserializeObject(json, type);

            // Each communicator reads the error under the key its server routes use: Login reads
            // "code", UserData reads "resultCode", and an error response reads "errorCode".
            Assert.Equal(-1102, ServerCommunicator.Login.ProcessResponse<LoginResponse>(Body("{\"code\":-1102}")).ErrorCode);
            Assert.Equal("s", ServerCommunicator.Login.ProcessResponse<LoginResponse>(Body("{\"sessionToken\":\"s\"}")).Data.sessionToken);
            Assert.Equal(-1104, ServerCommunicator.UserData.ProcessResponse<PlayerDataResponse>(Body("{\"resultCode\":-1104}")).ErrorCode);
            Assert.True(ServerCommunicator.UserData.ProcessResponse<SetPlayerDataResponse>(Body("{\"isSuccess\":true}")).Data.isSuccess);
            Assert.Equal(-1, ServerCommunicator.UserData.ProcessErrorResponse<PlayerDataResponse>(Body("{\"errorCode\":-1}")).ErrorCode);
            // An error body that carries no code at all is rejected, and so is a body that is not
            // JSON.
            Assert.Throws<InvalidResponseException>(() => ServerCommunicator.UserData.ProcessErrorResponse<PlayerDataResponse>(Body("{}")));
            Assert.Throws<InvalidResponseException>(() => ServerCommunicator.Registration.ProcessResponse<RegistrationResponse>(Body("<html>")));
        }

        [Fact]
        public async Task RetryOnAuthExceptionLogsInOnAuthErrorsOnlyAndEndsWithTheDefault()
        {
            var login = new CountingLogin();
            IExecutionStrategies strategies = new ExecutionStrategies(login);
            int attempts = 0;
            // Throws the given code on the first attempt only and succeeds after that. attempts is
            // shared between the calls, so it is reset before each reuse.
            Func<Task<string>> FailingOnce(long code) => () => ++attempts == 1 ? throw new ApiResponseException(code) : Task.FromResult("ok");

            Assert.Equal("ok", await strategies.RetryOnAuthException<string, ApiResponseException>(FailingOnce(ResponseErrorCode.SessionNotValid), "none"));
            // SessionNotValid counts as an auth error: one login, then the retry succeeds.
            Assert.Equal(1, login.Calls);
            attempts = 0;
            Assert.Equal("ok", await strategies.RetryOnAuthException<string, ApiResponseException>(FailingOnce(-5), "none"));
            // Code -5 is retried without logging in, so the login count stays at 1.
            Assert.Equal(1, login.Calls);
            Assert.Equal("none", await strategies.RetryOnAuthException<string, ApiResponseException>(
                () => throw new ApiResponseException(ResponseErrorCode.RefreshTokenExpired), "none", default, 2));
            // An auth error that never goes away, with the retry argument 2, costs three more
            // logins (4 - 1) and ends with the default "none".
            Assert.Equal(4, login.Calls);
            // A missing response is passed on to the caller, not retried.
            await Assert.ThrowsAsync<NoResponseException>(() => strategies.RetryOnAuthException<string, ApiResponseException>(
                () => throw new NoResponseException("down", null), "none"));
            // An already-cancelled token stops the call even though the action itself would
            // succeed.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => strategies.RetryOnAuthException<string, ApiResponseException>(
                () => Task.FromResult("ok"), "none", new CancellationToken(true)));
        }

        [Fact]
        public async Task ReconnectRetryWithNoNetworkWaitsAndEndsWhenCancelled()
        {
            // Cancels after 200 ms, which is the only way the retry can end while the network
            // stays down.
            var cancel = new CancellationTokenSource(200);
            var popup = new CountingPopup();
            Func<Task> offline = async () =>
            {
                // Yield makes the action fail asynchronously, as a real request would.
                await Task.Yield();
                throw new NoResponseException("down", null);
            };

            Task retry = new ExecutionStrategies(new CountingLogin()).RetryIfNoInternetWithReconnectPopup(offline, popup, cancel.Token);
            // Racing against a 5 s delay turns a retry loop that never ends into a failed
            // assertion instead of a hung test.
            Assert.Same(retry, await Task.WhenAny(retry, Task.Delay(5000)));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => retry);
            // CountingPopup counts every SetActive call, showing and hiding alike, so 1 means the
            // popup was switched once.
            Assert.Equal(1, popup.Shown);
        }

        private class CountingPopup : IView
        {
            public int Shown;

            public void SetActive(bool isActive)
            {
                Shown++;
            }
        }

        private class CountingLogin : ILoginService
        {
            public int Calls;

            public Task<bool> Authenticate()
            {
                Calls++;
                return Task.FromResult(true);
            }
        }

        private static T Get<T>()
        {
            // Resolves from the container of the SceneContext in the scene that is loaded now,
            // which is the one the latest GameBoot.Start built.
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static double StoredCoins()
        {
            // Reads the coins the server holds for this user through the game's own service, or -1
            // when the server has no user data.
            return Run(Get<IUserDataService>().GetUserData(CancellationToken.None)).userData?.GameWealth.PaidCoins.Amount ?? -1;
        }

        /// <summary>
        /// Runs frames until the game's task ends, as its continuations run on the frame loop.
        /// </summary>
        private static T Run<T>(Task<T> task)
        {
            GameBoot.Until(() => task.IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        private static ApiResponseException Error<T>(Task<T> task)
        {
            // Runs the task to its end, expects it to fail with ApiResponseException and returns
            // that exception, so the caller can check its ErrorCode.
            return Assert.Throws<ApiResponseException>(() => Run(task));
        }
    }
}
