/*
 * Wraps HttpClient to call a REST API rooted at a base address. Each request gets a JSON body, a
 * user agent and whichever authorization tokens are currently held, and each response is mapped
 * onto a result entity. Every verb helper passes a request factory to GetJsonResponse,
 * GetPamResponse or GetArrayJsonResponse, which run it through GetResponse or GetArrayResponse and
 * then GetResponseMessage. There, a 401 or a login redirect triggers one silent OAuth refresh, and
 * the factory is called again so the request is rebuilt with the new token. The two HTTP clients
 * are built lazily and share one handler and one cookie container until Dispose. The OAuth device
 * flow needs InitLoginOauth to load the discovery document before any method that reads its
 * endpoints, and tokens move through the token store that request building also reads.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Server.ApiWrapper.Consts;
using Daldevel.Server.ApiWrapper.Exceptions;
using Daldevel.Server.ApiWrapper.Handlers;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.ApiWrapper.Persistence;
using Daldevel.Utils;
using IdentityModel.Client;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Daldevel.Server.ApiWrapper.OAuth;

namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// Base for API callers. Derived classes call the protected verb helpers, can add headers
    /// through SetRequestHeaders, and must dispose the instance to release the handler and both
    /// clients.
    /// </summary>
    public class RestClient : IDisposable
    {
        /// <summary>
        /// Media type used for the Accept header on every request and for every JSON StringContent
        /// body.
        /// </summary>
        private const string Content = "application/json";
        /// <summary>
        /// Verb strings that CreateRequest passes to new HttpMethod, so each helper picks its
        /// method by name.
        /// </summary>
        private const string DELETE = "DELETE";
        private const string GET = "GET";
        private const string PATCH = "PATCH";
        private const string POST = "POST";
        private const string PUT = "PUT";

        /// <summary>
        /// The pre-authentication proxy reaches these through lambdas set in the constructor.
        /// Because the fields are read at invocation time, values assigned after construction still
        /// take effect, and null means nothing is shown.
        /// </summary>
        public Action<string, string> showErrorMessageAction;
        public Action<CancellationTokenSource, CancellationToken> showWaitingPanelAction;
        /// <summary>
        /// Sink for LogDebug at Http level and for the optional response dump at HighDetail level.
        /// Null silences both.
        /// </summary>
        protected Action<string, DebugLevel> logDebug;

        /// <summary>
        /// Stored without a trailing slash, so FormatUrl can append a path that begins with exactly
        /// one slash.
        /// </summary>
        private readonly string baseAddress;
        private readonly string clientPlatform;
        private readonly string clientProduct;
        private readonly string clientVersion;
        /// <summary>
        /// Single container handed to the handler, so cookies set by any response are resent by
        /// both clients. It is reused when the clients are rebuilt after Dispose.
        /// </summary>
        private readonly CookieContainer cookie;
        /// <summary>
        /// Chooses the authorization header name in CreateRequest and enables the direct-access
        /// login path. It is also wrapped around the handler of both clients.
        /// </summary>
        private readonly PreAuthenticationProxy preAuthenticationProxy;
        /// <summary>
        /// Timeout in seconds that applies only to the timed client. The no-timeout client ignores
        /// it.
        /// </summary>
        private readonly int timeout;

        /// <summary>
        /// Built lazily by InitializeClients and read through Client and NoTimeoutClient, so both
        /// exist before use. Dispose nulls them, and the next access builds fresh ones.
        /// </summary>
        private HttpClient client_private;
        /// <summary>
        /// One SocketsHttpHandler under both clients, so they share its connection pool, cookies
        /// and certificate settings.
        /// </summary>
        private SocketsHttpHandler handler;
        private HttpClient no_timeout_client_private;

        /// <summary>
        /// Holds the OAuth access, refresh and identity tokens. CreateRequest reads the access
        /// token on each request; TrySilentReconnect and WaitForTokenResponse write new tokens.
        /// </summary>
        private readonly IOAuthTokenStore tokenStore;
        /// <summary>
        /// Set by LoginOAuth only when the trimmed hint is non-blank. WaitForTokenResponse clears
        /// it when it compares the hint with the token's user name, on cancellation and on error.
        /// </summary>
        private string loginHint;
        /// <summary>
        /// Null until InitLoginOauth succeeds. Every OAuth endpoint (device, token, end session)
        /// and the issuer are read from it.
        /// </summary>
        private DiscoveryDocumentResponse OAuthDiscovery;

        /// <summary>
        /// Posts a JSON body and expects a JSON array back. Status failures come back as a
        /// one-element array carrying the result code, not as an exception. The Unexpected
        /// exception text and timeouts still throw.
        /// </summary>
        protected Task<U[]> PostRequestArray<T, U>(string apiUrl, T postObject, CancellationToken? cancellationToken = null) where T : class where U : BaseResultEntity, new()
        {
            return GetArrayJsonResponse<U>(() =>
            {
                // The factory runs inside GetResponseMessage on each attempt. After a silent
                // reconnect it therefore builds a new message carrying the new access token,
                // instead of resending the old one.
                var requestMessage = CreateRequest(apiUrl, POST);
                // A null postObject serializes to null, so the request goes out with no Content at
                // all rather than an empty JSON body.
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            }, cancellationToken);
        }

        /// <summary>
        /// Array counterpart of GetJsonResponse. The body is parsed as T[] only after
        /// GetArrayResponse has ruled out authentication and status failures.
        /// </summary>
        private Task<T[]> GetArrayJsonResponse<T>(Func<HttpRequestMessage> createRequest, CancellationToken? cancellationToken = default) where T : BaseResultEntity, new()
            => GetArrayResponse(createRequest, async response =>
            {
                string responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                // The != false test treats a null body as a failure too. null?.Contains gives
                // null, and null != false is true, so both a missing body and any body containing
                // that text throw.
                if (responseStr?.Contains("Unexpected exception") != false)
                {
                    throw new WebException("Unexpected exception");
                }

                try
                {
                    // Only JsonReaderException, which comes from malformed text, is mapped below.
                    // Any other deserialization exception propagates to the caller.
                    return JsonConvert.DeserializeObject<T[]>(responseStr);
                }
                catch (JsonReaderException)
                {
                    // Text that is not JSON, such as an HTML page, is reported as
                    // AuthenticationError in a single-element array.
                    return new[] { new T { Result = SaveResult.AuthenticationError } };
                }
            }, cancellationToken);

        /// <summary>
        /// Mirrors GetResponse for arrays. Failures are wrapped as one entity in an array so
        /// callers can read Result from element zero.
        /// </summary>
        private async Task<T[]> GetArrayResponse<T>(Func<HttpRequestMessage> createRequest, Func<HttpResponseMessage, Task<T[]>> createResponse, CancellationToken? cancellationToken = null) where T : BaseResultEntity, new()
        {
            var httpResponseMessage = await GetResponseMessage(createRequest, cancellationToken).ConfigureAwait(false);

            // Checked before IsSuccessStatusCode because a 302 to the login page is also a
            // non-success. It must map to AuthenticationError rather than to the generic Error.
            if (IsLoginRedirectOrUnauthorizedResponse(httpResponseMessage))
            {
                return new[] { new T { Result = SaveResult.AuthenticationError } };
            }

            else if (!httpResponseMessage.IsSuccessStatusCode)
            {
                // The reason phrase becomes the error message; for example, a 404 reply carries
                // "Not Found".
                return new[] { new T { Result = SaveResult.Error, ErrorMessage = httpResponseMessage.ReasonPhrase } };
            }

            // The body is parsed only on a 2xx response.
            return await createResponse(httpResponseMessage).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Lets only one refresh run at a time. A caller that waits reuses tokens already refreshed
        /// by the one ahead of it instead of spending the refresh token again.
        /// </summary>
        private readonly SemaphoreSlim silentReconnectSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Read only when the clients are built. Changing it later has no effect until Dispose has
        /// cleared the clients.
        /// </summary>
        public ClientCertificateOption ClientCertificateOption { get; set; } = ClientCertificateOption.Automatic;
        /// <summary>
        /// When not Guid.Empty, it is sent as a tokenId header on every request, in addition to any
        /// bearer or OAuth token.
        /// </summary>
        internal Guid TokenId { get; set; } = Guid.Empty;

        /// <summary>
        ///     The <see cref="RestClient" /> constructor.
        /// </summary>
        /// <param name="baseAddress">The DVLS url.</param>
        /// <param name="logDebug">The callback to log debug message.</param>
        /// <param name="timeout">The request timeout value in seconds.</param>
        /// <param name="product">The clientProduct (RDM, Portal, etc).</param>
        /// <param name="version">The clientVersion.</param>
        /// <param name="platform">The clientPlatform (Windows, Android, iOS, etc).</param>
        /// <param name="oAuthTokenStore">The OAuth tokens store.</param>
        /// <param name="preAuthenticationConfiguration">The pre-authentication parameters.</param>
        /// <param name="checkLogHttpResponseIsActivated">
        ///     Call back that returns whether logging of every http response is
        ///     active or not.
        /// </param>
        public RestClient(string baseAddress, Action<string, DebugLevel> logDebug, int timeout = 100,
            string product = "RDM", string version = "9.9", string platform = "Generic",
            IOAuthTokenStore oAuthTokenStore = null, PreAuthenticationProxyConfiguration preAuthenticationConfiguration = null, Func<bool> checkLogHttpResponseIsActivated = null)
        {
            // The lambdas dereference the public action fields when the proxy calls them, not now,
            // so callers can assign those fields after construction.
            preAuthenticationProxy = new PreAuthenticationProxy();
            preAuthenticationProxy.SetConfiguration(preAuthenticationConfiguration);
            preAuthenticationProxy.SetShowWaitingPanelAction((tokenSource, token) => { showWaitingPanelAction?.Invoke(tokenSource, token); });
            preAuthenticationProxy.SetShowErrorMessageAction((message, detail) => { showErrorMessageAction?.Invoke(message, detail); });

            // Without a supplied store the default store is used, so tokenStore is non-null
            // everywhere below.
            tokenStore = oAuthTokenStore ?? new OAuthTokenDefaultStore();
            CheckLogHttpResponseIsActivated = checkLogHttpResponseIsActivated;

            cookie = new CookieContainer();
            clientProduct = product;
            clientVersion = version;
            clientPlatform = platform;

            // The trailing slash is trimmed before storing; a base ending in "/api/" is kept
            // ending in "/api".
            baseAddress = baseAddress.TrimEnd('/');
            this.baseAddress = baseAddress;
            this.timeout = timeout;
            this.logDebug = logDebug;
            CheckLogHttpResponseIsActivated = checkLogHttpResponseIsActivated;
        }

        /// <summary>
        /// Queried for every response by LogResponse. Null, or a false result, skips the response
        /// dump.
        /// </summary>
        private Func<bool> CheckLogHttpResponseIsActivated { get; set; }


        /// <summary>
        ///     The Bearer token and is used by the API to authenticate the user.
        /// </summary>
        public string BearerToken { get; set; }

        /// <summary>
        ///     Set the X509 Certificate used in the request to authenticate the client when ClientCertificateOption is set to
        ///     ClientCertificateOption.Manual
        /// </summary>
        public X509Certificate2 ClientCertificate { get; set; }

        /// <summary>
        ///     Use Windows login to authenticate the Windows credentials with the DVLS.
        /// </summary>
        public bool UseWindowsAuthentication { get; set; }

        /// <summary>
        ///     Gets the serializer settings
        /// </summary>
        protected static JsonSerializerSettings JsonSerializerSettings => new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
            DefaultValueHandling = DefaultValueHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Every access first runs InitializeClients, which builds the clients only when one is
        /// missing, then returns the field.
        /// </summary>
        private HttpClient Client => DoThenReturn(InitializeClients, () => client_private);
        private HttpClient NoTimeoutClient => DoThenReturn(InitializeClients, () => no_timeout_client_private);
        private PreAuthenticationProxyConfiguration preAuthProxyConfiguration { get; set; }

        #region general methods

        /// <summary>
        ///     Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Releases the handler and both clients, then suppresses finalization because nothing
            // is left to clean up.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lets an expression-bodied property run a side effect, such as lazy initialization,
        /// before producing its value.
        /// </summary>
        protected static T DoThenReturn<T>(Action doAction, Func<T> returnFunction)
        {
            doAction();
            return returnFunction();
        }

        /// <summary>
        /// DELETE whose body is parsed as a bare T and wrapped in InfoDataEntity. By contrast,
        /// DeleteRequest expects the wrapper entity itself in the JSON.
        /// </summary>
        protected Task<InfoDataEntity<T>> DeletePamRequest<T>(string apiUrl)
        {
            return GetPamResponse<T>(() =>
            {
                return CreateRequest(apiUrl, DELETE);
            });
        }

        /// <summary>
        /// DELETE without a body. The JSON reply must deserialize straight into DeleteInfoEntity.
        /// </summary>
        protected Task<DeleteInfoEntity> DeleteRequest(string apiUrl)
        {
            return GetJsonResponse<DeleteInfoEntity>(() =>
            {
                return CreateRequest(apiUrl, DELETE);
            });
        }


        /// <summary>
        ///     Unseal a sensitive information
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        protected Task<SaveInfoEntity> UnsealRequest(string apiUrl)
        {
            // POST without a body. The reply is read as a SaveInfoEntity.
            return GetJsonResponse<SaveInfoEntity>(() =>
            {
                return CreateRequest(apiUrl, POST);
            });
        }

        /// <summary>
        /// GET whose reply is an InfoDataEntity carrying a boolean.
        /// </summary>
        protected Task<InfoDataEntity<bool>> CanSealRequest(string apiUrl)
        {
            return GetJsonResponse<InfoDataEntity<bool>>(() =>
            {
                return CreateRequest(apiUrl, GET);
            });
        }

        /// <summary>
        ///     Delete a request.
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The body of the request.</param>
        /// <exception cref="WebException" />
        protected Task<DeleteInfoEntity> DeleteRequest<T>(string apiUrl, T postObject) where T : class
        {
            // DELETE carrying a JSON body when postObject is not null. Otherwise it behaves the
            // same as the body-less overload.
            return GetJsonResponse<DeleteInfoEntity>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, DELETE);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        ///     Unseal a sensitive information
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to seal.</param>
        protected Task<SaveInfoEntity> UnsealRequest<T>(string apiUrl, T postObject) where T : class
        {
            // POST that sends postObject as JSON when it is not null and reads a SaveInfoEntity
            // back.
            return GetJsonResponse<SaveInfoEntity>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, POST);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        /// GET that carries a JSON body when postObject is not null, built the same way as the POST
        /// helpers.
        /// </summary>
        protected Task<InfoDataEntity<bool>> CanSealRequest<T>(string apiUrl, T postObject) where T : class
        {
            return GetJsonResponse<InfoDataEntity<bool>>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, GET);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        /// Fields are nulled after disposal, so a later Client or NoTimeoutClient access builds new
        /// instances instead of reaching disposed ones.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                handler?.Dispose();
                handler = null;

                client_private?.Dispose();
                client_private = null;

                no_timeout_client_private?.Dispose();
                no_timeout_client_private = null;
            }
        }

        /// <summary>
        /// Reads a successful body as raw bytes instead of JSON. Authentication and status failures
        /// still come back as result codes through GetResponse.
        /// </summary>
        protected async Task<InfoDataEntity<byte[]>> DownloadEncryptedBytes(string apiUrl, CancellationToken? cancellationToken = default)
        {
            try
            {
                return await GetInfoDataRequest(apiUrl, async responseMessage => new InfoDataEntity<byte[]>(await responseMessage.Content.ReadAsByteArrayAsync().ConfigureAwait(false)), cancellationToken).ConfigureAwait(false);
            }
            catch (WebException ex)
            {
                // A WebException carrying an HttpWebResponse with status 403 becomes AccessDenied.
                // Every other WebException is rethrown by "throw;" so its stack trace is kept.
                var response = ex.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.Forbidden)
                {
                    return new InfoDataEntity<byte[]>(new SaveInfoEntity(SaveResult.AccessDenied));
                }

                throw;
            }
        }

        /// <summary>
        ///     Get an item info with post json object
        /// </summary>
        /// <typeparam name="T">The data type of the requested objects.</typeparam>
        /// <typeparam name="K">The type of the object passed in parameter.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to seal.</param>
        protected Task<InfoDataEntity<K>> GetInfoDataFromBodyRequest<T, K>(string apiUrl, T postObject, CancellationToken? cancellationToken = default) where T : class
        {
            // POST with a JSON body whose reply is parsed as InfoDataEntity of K. The optional
            // token selects the client without a timeout.
            return GetJsonResponse<InfoDataEntity<K>>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, POST);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            }, cancellationToken);
        }


        /// <summary>
        ///     Get an item info
        /// </summary>
        /// <typeparam name="T">The data type of the requested objects.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="obj">Query parameters format in an object.</param>
        protected Task<InfoDataEntity<T>> GetInfoDataRequest<T>(string apiUrl, object obj = null)
        {
            // The properties of obj become query parameters through FormatUrl. A null obj leaves
            // the URL without a query.
            return GetJsonResponse<InfoDataEntity<T>>(() =>
            {
                return CreateRequest(apiUrl, GET, obj);
            });
        }

        protected Task<InfoDataEntity<T>> GetInfoDataRequest<T>(string apiUrl, Func<HttpResponseMessage, Task<InfoDataEntity<T>>> createResponse, CancellationToken? cancellationToken = null)
        {
            // The caller decides how to read a successful body, while status and authentication
            // handling stay in GetResponse. No query object is added.
            return GetResponse(() => CreateRequest(apiUrl, GET), createResponse, cancellationToken);
        }

        /// <summary>
        ///     Get an item info
        /// </summary>
        /// <typeparam name="T">The data type of the requested objects.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="queryParams"> The query parameters.</param>
        /// <exception cref="WebException" />
        protected Task<InfoMultipleDataEntity<T>> GetInfoMultipleDataRequest<T>(string apiUrl, object queryParams = null)
        {
            // GET that reads an InfoMultipleDataEntity, with queryParams appended to the URL when
            // given.
            return GetJsonResponse<InfoMultipleDataEntity<T>>(() => CreateRequest(apiUrl, GET, queryParams));
        }

        /// <summary>
        ///     Get an item info with post json object
        /// </summary>
        /// <typeparam name="T">The data type of the requested objects.</typeparam>
        /// <typeparam name="K">The type of the object passed in parameter.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to seal.</param>
        protected Task<InfoMultipleDataEntity<K>> GetInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            // POST with a JSON body whose reply is parsed as InfoMultipleDataEntity of K.
            return GetJsonResponse<InfoMultipleDataEntity<K>>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, POST);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        ///     Get pam data.
        /// </summary>
        /// <typeparam name="T">PAM strong type.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="obj">Query parameters format in an object.</param>
        protected Task<InfoDataEntity<T>> GetPamDataRequest<T>(string apiUrl, object obj = null)
        {
            // GET through GetPamResponse, so the body is a bare T that gets wrapped.
            return GetPamResponse<T>(() => CreateRequest(apiUrl, GET, obj));
        }

        protected void LogDebug(string message)
        {
            // Tags every message with DebugLevel.Http. Nothing happens when no sink was given.
            logDebug?.Invoke(message, DebugLevel.Http);
        }

        /// <summary>
        ///     Patch an object
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <exception cref="WebException" />
        protected Task<SaveInfoEntity> PatchRequest(string apiUrl)
        {
            // Passes a null body, so PATCH is sent without Content.
            return PatchRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        protected Task<InfoDataEntity<object>> PatchRequestNoContent(string apiUrl)
        {
            // PATCH without a body, read through GetPamResponse with object as the payload type.
            return GetPamResponse<object>(() =>
            {
                return CreateRequest(apiUrl, PATCH);
            });
        }

        /// <summary>
        ///     Patch an object
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="patchObject">The json patch object.</param>
        /// <exception cref="WebException" />
        protected Task<SaveInfoEntity> PatchRequest<T>(string apiUrl, T patchObject) where T : class
            => PatchRequest<T, SaveInfoEntity>(apiUrl, patchObject);

        /// <summary>
        /// PATCH with an optional JSON body. U lets callers ask for a richer SaveInfoEntity
        /// subtype.
        /// </summary>
        protected Task<U> PatchRequest<T, U>(string apiUrl, T patchObject) where T : class where U : SaveInfoEntity, new()
        {
            return GetJsonResponse<U>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, PATCH);
                var strPost = PrepareBodyObject(patchObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        ///     Post an object
        /// </summary>
        /// <typeparam name="T">The data type of the result objects.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to post.</param>
        /// <exception cref="WebException" />
        protected Task<InfoDataEntity<T>> PostPamRequest<T>(string apiUrl, T postObject) where T : class
        {
            // postObject must be non-null. Content is set here without the emptiness check the
            // other helpers make, and StringContent rejects a null string.
            return GetPamResponse<T>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, POST);
                requestMessage.Content = new StringContent(PrepareBodyObject(postObject), Encoding.UTF8, Content);

                return requestMessage;
            });
        }

        /// <summary>
        /// Sends bytes as application/octet-stream and parses a SaveInfoEntity subtype from the
        /// reply. A null array is sent as an empty body.
        /// </summary>
        protected Task<T> PostRawData<T>(string apiUrl, byte[] content, string fileName = null, CancellationToken? cancellationToken = null)
            where T : SaveInfoEntity, new()
        {
            return GetJsonResponse<T>(() =>
            {
                // The null check runs inside the factory, so every build of the request, including
                // a retry, uses the same non-null array.
                content = content ?? Array.Empty<byte>();
                var requestMessage = CreateRequest(apiUrl, POST);
                requestMessage.Content = new ByteArrayContent(content);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // A file name, when given, travels in a Content-Disposition content header in
                    // inline form.
                    requestMessage.Content.Headers.TryAddWithoutValidation("Content-Disposition", $"inline; filename={fileName}");
                }

                // The type is set explicitly because ByteArrayContent carries no content type of
                // its own.
                requestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                return requestMessage;
            }, cancellationToken);
        }

        /// <summary>
        ///     Post an object
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <exception cref="WebException" />
        protected Task<SaveInfoEntity> PostRequest(string apiUrl)
        {
            // POST with no body, read as a SaveInfoEntity.
            return PostRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        /// <summary>
        ///     Post an object
        /// </summary>
        /// <typeparam name="T">The data type of the result objects.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to post.</param>
        /// <exception cref="WebException" />
        protected Task<SaveInfoEntity> PostRequest<T>(string apiUrl, T postObject, CancellationToken? cancellationToken = null) where T : class
            => PostRequest<T, SaveInfoEntity>(apiUrl, postObject, cancellationToken);

        /// <summary>
        /// POST with an optional JSON body. Supplying a token routes the call to the client without
        /// a timeout.
        /// </summary>
        protected Task<U> PostRequest<T, U>(string apiUrl, T postObject, CancellationToken? cancellationToken = null) where T : class where U : SaveInfoEntity, new()
        {
            return GetJsonResponse<U>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, POST);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            }, cancellationToken);
        }

        /// <summary>
        ///     Update multiple object info with put json object
        /// </summary>
        /// <typeparam name="T">The data type of the result object.</typeparam>
        /// <typeparam name="K">The type of the object passed in parameter.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to seal.</param>
        protected Task<InfoMultipleDataEntity<K>> PutInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            // PUT with a JSON body whose reply is parsed as InfoMultipleDataEntity of K.
            return GetJsonResponse<InfoMultipleDataEntity<K>>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, PUT);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        ///     Put an object
        /// </summary>
        /// <typeparam name="T">Strong type of the pam entity.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="postObject">The object to post.</param>
        /// <exception cref="WebException" />
        protected Task<InfoDataEntity<T>> PutPamRequest<T>(string apiUrl, T postObject) where T : class
        {
            // PUT with an optional JSON body, read through GetPamResponse so the reply is a bare
            // T.
            return GetPamResponse<T>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, PUT);
                var strPost = PrepareBodyObject(postObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        /// <summary>
        ///     Put an object
        /// </summary>
        /// <param name="apiUrl">The restful api endpoint.</param>
        protected Task<SaveInfoEntity> PutRequest(string apiUrl)
        {
            // PUT with no body.
            return PutRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        /// <summary>
        ///     Put an object
        /// </summary>
        /// <typeparam name="T">The data type of the response.</typeparam>
        /// <param name="apiUrl">The restful api endpoint.</param>
        /// <param name="putObject">The object to put.</param>
        protected Task<SaveInfoEntity> PutRequest<T>(string apiUrl, T putObject) where T : class
            => PutRequest<T, SaveInfoEntity>(apiUrl, putObject);

        /// <summary>
        /// PUT with an optional JSON body, read as the requested SaveInfoEntity subtype.
        /// </summary>
        protected Task<U> PutRequest<T, U>(string apiUrl, T putObject) where T : class where U : SaveInfoEntity, new()
        {
            return GetJsonResponse<U>(() =>
            {
                var requestMessage = CreateRequest(apiUrl, PUT);
                var strPost = PrepareBodyObject(putObject);
                if (!string.IsNullOrEmpty(strPost))
                {
                    requestMessage.Content = new StringContent(strPost, Encoding.UTF8, Content);
                }

                return requestMessage;
            });
        }

        #endregion general methods

        #region private methods

        /// <summary>
        /// Runs last in CreateRequest, after the Accept, user agent and token headers, so an
        /// override can add to or adjust the finished header set.
        /// </summary>
        protected virtual void SetRequestHeaders(HttpRequestMessage webRequest)
        {
        }

        /// <summary>
        /// The Location header, resolved against the request when the server sends it relative.
        /// </summary>
        private static Uri GetLocation(HttpResponseMessage response)
        {
            var location = response.Headers.Location;
            // For example, a relative Location of "/login" on a request to path "/api/items"
            // resolves to the same scheme and host with path "/login".
            return location == null || location.IsAbsoluteUri ? location : new Uri(response.RequestMessage.RequestUri, location);
        }

        /// <summary>
        /// True for any 401, or for a 302 whose Location path contains "/login?" or ends with
        /// "/login", ignoring case. For example, "/app/Login" matches, "/login/callback" does not.
        /// </summary>
        private static bool IsLoginRedirectOrUnauthorizedResponse(HttpResponseMessage response)
        {
            var locationAbsolutePath = GetLocation(response)?.AbsolutePath;
            if (string.IsNullOrEmpty(locationAbsolutePath))
            {
                // A missing Location becomes empty, so the string tests below run without null
                // checks and simply fail.
                locationAbsolutePath = string.Empty;
            }

            // This detection depends on AllowAutoRedirect being false on the handler; otherwise
            // the 302 would be followed and never reach this check.
            return response.StatusCode == HttpStatusCode.Found
                && (locationAbsolutePath.IndexOf("/login?", StringComparison.OrdinalIgnoreCase) >= 0
                    || locationAbsolutePath.EndsWith("/login", StringComparison.OrdinalIgnoreCase))
                || response.StatusCode == HttpStatusCode.Unauthorized;
        }

        /// <summary>
        ///     Prepare the http json body object
        /// </summary>
        /// <typeparam name="T">The type of the body object.</typeparam>
        /// <param name="bodyObject">The object to convert to json.</param>
        private static string PrepareBodyObject<T>(T bodyObject) where T : class
        {
            // A null body object yields null, which callers treat as a signal to send no Content.
            if (bodyObject == null)
            {
                return null;
            }

            // Uses camelCase names and omits default and null values. For example, Name "a", Count
            // 0 and Note null serialize to {"name":"a"}.
            return JsonConvert.SerializeObject(bodyObject, JsonSerializerSettings);
        }

        /// <summary>
        /// A cancellation with no inner exception gets the resource message for a server that is
        /// not responding. Otherwise the inner exception is carried through.
        /// </summary>
        private static TryGoOfflineException ToTryGoOfflineException(TaskCanceledException exception)
        {
            if (exception.InnerException is null)
            {
                return new TryGoOfflineException(MsgResources.DVLSNotResponding);
            }

            return new TryGoOfflineException(exception.InnerException);
        }

        /// <summary>
        /// Builds a new message on each call. HttpClient refuses to send the same
        /// HttpRequestMessage twice, so helpers pass factories rather than messages.
        /// </summary>
        private HttpRequestMessage CreateRequest(string apiUrl, string verb, object obj = null)
        {
            // Turns the relative api path into an absolute URL under the base address and appends
            // query parameters from obj.
            apiUrl = FormatUrl(apiUrl, obj);

            var webRequest = new HttpRequestMessage
            {
                Method = new HttpMethod(verb),
                RequestUri = new Uri(apiUrl, UriKind.RelativeOrAbsolute)
            };

            webRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(Content));
            // The user agent holds two products: name and version, then the platform wrapped in
            // parentheses so it parses as a comment token, for example "App/2.0 (Generic)".
            var clientUserAgent = new ProductInfoHeaderValue(clientProduct, clientVersion);
            var clientPlatformUserAgent = new ProductInfoHeaderValue($"({clientPlatform})");

            webRequest.Headers.UserAgent.Add(clientUserAgent);
            webRequest.Headers.UserAgent.Add(clientPlatformUserAgent);

            // Captured by the local functions below; stays false when none of the three token
            // kinds was added.
            bool hasToken = false;
            void AddAzureTokenIfPresent(HttpRequestMessage requestMessage, string authorizationHeaderName)
            {
                // BearerToken is added as is, without the "Bearer " prefix that the OAuth access
                // token gets.
                if (!string.IsNullOrWhiteSpace(BearerToken))
                {
                    requestMessage.Headers.Add(authorizationHeaderName, BearerToken);
                    hasToken = true;
                }
            }

            void AddOAuthTokenIfPresent(HttpRequestMessage requestMessage, string authorizationHeaderName)
            {
                // The token store is consulted on each request, so a token refreshed by another
                // call is picked up by the next request built.
                if (tokenStore.HasAccessToken)
                {
                    requestMessage.Headers.Add(authorizationHeaderName, $"Bearer {tokenStore.AccessToken}");
                    hasToken = true;
                }
            }

            void AddLegacyTokenIfPresent(HttpRequestMessage requestMessage)
            {
                // The legacy token always uses its own tokenId header, whether or not
                // pre-authentication is on.
                if (TokenId != Guid.Empty)
                {
                    requestMessage.Headers.Add("tokenId", TokenId.ToString());
                    hasToken = true;
                }
            }

            void LogHasToken(HttpRequestMessage requestMessage)
            {
                if (!hasToken)
                {
                    // Only logs. The request is still sent without a token, and the server's 401
                    // or redirect is handled further on.
                    LogDebug($"[API-Wrapper] Request to {requestMessage.RequestUri} has no token");
                }
            }

            // With pre-authentication on, bearer and OAuth tokens move to a separate header, so
            // the standard Authorization header is left out of it.
            var tokenName = preAuthenticationProxy.UsePreAuthentication ? "X-DVLS-Authorization" : "Authorization";
            AddAzureTokenIfPresent(webRequest, tokenName);
            AddOAuthTokenIfPresent(webRequest, tokenName);
            AddLegacyTokenIfPresent(webRequest);
            LogHasToken(webRequest);
            SetRequestHeaders(webRequest);

            return webRequest;
        }

        /// <summary>
        /// For example, with a base ending in "/api", "users/" gives ".../api/users", and an obj
        /// with properties adds a query through AddQueryParams. An empty url returns the bare base
        /// and ignores obj.
        /// </summary>
        private string FormatUrl(string url, object obj)
        {
            if (string.IsNullOrEmpty(url))
            {
                return baseAddress;
            }

            // Trims a trailing slash and ensures one leading slash, so "users", "/users" and
            // "users/" all give the same path.
            url = url.TrimEnd('/');
            if (!url.StartsWith('/'))
            {
                url = "/" + url;
            }

            // Plain concatenation keeps the base path. A base ending in "/api" plus "/users" gives
            // "/api/users", whereas resolving a rooted relative Uri against the base would drop
            // "/api".
            var uriFinal = new Uri(baseAddress + url);
            if (obj != null)
            {
                uriFinal = uriFinal.AddQueryParams(obj);
            }

            return uriFinal.ToString();
        }

        /// <summary>
        ///     Send the request and return the error if failed.
        /// </summary>
        /// <param name="createRequest">The create request.</param>
        /// <param name="cancellationToken">The CancelationToken</param>
        /// <exception cref="WebException" />
        private Task<T> GetJsonResponse<T>(Func<HttpRequestMessage> createRequest, CancellationToken? cancellationToken = default) where T : BaseResultEntity, new()
            => GetResponse(createRequest, async response =>
            {
                // Same rule as the array variant: a null body, or one containing this text, throws
                // a WebException with no Response attached.
                string responseStr = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                if (responseStr?.Contains("Unexpected exception") != false)
                {
                    throw new WebException("Unexpected exception");
                }

                try
                {
                    // The parsed entity is returned as is. A 2xx body that parses becomes the
                    // result even if it holds only partial fields.
                    return JsonConvert.DeserializeObject<T>(responseStr);
                }
                catch (JsonReaderException)
                {
                    // Malformed JSON on a 2xx reply is reported as AuthenticationError, the same
                    // code a login redirect gets.
                    return new T { Result = SaveResult.AuthenticationError };
                }
            }, cancellationToken);

        /// <summary>
        /// Deserializes the body as a bare T and wraps it in InfoDataEntity. The catch maps a
        /// WebException that carries an HttpWebResponse to result codes by status and rethrows the
        /// rest.
        /// </summary>
        private async Task<InfoDataEntity<T>> GetPamResponse<T>(Func<HttpRequestMessage> createRequest)
        {
            try
            {
                return await GetResponse(createRequest, async responseMessage =>
                {
                    string responseString = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (responseString?.Contains("Unexpected exception") != false)
                    {
                        throw new WebException("Unexpected exception");
                    }

                    try
                    {
                        return new InfoDataEntity<T>(JsonConvert.DeserializeObject<T>(responseString));
                    }
                    catch (JsonReaderException)
                    {
                        return new InfoDataEntity<T>(SaveResult.AuthenticationError);
                    }
                }).ConfigureAwait(false);
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    switch (response.StatusCode)
                    {
                        // 401 and 402 leave the switch and reach the rethrow, as unlisted statuses
                        // do.
                        case HttpStatusCode.Unauthorized:
                        case HttpStatusCode.PaymentRequired:
                            break;

                        // 204 and 404 become NoSensitiveDataAvailable, 403 becomes AccessDenied
                        // and 400 becomes InvalidParameter.
                        case HttpStatusCode.NoContent:
                        case HttpStatusCode.NotFound:
                            return new InfoDataEntity<T>(SaveResult.NoSensitiveDataAvailable);

                        case HttpStatusCode.Forbidden:
                            return new InfoDataEntity<T>(SaveResult.AccessDenied);

                        case HttpStatusCode.BadRequest:
                            return new InfoDataEntity<T>(SaveResult.InvalidParameter);
                    }
                }

                throw;
            }
        }

        /// <summary>
        ///     Send the request and return the error if failed.
        /// </summary>
        /// <typeparam name="T">The data type of the result objects.</typeparam>
        /// <param name="createRequest">The create request.</param>
        /// <param name="createResponse">Method used to create the output response.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="WebException" />
        private async Task<T> GetResponse<T>(Func<HttpRequestMessage> createRequest, Func<HttpResponseMessage, Task<T>> createResponse, CancellationToken? cancellationToken = null) where T : BaseResultEntity, new()
        {
            // The send and at most one refresh-and-resend happen here, before any status mapping.
            var httpResponseMessage = await GetResponseMessage(createRequest, cancellationToken).ConfigureAwait(false);
            if (IsLoginRedirectOrUnauthorizedResponse(httpResponseMessage))
            {
                // Still reached if the resend after a refresh is also rejected, or if no refresh
                // was possible.
                return new T { Result = SaveResult.AuthenticationError };
            }

            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                // Any other non-2xx status, including redirects elsewhere, becomes Error with the
                // reason phrase.
                return new T { Result = SaveResult.Error, ErrorMessage = httpResponseMessage.ReasonPhrase };
            }

            return await createResponse(httpResponseMessage).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends once and returns the response. On a 401 or login redirect during the first pass
        /// with a refresh token stored, it refreshes the tokens and recurses once with isRetry set.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseMessage(Func<HttpRequestMessage> createRequest, CancellationToken? cancellationToken = null, bool isRetry = false)
        {
            bool HasOAuthRefreshToken()
            {
                // False on the retry pass whatever the store holds, which is what stops a second
                // refresh.
                return !isRetry && tokenStore.HasRefreshToken;
            }

            async Task<bool> Retry(HttpResponseMessage httpResponseMessage, CancellationToken? cancellationTokenLocal)
            {
                if (httpResponseMessage.RequestMessage != null)
                {
                    LogDebug($"[API-Wrapper] {httpResponseMessage.RequestMessage.RequestUri} failed. Trying silent reconnect");
                }

                // No token given means CancellationToken.None. A null result means there was no
                // refresh token or the refresh was refused, and the original response is kept.
                var tokens = await TrySilentReconnect(cancellationTokenLocal ?? default);
                if (tokens == null)
                {
                    return false;
                }

                return true;
            }

            // createRequest is invoked here once per attempt, which is why the resend carries
            // fresh headers.
            var response = await SendAsynchronously(createRequest(), cancellationToken).ConfigureAwait(false);
            // Every response is logged before any status handling, including the one that triggers
            // a refresh.
            await LogResponse(response);

            // The conditions short-circuit: the refresh runs only when the response is a rejection
            // and a refresh token is stored on the first pass. A 401 on a 200-returning path never
            // reaches Retry.
            var shouldSilenceRetry = IsLoginRedirectOrUnauthorizedResponse(response) && HasOAuthRefreshToken() && await Retry(response, cancellationToken);
            if (shouldSilenceRetry)
            {
                // The retry pass is always flagged as a retry. isRetry=true makes
                // HasOAuthRefreshToken return false, which stops a further reconnect and bounds
                // recursion to one extra level.
                response = await GetResponseMessage(createRequest, cancellationToken, true).ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// When the callback returns true and a sink exists, writes the method, URI, numeric and
        /// named status, headers and up to 1000 body characters at HighDetail.
        /// </summary>
        private async Task LogResponse(HttpResponseMessage response)
        {
            if (!(CheckLogHttpResponseIsActivated?.Invoke() ?? false))
            {
                return;
            }

            var debugLog = logDebug;
            if (debugLog != null)
            {
                var str = $"{response.RequestMessage?.Method} {response.RequestMessage?.RequestUri} {(int)response.StatusCode} {response.StatusCode} {Environment.NewLine}";
                var headerStr = $"Headers: {response.Headers}";

                // Only the first block of characters is kept, so a large body is never logged in
                // full.
                var partialContent = GetPartialContentAsString(await response.Content.ReadAsStreamAsync(), 1000);
                debugLog($"{str}{headerStr}{partialContent + " "}{Environment.NewLine}", DebugLevel.HighDetail);
            }
        }

        /// <summary>
        /// Rebuilds the handler and both clients whenever either client is null, which happens on
        /// first use and after Dispose.
        /// </summary>
        private void InitializeClients()
        {
            if (client_private is null || no_timeout_client_private is null)
            {
                // Auto redirect is off so 302 replies reach IsLoginRedirectOrUnauthorizedResponse
                // and the validation checks. Gzip and deflate bodies are decompressed, and with
                // UseProxy true and no Proxy set, the default proxy settings apply.
                handler = new SocketsHttpHandler
                {
                    AllowAutoRedirect = false,
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                    CookieContainer = cookie,
                    UseProxy = true
                };

                // A certificate is attached only in Manual mode and only when one is set.
                // Automatic mode adds nothing here.
                if (ClientCertificateOption == ClientCertificateOption.Manual && ClientCertificate != null)
                {
                    handler.SslOptions = new System.Net.Security.SslClientAuthenticationOptions()
                    {
                        ClientCertificates = new X509CertificateCollection
                        {
                            ClientCertificate
                        }
                    };

                    // Returns the configured certificate whatever the server requests, ignoring
                    // every callback argument.
                    handler.SslOptions.LocalCertificateSelectionCallback = (_, _, _, _, _) => ClientCertificate;
                }

                // SocketsHttpHandler does not consult ServicePointManager. A callback present when
                // the clients are built is bridged in, and the lambda reads the static property
                // again on each validation.
                if (System.Net.ServicePointManager.ServerCertificateValidationCallback != null)
                {
                    handler.SslOptions.RemoteCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => { return System.Net.ServicePointManager.ServerCertificateValidationCallback(sender, certificate, chain, sslPolicyErrors); };
                }

                // The normal client gets the timeout given to the constructor. The second one has
                // no timeout, for calls that are given a cancellation token instead.
                var preAuthenticationHandler = new PreAuthenticationHandler(handler, preAuthenticationProxy, TimeSpan.FromSeconds(timeout));
                // Both handlers wrap the same SocketsHttpHandler, so the timed and untimed clients
                // share connections and cookies.
                var noTimeOutPreAuthenticationHandler = new PreAuthenticationHandler(handler, preAuthenticationProxy, System.Threading.Timeout.InfiniteTimeSpan);

                client_private = new HttpClient(preAuthenticationHandler);
                no_timeout_client_private = new HttpClient(noTimeOutPreAuthenticationHandler);
            }
        }

        /// <summary>
        /// Chooses the client by whether a token was passed. Timeouts and cancellations are turned
        /// into TryGoOfflineException.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsynchronously(HttpRequestMessage request, CancellationToken? cancellationToken = null)
        {
            try
            {
                if (cancellationToken == null)
                {
                    // No token given: the client with the constructor timeout (default 100
                    // seconds) is used.
                    return await Client.SendAsync(request).ConfigureAwait(false);
                }
                else
                {
                    // Any token, even CancellationToken.None wrapped in the nullable, selects the
                    // client without a timeout, so the call lasts until the token fires or the
                    // server answers.
                    return await NoTimeoutClient.SendAsync(request, cancellationToken.Value).ConfigureAwait(false);
                }
            }
            catch (TaskCanceledException ex)
            {
                // Timeouts and token cancellations alike surface as TryGoOfflineException, never
                // as TaskCanceledException.
                throw ToTryGoOfflineException(ex);
            }
            catch (Exception ex) when (ex.InnerException is TaskCanceledException innerException)
            {
                // Also catches wrappers whose immediate inner exception is a cancellation. Deeper
                // nesting is not unwrapped and propagates as is.
                throw ToTryGoOfflineException(innerException);
            }
        }

        /// <summary>
        /// True only when both an access token and a refresh token are stored.
        /// </summary>
        public bool HasOAuthTokens => tokenStore.HasAccessToken && tokenStore.HasRefreshToken;

        /// <summary>
        /// Starts the device authorization grant by asking the device endpoint for a device code
        /// and verification URI. InitLoginOauth must have run first, since the endpoint comes from
        /// OAuthDiscovery.
        /// </summary>
        public async Task<DeviceAuthorizationModel> GetVerificationUri(CancellationToken cancel, string loginHintLocal, bool isWindowsAuth)
        {
            using (var request = new DeviceAuthorizationRequest())
            {
                request.Address = OAuthDiscovery.DeviceAuthorizationEndpoint;
                // The openid scope requests an identity token; offline_access requests the refresh
                // token that TrySilentReconnect relies on.
                request.Scope = "openid offline_access";
                request.ClientId = GetOpenIdDictClientId();
                // The client id goes in the form body, and no secret is sent.
                request.ClientCredentialStyle = ClientCredentialStyle.PostBody;

                var response = await Client.RequestDeviceAuthorizationAsync(request, cancel);

                if (response.IsError)
                {
                    // Throws OAuthAuthenticationException listing whichever of the named response
                    // properties have values.
                    throw CreateAuthenticationException(response, null, nameof(DeviceAuthorizationResponse.HttpStatusCode), nameof(DeviceAuthorizationResponse.HttpErrorReason), nameof(DeviceAuthorizationResponse.Error), nameof(DeviceAuthorizationResponse.ErrorType), nameof(DeviceAuthorizationResponse.ErrorDescription));
                }

                // Bundles what polling and validation need next: the complete verification URI,
                // device code, client id, version, platform, hint and the Windows flag.
                return new DeviceAuthorizationModel(response.VerificationUriComplete, response.DeviceCode, request.ClientId, clientVersion, clientPlatform, loginHintLocal, isWindowsAuth);
            }
        }


        public async Task InitLoginOauth(CancellationToken cancel = default, string address = null)
        {
            // Without an address, discovery uses the base address with its last four characters
            // removed, so the base must be at least four characters long. The policy does not
            // require HTTPS.
            OAuthDiscovery = await Client.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest
            {
                Address = address ?? baseAddress.Substring(0, baseAddress.Length - 4),
                Policy = { RequireHttps = false }
            }, cancel);

            // Failure leaves OAuthDiscovery holding the error response and throws, so later OAuth
            // calls find no usable endpoints.
            if (OAuthDiscovery.IsError)
            {
                throw CreateAuthenticationException(OAuthDiscovery, null, nameof(OAuthDiscovery.HttpStatusCode), nameof(OAuthDiscovery.HttpErrorReason), nameof(OAuthDiscovery.Error), nameof(OAuthDiscovery.ErrorType));
            }
        }

        /// <summary>
        /// Loads discovery, stores the tokens supplied by the caller and tries a silent refresh. If
        /// that fails, it starts a device authorization, validates it or opens the browser, then
        /// polls for tokens.
        /// </summary>
        public async Task<OAuthTokens> LoginOAuth(CancellationToken cancel, int pollingDelay, OAuthTokens tokens, string loginHintParam, bool isWindowsAuth)
        {
            LogDebug("[API-Wrapper] Beginning Login OAuth process");
            await InitLoginOauth(cancel);
            // The caller's tokens are stored first, so TrySilentReconnect can try their refresh
            // token before any interactive step.
            tokenStore.SetTokens(tokens);

            // A non-null result means the refresh token still works, and the stored tokens are
            // returned without user interaction.
            var sessionRestored = await TrySilentReconnect(cancel);
            if (sessionRestored != null)
            {
                return sessionRestored;
            }

            LogDebug("[API-Wrapper] No refresh token provided or provided one is invalid. Get verification uri...");

            // Trimmed so that a hint with stray spaces still matches the user name in the token
            // later.
            var trimmedLoginHint = loginHintParam?.Trim();
            var deviceResponse = await GetVerificationUri(cancel, trimmedLoginHint, isWindowsAuth);

            // Windows authentication is tried first. Pre-authentication with direct access is used
            // only when Windows authentication is off, and the browser otherwise.
            if (isWindowsAuth)
            {
                LogDebug("[API-Wrapper] Is windows auth! Validating...");

                var isValid = await ValidateWindowsAuthentication(deviceResponse, cancel);
                if (!isValid)
                {
                    throw new InvalidCredentialException(MsgResources.CouldNotConnectCurrentUserToDVLS);
                }
            }
            else if (preAuthenticationProxy.UsePreAuthentication && preAuthenticationProxy.DirectAccess)
            {
                LogDebug("[API-Wrapper] PreAuthentication with direct access as login...");

                var isValid = await ValidatePreAuthDirectAccessAuthentication(deviceResponse, cancel);
                if (!isValid)
                {
                    throw new InvalidCredentialException(MsgResources.CouldNotConnectCurrentUserToDVLS);
                }
            }
            else
            {
                LogDebug("[API-Wrapper] Open browser to login...");
                // Opens the complete verification URI. Completion is detected only by the polling
                // in WaitForTokenResponse.
                ShowLoginWindow(deviceResponse.VerificationUriComplete);
            }

            // Stored for WaitForTokenResponse, which compares it with the user name in the issued
            // access token.
            if (string.IsNullOrEmpty(trimmedLoginHint) == false)
            {
                loginHint = trimmedLoginHint;
            }

            // Polls every pollingDelay seconds until the user approves, an error arrives or cancel
            // is set.
            return await WaitForTokenResponse(deviceResponse, cancel, pollingDelay);
        }

        private string GetOpenIdDictClientId()
        {
            // Picks the client whose ApplicationSource text equals the product string exactly,
            // with case sensitivity. When none matches, a fixed default entry is used.
            return OpenIdClientId.GetEnumerator().FirstOrDefault(client => client.ApplicationSource.ToString().Equals(clientProduct))?.Name ?? OpenIdClientId.RDM.Name;
        }

        private async Task<bool> ValidateWindowsAuthentication(DeviceAuthorizationModel deviceResponse, CancellationToken cancellationToken)
        {
            // Redirects are not followed, so the 302 and its Location header can be inspected
            // directly.
            var responseResult = await Client.GetAsync(deviceResponse.VerificationUriComplete, cancellationToken);
            if (responseResult.StatusCode != HttpStatusCode.Found)
            {
                return false;
            }

            // A redirect ending in "login-success" means the Windows identity was accepted with no
            // further step.
            if (GetLocation(responseResult).PathAndQuery.EndsWith("login-success", StringComparison.Ordinal))
            {
                return true;
            }

            // Any other redirect target opens in the browser and still counts as valid, leaving
            // the token polling to decide the outcome.
            ShowLoginWindow(GetLocation(responseResult).AbsoluteUri);
            return true;
        }

        private async Task<bool> ValidatePreAuthDirectAccessAuthentication(DeviceAuthorizationModel deviceResponse, CancellationToken cancellationToken)
        {
            var responseResult = await Client.GetAsync(deviceResponse.VerificationUriComplete, cancellationToken);
            // Stricter than the Windows path: only a 302 whose Location ends in "login-success"
            // counts, and no browser is opened.
            if (responseResult.StatusCode != HttpStatusCode.Found || !GetLocation(responseResult).PathAndQuery.EndsWith("login-success", StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        private static void ShowLoginWindow(string url)
        {
            // Delegates to ProcessManager.OpenBrowser. The call returns without waiting for the
            // user.
            ProcessManager.OpenBrowser(url);
        }


        public async Task LogoutOAuth()
        {
            // Builds the end-session URL with the stored identity token as the hint and the
            // issuer, passed through EnsureTraillingString, as the post-logout redirect.
            var logoutUrl = new RequestUrl(OAuthDiscovery.EndSessionEndpoint).CreateEndSessionUrl(tokenStore.IdentityToken, OAuthDiscovery.Issuer.EnsureTraillingString("/"));
            try
            {
                var response = await Client.GetAsync(logoutUrl);
                // Only a 302 counts as a completed logout. Any other status throws with the
                // response body as the message.
                if (response.StatusCode != HttpStatusCode.Found)
                {
                    throw new OAuthAuthenticationException(await response.Content.ReadAsStringAsync());
                }
            }
            catch (AggregateException e)
            {
                // An AggregateException is unwrapped to its innermost cause before being thrown,
                // so callers see the real error.
                throw e.GetBaseException();
            }

            // Tokens are cleared only after the server confirmed the logout. On a throw they stay
            // stored.
            tokenStore.ClearTokens();
        }

        /// <summary>
        /// Refreshes the tokens once under the semaphore and returns the stored set, or null when
        /// there is no refresh token or the server refuses it.
        /// </summary>
        public async Task<OAuthTokens> TrySilentReconnect(CancellationToken cancel)
        {
            if (!string.IsNullOrEmpty(tokenStore.RefreshToken))
            {
                // Captured before waiting, so that after the wait it can tell whether another
                // caller already refreshed.
                var originalRefreshToken = tokenStore.RefreshToken;
                await silentReconnectSemaphore.WaitAsync(cancel);
                try
                {
                    // For example, two requests get a 401 holding refresh token R1. The first
                    // stores R2, and the second, once through the semaphore, sees R2 differ from
                    // R1 and returns the stored tokens without spending R2.
                    if (tokenStore.RefreshToken != null && tokenStore.RefreshToken != originalRefreshToken)
                    {
                        return tokenStore.GetTokens();
                    }

                    LogDebug("[API-Wrapper] Refresh Token provided. Try to restore session.");
                    var refreshTokenRequest = new RefreshTokenRequest
                    {
                        Method = HttpMethod.Post,
                        ClientId = GetOpenIdDictClientId(),
                        RefreshToken = tokenStore.RefreshToken,
                        RequestUri = new Uri(OAuthDiscovery.TokenEndpoint, UriKind.Absolute),
                        ClientCredentialStyle = ClientCredentialStyle.PostBody,
                    };

                    // clientVersion travels as an extra form field beside the standard refresh
                    // parameters.
                    refreshTokenRequest.Parameters.Add("clientVersion", clientVersion);
                    var tokenResponse = await Client.RequestRefreshTokenAsync(refreshTokenRequest, cancel);

                    // A reply counts as success only when it has no error and carries a non-empty
                    // access token.
                    if (!tokenResponse.IsError && !string.IsNullOrEmpty(tokenResponse.AccessToken))
                    {
                        LogDebug("[API-Wrapper] Session restored.");
                        var tokens = new OAuthTokens
                        {
                            AccessToken = tokenResponse.AccessToken,
                            RefreshToken = tokenResponse.RefreshToken,
                            IdentityToken = tokenResponse.IdentityToken
                        };
                        // Stored before returning, so requests built from now on use the new
                        // access token.
                        tokenStore.SetTokens(tokens);
                        return tokenStore.GetTokens();
                    }

                    // On failure the stored tokens stay as they were, and null is returned once
                    // the semaphore is released.
                    LogDebug($"[API-Wrapper] Session can't be restored. (Error={tokenResponse.Error} - ErrorDescription={tokenResponse.ErrorDescription})");
                }
                finally
                {
                    // Released in finally, so a throwing request or a cancellation cannot leave
                    // later reconnects blocked.
                    silentReconnectSemaphore.Release();
                }
            }

            return null;
        }

        /// <summary>
        /// Polls the token endpoint with the device code until the user approves, then stores and
        /// returns the tokens. Cancellation observed at the top of the loop returns null.
        /// </summary>
        public async Task<OAuthTokens> WaitForTokenResponse(DeviceAuthorizationModel deviceResponse, CancellationToken cancel, int pollingDelay = 5)
        {
            while (true)
            {
                if (cancel.IsCancellationRequested)
                {
                    // The hint is cleared so it cannot be applied to a later login.
                    loginHint = null;
                    return null;
                }

                using (var deviceTokenRequest = new DeviceTokenRequest())
                {
                    deviceTokenRequest.Address = OAuthDiscovery.TokenEndpoint;
                    deviceTokenRequest.ClientId = GetOpenIdDictClientId();
                    deviceTokenRequest.DeviceCode = deviceResponse.DeviceCode;
                    deviceTokenRequest.ClientCredentialStyle = ClientCredentialStyle.PostBody;

                    var tokenResponse = await Client.RequestDeviceTokenAsync(deviceTokenRequest, cancel);
                    // authorization_pending means the user has not finished, so it waits
                    // pollingDelay seconds (5 gives 5000 ms) and polls again. Any other error ends
                    // the loop below.
                    if (tokenResponse != null && tokenResponse.IsError && tokenResponse.Error == "authorization_pending")
                    {
                        // A cancellation during this wait throws TaskCanceledException instead of
                        // returning null.
                        await Task.Delay(pollingDelay * 1000, cancel);
                        continue;
                    }

                    if (tokenResponse.IsError)
                    {
                        LogDebug("[API-Wrapper] Error during OAuth process.");
                        loginHint = null;
                        throw CreateAuthenticationException(tokenResponse, null, nameof(TokenResponse.HttpStatusCode), nameof(TokenResponse.HttpErrorReason), nameof(TokenResponse.Error), nameof(TokenResponse.ErrorType), nameof(TokenResponse.ErrorDescription));
                    }

                    var isValidUser = true;
                    if (!string.IsNullOrEmpty(loginHint))
                    {
                        // The hint must equal the user name taken from the access token, ignoring
                        // case. It is consumed here either way.
                        isValidUser = loginHint.Equals(TokenUtils.GetUsernameFromToken(tokenResponse.AccessToken), StringComparison.OrdinalIgnoreCase);
                        loginHint = null;
                    }

                    if (!isValidUser)
                    {
                        LogDebug("[API-Wrapper] User invalid");
                        // Nothing is stored when the user does not match, so earlier tokens in the
                        // store are left as they were.
                        throw new OAuthAuthenticationException("The provided username does not match the expected username.");
                    }

                    LogDebug("[API-Wrapper] Token receive and return to client");
                    var tokens = new OAuthTokens
                    {
                        AccessToken = tokenResponse.AccessToken,
                        RefreshToken = tokenResponse.RefreshToken,
                        IdentityToken = tokenResponse.IdentityToken,
                    };
                    // Stored, then re-read from the store, so the caller gets what the store
                    // holds.
                    tokenStore.SetTokens(tokens);
                    return tokenStore.GetTokens();
                }
            }
        }

        /// <summary>
        /// Builds a message from the optional text plus one "Name: value," line for each named
        /// property with a non-blank value. The response's Exception becomes the inner exception.
        /// </summary>
        private static OAuthAuthenticationException CreateAuthenticationException(ProtocolResponse response, string message, params string[] properties)
        {
            void AppendIfHasValue(StringBuilder builder, string label, string value)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                builder?.AppendLine($"{label}: {value},");
            }

            var stringBuilder = new StringBuilder();
            // A blank message adds nothing, so the text starts directly with the property lines.
            stringBuilder = string.IsNullOrWhiteSpace(message) ? stringBuilder : stringBuilder.AppendLine(message);

            var responseType = response.GetType();
            foreach (var propertyName in properties)
            {
                // Properties are read by reflection, so each name must be a public property of the
                // runtime type, which nameof at the call sites provides. For example,
                // HttpStatusCode 400 gives "HttpStatusCode: BadRequest,".
                AppendIfHasValue(stringBuilder, propertyName, responseType.GetProperty(propertyName).GetValue(response)?.ToString());
            }

            return new OAuthAuthenticationException(stringBuilder.ToString(), response.Exception);
        }

        /// <summary>
        /// Returns at most maxLength characters from the stream. A single Read may return fewer
        /// even when more remain, and disposing the reader also disposes the stream.
        /// </summary>
        private static string GetPartialContentAsString(Stream content, int maxLength)
        {
            using (var reader = new StreamReader(content))
            {
                var buffer = new char[maxLength];
                var charsRead = reader.Read(buffer, 0, maxLength);
                return new string(buffer, 0, charsRead);
            }
        }

        #endregion private methods
    }
}
