/*
 * Builds a query string for the Accounts call from the parameters, fetches the JSON reply and maps
 * it onto a CyberArkAimPassword. AddQuery, ToPassword and TryParseError are helpers of the one
 * public method. Failures come back as a result with ErrorMessage set, never as an exception: an
 * HTTP error whose message holds a JSON body is read by TryParseError, and any other failure is
 * logged and its message returned.
 */
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads a password from a CyberArk Central Credential Provider (the AIM web service) at the
    /// server address of the parameters.
    /// </summary>
    public static class CyberArkAimManager
    {
        /// <summary>
        /// GET {server}/AIMWebService/api/Accounts with the application ID and the query fields set.
        /// Errors (unreachable server, error answer) are returned in the result, not thrown.
        /// </summary>
        public static CyberArkAimPassword GetPasswordViaHttpWebRequest(CyberArkAimParameter parameters)
        {
            ArgumentNullException.ThrowIfNull(parameters);
            // AppID is always the first field, even when empty. The other fields follow in this
            // order only when set, each value URL-escaped, so "a b" is sent as a%20b.
            var query = new List<string> { "AppID=" + Uri.EscapeDataString(parameters.AppID ?? string.Empty) };
            AddQuery(query, "Safe", parameters.Safe);
            AddQuery(query, "Folder", parameters.Folder);
            AddQuery(query, "Object", parameters.Object);
            AddQuery(query, "UserName", parameters.UserName);
            AddQuery(query, "Address", parameters.Address);
            AddQuery(query, "Database", parameters.Database);
            AddQuery(query, "PolicyID", parameters.PolicyID);
            AddQuery(query, "Query", parameters.Query);
            AddQuery(query, "Reason", parameters.Reason);

            try
            {
                var json = WebApiHelper.GetJson(WebApiHelper.Combine(parameters.Server, "AIMWebService/api/Accounts?" + string.Join("&", query)));
                // A reply that is not a JSON object, such as an array, casts to null and gets the
                // no-account error.
                return ToPassword(json as JObject);
            }
            catch (System.Net.Http.HttpRequestException ex) when (TryParseError(ex.Message, out var error))
            {
                return error;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return new CyberArkAimPassword { ErrorMessage = ex.Message };
            }
        }

        private static void AddQuery(List<string> query, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                query.Add(name + "=" + Uri.EscapeDataString(value));
            }
        }

        private static CyberArkAimPassword ToPassword(JObject json)
        {
            if (json == null)
            {
                return new CyberArkAimPassword { ErrorMessage = "The server sent no account." };
            }

            // The secret is read from the Content field; fields missing from the reply stay null.
            return new CyberArkAimPassword
            {
                Password = (string)json["Content"],
                UserName = (string)json["UserName"],
                Address = (string)json["Address"],
                Safe = (string)json["Safe"],
                Folder = (string)json["Folder"],
                Name = (string)json["Name"],
                ErrorCode = (string)json["ErrorCode"],
                ErrorMessage = (string)json["ErrorMsg"]
            };
        }

        /// <summary>An error answer of the service carries {"ErrorCode", "ErrorMsg"} in its body.</summary>
        private static bool TryParseError(string message, out CyberArkAimPassword error)
        {
            error = null;
            // The body is taken from the first brace to the end of the message: for failed:
            // {"ErrorMsg":"x"} the parse starts at the brace and gives x.
            int start = message.IndexOf('{');
            if (start < 0)
            {
                return false;
            }

            try
            {
                var json = JObject.Parse(message.Substring(start));
                // Without ErrorMsg, the whole exception message is kept as the error text.
                error = new CyberArkAimPassword { ErrorCode = (string)json["ErrorCode"], ErrorMessage = (string)json["ErrorMsg"] ?? message };
                return true;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // Trailing text after the object or a malformed body fails the parse, so the
                // exception goes on to the general catch.
                return false;
            }
        }
    }
}
