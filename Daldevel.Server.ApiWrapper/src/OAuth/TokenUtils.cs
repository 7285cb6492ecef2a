using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Server.ApiWrapper.OAuth
{
    /// <summary>
    /// Reads the claims of a JWT access token (its payload only; the signature is the server's
    /// business).
    /// </summary>
    public static class TokenUtils
    {
        /// <summary>
        /// The claims that name the user, in the order they are looked for.
        /// </summary>
        private static readonly string[] UserNameClaims = { "preferred_username", "upn", "unique_name", "email", "username", "name", "sub" };

        /// <summary>
        /// The user name in the token, or null when the token is not a JWT or names no user.
        /// </summary>
        public static string GetUsernameFromToken(string accessToken)
        {
            var payload = GetPayload(accessToken);
            if (payload == null)
            {
                return null;
            }

            foreach (var claim in UserNameClaims)
            {
                if (payload.TryGetValue(claim, out JToken value) && value.Type == JTokenType.String && !string.IsNullOrEmpty((string)value))
                {
                    return (string)value;
                }
            }

            return null;
        }

        /// <summary>
        /// The decoded payload (second part) of a JWT, or null.
        /// </summary>
        public static JObject GetPayload(string accessToken)
        {
            var parts = accessToken?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            string base64 = parts[1].Replace('-', '+').Replace('_', '/');
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');

            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
            }
            catch (Exception e) when (e is FormatException || e is JsonException)
            {
                return null;
            }
        }
    }
}
