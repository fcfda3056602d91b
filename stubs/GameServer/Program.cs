// Stand-in for the game's server (registration, login, user data) and its analytics collector; see README.
// Usage: GameServer <port> [sessionTtlSeconds] [refreshTtlSeconds]. Listens on http://127.0.0.1:<port>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public static class Program
    {
        private const long LoginTokenNotValid = -1101;
        private const long RefreshTokenExpired = -1102;
        private const long SessionNotValid = -1104;
        private const long BadRequest = -1;

        private class Token
        {
            public int UserId;
            public DateTime Expires;
        }

        private static readonly Dictionary<string, int> UsersByDevice = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> LoginTokens = new Dictionary<string, int>();
        private static readonly Dictionary<string, Token> SessionTokens = new Dictionary<string, Token>();
        private static readonly Dictionary<string, Token> RefreshTokens = new Dictionary<string, Token>();
        private static readonly Dictionary<int, JsonNode> UserData = new Dictionary<int, JsonNode>();
        private static readonly JsonArray Events = new JsonArray();
        private static TimeSpan _sessionTtl = TimeSpan.FromHours(1);
        private static TimeSpan _refreshTtl = TimeSpan.FromDays(30);

        public static async Task Main(string[] args)
        {
            var port = int.Parse(args[0]);
            if (args.Length > 1)
            {
                _sessionTtl = TimeSpan.FromSeconds(double.Parse(args[1]));
            }
            if (args.Length > 2)
            {
                _refreshTtl = TimeSpan.FromSeconds(double.Parse(args[2]));
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Game server listening on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = await listener.GetContextAsync();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    Answer(context, 400, new JsonObject { ["errorCode"] = BadRequest });
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Console.WriteLine($"{request.HttpMethod} {path}");

            switch (path)
            {
                case "/auth/register/android":
                    Register(context, "android:" + JsonNode.Parse(body)["androidId"]);
                    break;
                case "/auth/register/apple":
                    Register(context, "apple:" + JsonNode.Parse(body)["idForVendor"]);
                    break;
                case "/auth/login":
                    var loginToken = (string) JsonNode.Parse(body)["loginToken"] ?? "";
                    if (LoginTokens.TryGetValue(loginToken, out var userId))
                    {
                        Answer(context, 200, NewSession(userId));
                    }
                    else
                    {
                        Answer(context, 401, new JsonObject { ["code"] = LoginTokenNotValid });
                    }
                    break;
                case "/auth/refresh":
                    var refreshToken = (string) JsonNode.Parse(body)["refreshToken"] ?? "";
                    if (RefreshTokens.Remove(refreshToken, out var refresh) && refresh.Expires > DateTime.UtcNow)
                    {
                        Answer(context, 200, NewSession(refresh.UserId));
                    }
                    else
                    {
                        Answer(context, 401, new JsonObject { ["code"] = RefreshTokenExpired });
                    }
                    break;
                case "/user/get-user-data":
                    if (TryGetSessionUser(request, out userId))
                    {
                        UserData.TryGetValue(userId, out var data);
                        Answer(context, 200, new JsonObject { ["userData"] = data?.DeepClone(), ["userId"] = userId });
                    }
                    else
                    {
                        Answer(context, 401, new JsonObject { ["resultCode"] = SessionNotValid });
                    }
                    break;
                case "/user/set-user-data":
                    if (TryGetSessionUser(request, out userId))
                    {
                        UserData[userId] = JsonNode.Parse(body)["userData"]?.DeepClone();
                        Answer(context, 200, new JsonObject { ["isSuccess"] = true });
                    }
                    else
                    {
                        Answer(context, 401, new JsonObject { ["resultCode"] = SessionNotValid });
                    }
                    break;
                case "/events" when request.HttpMethod == "POST":
                    Events.Add(DecodeEvent(body));
                    Answer(context, 200, new JsonObject { ["received"] = Events.Count });
                    break;
                case "/events":
                    Answer(context, 200, Events);
                    break;
                case "/ip":
                    var text = Encoding.UTF8.GetBytes(request.RemoteEndPoint.Address.ToString());
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(text, 0, text.Length);
                    context.Response.Close();
                    break;
                default:
                    Answer(context, 404, new JsonObject { ["errorCode"] = BadRequest });
                    break;
            }
        }

        /// <summary>
        /// A device seen before keeps its user; every registration gets a new login token.
        /// </summary>
        private static void Register(HttpListenerContext context, string device)
        {
            var firstRegistration = !UsersByDevice.TryGetValue(device, out var userId);
            if (firstRegistration)
            {
                userId = UsersByDevice.Count + 1;
                UsersByDevice[device] = userId;
            }

            var loginToken = Guid.NewGuid().ToString("N");
            LoginTokens[loginToken] = userId;
            Answer(context, 200, new JsonObject { ["loginToken"] = loginToken, ["firstRegistration"] = firstRegistration });
        }

        private static JsonObject NewSession(int userId)
        {
            var sessionToken = Guid.NewGuid().ToString("N");
            var refreshToken = Guid.NewGuid().ToString("N");
            SessionTokens[sessionToken] = new Token { UserId = userId, Expires = DateTime.UtcNow + _sessionTtl };
            RefreshTokens[refreshToken] = new Token { UserId = userId, Expires = DateTime.UtcNow + _refreshTtl };
            return new JsonObject { ["sessionToken"] = sessionToken, ["refreshToken"] = refreshToken };
        }

        private static bool TryGetSessionUser(HttpListenerRequest request, out int userId)
        {
            userId = 0;
            var sessionToken = request.Headers["sessionToken"];
            if (sessionToken == null || !SessionTokens.TryGetValue(sessionToken, out var session)
                || session.Expires <= DateTime.UtcNow)
            {
                return false;
            }

            userId = session.UserId;
            return true;
        }

        /// <summary>
        /// The game posts each event as base64 of its JSON; a body that is not is kept as text.
        /// </summary>
        private static JsonNode DecodeEvent(string body)
        {
            try
            {
                return JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body.Trim())));
            }
            catch (FormatException)
            {
                return JsonValue.Create(body);
            }
        }

        private static void Answer(HttpListenerContext context, int status, JsonNode json)
        {
            var bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
