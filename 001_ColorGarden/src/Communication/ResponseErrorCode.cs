/*
 * Server error codes that require authenticating again, collected in AuthErrors for the
 * expired-session step.
 */
using System.Collections.Generic;

namespace ColorGarden.Communication
{
    public class ResponseErrorCode
    {
        public const long RefreshTokenExpired = -1102;
        public const long SessionNotValid = -1104;

        public static List<long> AuthErrors = new List<long>
        {
            RefreshTokenExpired, SessionNotValid
        };
    }
}
