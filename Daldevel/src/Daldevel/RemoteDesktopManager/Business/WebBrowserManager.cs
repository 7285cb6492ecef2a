/*
 * Provides static helpers for the embedded web browser: a shared HttpClient created on first use,
 * WebRequest helpers that read, probe or upload web resources, and builders of auto-login
 * JavaScript for an Android WebView. GetAutoLoginJavaScript chooses the desktop or mobile control
 * ids of an IWebConnection and asks GetItemLoginJavascript for one snippet per field (username,
 * password, domain, OTP). It can add a submit snippet, then wraps everything in a script that
 * defines the DOM helper functions those snippets call. The script reads and writes per-field
 * flags through RDM.GetCookie and RDM.SetCookie, so a later run skips fields an earlier run
 * already filled. ReadBytesFromWebIfModifiedSince relies on IsResourceModified, which sends a
 * conditional request and returns the response even for HTTP error statuses.
 */
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using System.IO;
using Daldevel.RemoteDesktopManager.Properties;
using System.Net;
using Android.Widget;
using Android.Webkit;
using Daldevel.Utils;
using System.Net.Http;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Static helper class whose only state is the cached httpClient field; every other member
    /// works from its arguments.
    /// </summary>
    public static class WebBrowserManager
    {
        #region Members

        /// <summary>
        /// Backing field for HttpClient: set on the first read of that property and kept
        /// afterwards, since nothing shown resets it.
        /// </summary>
        static HttpClient httpClient;

        /// <summary>
        /// Control type names passed as controlType to GetItemLoginJavascript. In its generic
        /// branch each one becomes the prefix of a JavaScript flag, e.g. "domain" gives domainSet,
        /// which must match a variable declared at the top of the script from
        /// GetAutoLoginJavaScript.
        /// </summary>
        const string CONTROL_TYPE_USERNAME = "username";
        const string CONTROL_TYPE_PASSWORD = "password";
        const string CONTROL_TYPE_DOMAIN   = "domain";
        const string CONTROL_TYPE_OTP      = "otp";

        #endregion

        #region Methods

        /// <summary>
        /// The first read builds a client through CreateHttpClient and stores it. Every later read
        /// returns that same instance.
        /// </summary>
        public static HttpClient HttpClient
        {
            get
            {
                return httpClient ?? (httpClient = CreateHttpClient());
            }
        }

        /// <summary>
        /// Returns a new client on each call, built on a handler from ProxyManager. Callers that
        /// want the shared instance read HttpClient instead.
        /// </summary>
        public static HttpClient CreateHttpClient()
        {
            return new HttpClient(ProxyManager.CreateProxyHttpClientHandler());
        }
        /// <summary>
        /// Strips one leading '+' or '-' and keeps only the text before the first ';'. For example,
        /// "+abc;def" becomes "abc" and "xyz" is returned as is. Null or empty input comes back
        /// unchanged.
        /// </summary>
        public static string ExtractUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            // Only one sign character is removed, so "--x" becomes "-x".
            if (url.StartsWith("+") || url.StartsWith("-"))
            {
                url = url.Substring(1);
            }

            if (!url.Contains(";"))
            {
                return url;
            }
            // Split always returns at least one element here, so the result is the text before the
            // first ';'. That text is empty when the value begins with ';'.
            return url.Split(';').FirstOrDefault();
        }


        /// <summary>
        /// Finds the connection holding the OTP secret by searching the private vault for
        /// password-vault entries that match OTPPrivateVaultSearchString. If nothing is found, the
        /// user is asked whether to pick another entry. The result is null if the user declines;
        /// otherwise it is whatever the selection dialog returns.
        /// </summary>
        public static Connection FindOTPPrivateVaultSearch(IWebConnection webConnection)
        {
            Connection returnValue = null;
            string searchString = webConnection.OTPPrivateVaultSearchString;

            //Look for a private vault with 2FA
            string otpConnectionId = PrivateConnectionManager.FindConnectionIDByName(new PrivateVaultSearchParameter()
            {
                SearchString = searchString,
                ConnectionTypes = new[] { ConnectionType.PasswordVault }
            })?
            .GetConnectionID(false, false);

            // A blank id, or the text of Guid.Empty, counts as not found and leads to the question
            // dialog.
            if (string.IsNullOrWhiteSpace(otpConnectionId) || otpConnectionId == Guid.Empty.ToString())
            {
                if (UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.UnableToFindThePrivateVaultCredentialXDoYouWantToSelectAnotherCredential, searchString)) == System.Windows.Forms.DialogResult.Yes)
                {
                    // The selection list is limited to password-vault entries whose credentials
                    // use the password manager resolver type.
                    var entries = PrivateConnectionManager.Connections.Where(x => x.ConnectionType == ConnectionType.PasswordVault && x.Credentials.CredentialType == CredentialResolverConnectionType.PasswordManager).ToArray();

                    returnValue = UIService.ShowSelectEntry(entries, false, null);
                }
            }
            else
            {
                // An id was found, so the connection is loaded by that id from the current data
                // source engine.
                returnValue = EngineCurrencyManager.DataSourceEngine.FindConnection(otpConnectionId);
            }
            return returnValue;
        }


        /// <summary>
        /// Decides private browsing in this order: a null connection gives false, the
        /// PrivateSession flag forces true, an explicit Yes or No mode comes next, and any other
        /// mode defers to the global option. Example: PrivateSession false with mode No gives
        /// false, even when the global option is Yes.
        /// </summary>
        public static bool GetPrivateSessionMode(IWebConnection webConnection)
        {
            if (webConnection == null)
                return false;

            // This check comes before the mode switch, so PrivateSession true overrides an
            // explicit No mode.
            if (webConnection.PrivateSession)
                return true;

            switch (webConnection.PrivateSessionMode)
            {
                case WebPrivateSessionMode.Yes:
                    return true;
                case WebPrivateSessionMode.No:
                    return false;
                default:
                    return OptionManager.Options.WebPrivateSessionMode == WebPrivateSessionMode.Yes;
            }
        }
        /// <summary>
        /// Shows one dialog for every auto-fill item marked Prompt, then copies the answered Value
        /// and SecureValue back onto the connection's items, matched by Name. Nothing changes if no
        /// item prompts or the dialog returns null.
        /// </summary>
        public static void ResolveCustomAutoFillSettings(Connection connection)
        {
            if (connection == null)
                return;

            // allItems holds the connection's own item objects, so the copy loop below changes
            // them in place. The final assignment replaces the array with a new one holding those
            // same objects.
            List<WebCustomAutoFillHtmlItem> allItems = new List<WebCustomAutoFillHtmlItem>();
            List<WebCustomAutoFillHtmlItem> promptItems = new List<WebCustomAutoFillHtmlItem>();

            foreach (WebCustomAutoFillHtmlItem item in connection.Web.CustomAutoFillHtmlItems)
            {
                allItems.Add(item);
                if (item.Prompt)
                    promptItems.Add(item);
            }

            if (promptItems.Count > 0)
            {
                WebCustomAutoFillHtmlItem[] returnValues = UIService.ShowWebCustomAutoFillPrompt(promptItems.ToArray());
                if (returnValues == null)
                    return;

                // Answers are matched by Name, so items that share a name all get the first
                // matching answer. An item not marked Prompt changes only if an answer has the
                // same name.
                foreach (WebCustomAutoFillHtmlItem item in allItems)
                {
                    WebCustomAutoFillHtmlItem returnItem = returnValues.FirstOrDefault(i => i.Name == item.Name);
                    if (returnItem != null)
                    {
                        item.Value = returnItem.Value;
                        item.SecureValue = returnItem.SecureValue;
                    }
                }
                connection.Web.CustomAutoFillHtmlItems = allItems.ToArray();
            }
        }
        /// <summary>
        /// Sends a HEAD request and parses the Content-Length header. It returns the size in bytes
        /// on success and 0 for an empty URL or a missing or non-numeric header. If the request
        /// throws, the error is logged silently and it returns -1. A size above int.MaxValue fails
        /// TryParse and also gives 0.
        /// </summary>
        public static int GetWebFileSize(string url)
        {
            if (string.IsNullOrEmpty(url))
                return 0;

            try
            {
                WebRequest request = WebRequest.Create(url);
                // HEAD asks the server for headers only, so no body is downloaded.
                request.Method = "HEAD";
                using (WebResponse webResponse = request.GetResponse())
                {
                    if (int.TryParse(webResponse.Headers.Get("Content-Length"), out int fileSize))
                    {
                        return fileSize;
                    }
                }
                return 0;

            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                // -1 keeps a failed request apart from the 0 that means the size is unknown.
                return -1;
            }
        }

        /// <summary>
        /// Downloads the body only if the resource changed. Returns null for an empty URL or when
        /// IsResourceModified gives no response. For 304, 404 and 403 it returns the status alone;
        /// otherwise it returns the status, the Last-Modified time and the whole body as bytes.
        /// </summary>
        public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            LogManager.LogDebug($@"Web request: {url}", DebugLevel.Info, logIfTimestampEnabled: false);

            ModifiedSinceResponse response = new ModifiedSinceResponse();

            // Network failures such as timeouts are rethrown by IsResourceModified and reach this
            // method's caller. Other exceptions arrive here as a null response.
            HttpWebResponse resp = IsResourceModified(url, lastModifiedUtc);
            if (resp == null)
            {
                return null;
            }

            response.StatusCode = resp.StatusCode;

            // These statuses carry no content worth keeping, so the response is closed and
            // ByteArray and LastModified stay unset.
            if (response.StatusCode == HttpStatusCode.NotModified
                || response.StatusCode == HttpStatusCode.NotFound
                || response.StatusCode == HttpStatusCode.Forbidden)
            {
                resp.Close();
                return response;
            }

            // Any other status, including HTTP error codes other than these three, falls through
            // and has its body read.
            response.LastModified = resp.LastModified;

            using (var stream = resp.GetResponseStream())
            {
                using (var memoryStream = new MemoryStream())
                {
                    // The whole body is buffered in memory before returning.
                    StreamUtils.Copy(stream, memoryStream);
                    response.ByteArray = memoryStream.ToArray();
                }
            }

            return response;
        }

        /// <summary>
        /// Downloads a URL as text. StreamReader detects the encoding from a byte order mark and
        /// otherwise uses UTF-8. Returns null for an empty URL or a null response stream. A
        /// malformed URL or a failed request throws to the caller.
        /// </summary>
        public static string ReadFileContentFromWeb(string filenameUrl)
        {
            if (string.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            // KeepAlive false closes the connection after this single request.
            req.KeepAlive = false;

            using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same download as ReadFileContentFromWeb, but the bytes come back in a MemoryStream. They
        /// are copied because the response stream is disposed when the using blocks exit. The
        /// caller owns and must dispose the returned stream.
        /// </summary>
        public static Stream ReadFileStreamFromWeb(string filenameUrl)
        {
            if (string.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            req.KeepAlive = false;

            using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        StreamUtils.Copy(responseStream, memoryStream);

                        // Rewinds the stream so the caller reads from the first byte, not from the
                        // end where the copy left it.
                        memoryStream.Position = 0;
                        return memoryStream;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uploads content as UTF-8 with PUT and the x-ms-blob-type header set to BlockBlob, the
        /// header Azure Blob Storage uses to create a block blob in one request. Null content makes
        /// Encoding.GetBytes throw.
        /// </summary>
        public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));

            byte[] data = Encoding.UTF8.GetBytes(content);
            request.Method = "PUT";
            // ContentLength must count bytes, not characters: "é" is one character but two UTF-8
            // bytes.
            request.ContentLength = data.Length;
            request.Headers.Add("x-ms-blob-type", "BlockBlob");

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }

            // The caller owns the returned response and disposes it.
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Makes a request to the web server to determine if the resource has been modified
        /// </summary>
        /// <param name="url">The resource download url</param>
        /// <param name="dateTime">The local resource LastModified UTC time</param>
        /// <returns>The web response, with a NotModified status if the resource has not been updated</returns>
        private static HttpWebResponse IsResourceModified(string url, DateTime dateTime)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            try
            {
                LogManager.LogDebug($@"Web request: {url}", DebugLevel.Info, logIfTimestampEnabled: false);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));

                // DateTime.MinValue means there is no local copy, so no If-Modified-Since header
                // is sent and the server returns the full resource.
                if (dateTime != DateTime.MinValue)
                {
                    request.IfModifiedSince = dateTime;
                }

                // The 5000 ms timeout raises a WebException with status Timeout, which the handler
                // below rethrows.
                request.Timeout = 5000;

                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // GetResponse throws for 304 and for 4xx/5xx statuses. These arrive as
                // ProtocolError with the response attached, so they are returned as ordinary
                // responses. Other WebException statuses, such as timeouts or name resolution
                // failures, are rethrown.
                if (e.Status != WebExceptionStatus.ProtocolError)
                {
                    throw;
                }

                return (HttpWebResponse)e.Response;
            }
            catch (Exception ex)
            {
                // Any other exception, for example UriFormatException from a malformed URL, is
                // logged and becomes null. A WebException rethrown above does not reach this
                // block, because a catch block does not handle exceptions thrown from a sibling
                // catch.
                LogManager.LogSilentError(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the value of the input with id identifierId and, when autoSubmit is true, clicks
        /// the element with id identifierNext. Backslashes are doubled before quotes are escaped;
        /// the reverse order would double the backslash just added before each quote. Example:
        /// O'Neil becomes O\'Neil. A null username becomes an empty value.
        /// </summary>
        public static void ExecuteFillGoogleApiUsername(WebView webview, string username, bool autoSubmit)
        {
            string script = @"javascript:document.getElementsByTagName('input').identifierId.value = '" + username?.Replace("\\", "\\\\").Replace("'", "\\'") + "';";
            if (autoSubmit)
            {
                script += @"document.getElementById('identifierNext').click();";
            }

            // The null callback means the script's result is ignored.
            webview.EvaluateJavascript(script, null);
        }

        /// <summary>
        /// Builds the full auto-login script for a web connection, or returns null when
        /// webConnection is null or no field snippet was produced. The connection argument supplies
        /// the OTP secret when OTPCredentialId is empty.
        /// </summary>
        public static string GetAutoLoginJavaScript(IWebConnection webConnection, bool autoSubmit, Connection connection)
        {
            if (webConnection == null)
                return null;

            string formId    = webConnection.FormId;
            string userNameControlId  = webConnection.UserNameControlId;
            string passwordControlId  = webConnection.PasswordControlId;
            string domainControlId    = webConnection.DomainControlId;
            string submitControlId    = webConnection.SubmitControlId;
            string otpControlId       = webConnection.OTPControlId;

            // If either the mobile username id or the mobile password id is set, every mobile id
            // replaces its desktop counterpart, even when the mobile form, domain or submit id is
            // blank. The OTP id is handled separately below.
            if (!string.IsNullOrEmpty(webConnection.MobileUserNameControlId) || !string.IsNullOrEmpty(webConnection.MobilePasswordControlId))
            {
                formId = webConnection.MobileFormId;
                userNameControlId = webConnection.MobileUserNameControlId;
                passwordControlId = webConnection.MobilePasswordControlId;
                domainControlId   = webConnection.MobileDomainControlId;
                submitControlId   = webConnection.MobileSubmitControlId;
            }

            // The OTP id falls back to the mobile one only when the desktop OTP id is empty, so a
            // desktop OTP id wins even in mobile mode.
            if (string.IsNullOrEmpty(otpControlId) && !string.IsNullOrEmpty(webConnection.MobileOTPControlId))
            {
                otpControlId = webConnection.MobileOTPControlId;
            }

            // Each snippet is empty when its control id or its value is empty, so that field is
            // left out of the script.
            string userNameScript = GetItemLoginJavascript(userNameControlId, webConnection.WebBrowserUserName, formId, "Text", CONTROL_TYPE_USERNAME);
            string passwordScript = GetItemLoginJavascript(passwordControlId, webConnection.WebBrowserPassword, formId, CONTROL_TYPE_PASSWORD, CONTROL_TYPE_PASSWORD);

            // For an IDracConnection the password is also written to a control with id or name
            // credential, appended after the regular password snippet. Both snippets share the
            // passwordSet flag, so the second runs only if the first did not set it.
            if (webConnection is IDracConnection)
            {
                passwordScript += @" " + GetItemLoginJavascript("credential", webConnection.WebBrowserPassword, formId, CONTROL_TYPE_PASSWORD, CONTROL_TYPE_PASSWORD);
            }

            string domainScript = GetItemLoginJavascript(domainControlId, webConnection.WebBrowserDomain, formId, "text", CONTROL_TYPE_DOMAIN);
            string otpScript = string.Empty;
            // An OTP code is generated only when an OTP control id exists. The secret comes from
            // the OTPCredentialId connection when that id is set, and otherwise from the
            // connection argument.
            if (!string.IsNullOrEmpty(otpControlId))
            {
                Connection otpConnection;
                if (!string.IsNullOrEmpty(webConnection.OTPCredentialId))
                {
                    otpConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(webConnection.OTPCredentialId);
                }
                else
                {
                    otpConnection = connection;
                }
                

                OtpResult result = OtpHelper.Generate(otpConnection, true, true, null);
                // A null result or any status other than Ok leaves otpScript empty, so the OTP
                // field is skipped without a message.
                if (result != null && result.Status == OTPResultStatus.Ok)
                {
                    otpScript = GetItemLoginJavascript(otpControlId, result.Code, formId, "text", CONTROL_TYPE_OTP);
                }
            }

            // With no field snippet there is nothing to fill, so no script is returned even when a
            // submit control is configured.
            if (string.IsNullOrEmpty(userNameScript) && string.IsNullOrEmpty(passwordScript) && string.IsNullOrEmpty(domainScript) && string.IsNullOrEmpty(otpScript))
            {
                return null;
            }

            string submitScript = string.Empty;
            // A named submit control is clicked by id, or else by name within the form, first in
            // the main document and then inside frames and iframes. Both blocks need the username
            // or password to be set and no earlier submit.
            if (!string.IsNullOrEmpty(submitControlId) && (submitControlId.ToUpper() != "[ENTER]" && submitControlId.ToUpper() != "[SUBMIT]") && autoSubmit)
            {
                submitScript =
                    $@"
  if ((passwordSet == true || usernameSet == true) && submitDone != true)
  {{
    submitDone = ProcessSubmitById(document, '{submitControlId}', '{formId}')
  }}

  if ((passwordSet == true || usernameSet == true) && submitDone != true)
  {{
    submitDone = ProcessFramesSubmitById('{submitControlId}', '{formId}')
  }}
";
            }
            // The [ENTER] and [SUBMIT] markers, in any case, click the first accepted type=submit
            // element. Inputs are tried before buttons in the main document, then the same order
            // inside frames.
            if (string.IsNullOrEmpty(submitScript) && autoSubmit && !string.IsNullOrEmpty(submitControlId))
            {
                if (submitControlId.ToUpper() == "[ENTER]" || submitControlId.ToUpper() == "[SUBMIT]")
                {
                    submitScript =
                        $@"
  if (passwordSet == true || usernameSet == true)
  {{
    if (submitDone != true)
    {{
        submitDone = ProcessSubmitByTagName(document, 'input', '{formId}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessSubmitByTagName(document, 'button', '{formId}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessFramesSubmitByTagName('input', '{formId}')
    }}

    if (submitDone != true)
    {{
        submitDone = ProcessFramesSubmitByTagName('button', '{formId}')
    }}
  }}
";
                }
            }

            // The script loads five flags from cookies through the RDM object, defines its
            // helpers, runs all snippets inside one try block that logs errors through RDM, then
            // stores the flags back. A later run of the script then skips fields already filled
            // and avoids a second submit. Braces are doubled because this is an interpolated
            // string, so each {{ becomes one { in the JavaScript.
            return $@"javascript: {{ 
var usernameSet = RDM.GetCookie('usernameSet') == 'true';
var domainSet   = RDM.GetCookie('domainSet')  == 'true';
var passwordSet = RDM.GetCookie('passwordSet') == 'true';
var submitDone  = RDM.GetCookie('submitDone')  == 'true';
var otpSet  = RDM.GetCookie('otpSet')  == 'true';
 
var EMPTY_STRING = '';

var IS_DEBUG = false;

function Click(element)
{{
    if(element)
    {{
        var eventObj = new MouseEvent('click',
        {{
            bubbles: true,
            cancelable: true
        }});

        element.dispatchEvent(eventObj);
    }}
}}

function DebugAlert(message)
{{
    if (IS_DEBUG)
    {{
        alert(message);
    }}
}}

function ToLowerCase(item)
{{
  if (item === null) {{ return EMPTY_STRING }}

  if (item === undefined) {{ return EMPTY_STRING }}

  return item.toLowerCase();
}}

function SetElementValue(element, value)
{{
  element.value = value; 
  try {{element.setAttribute('value', value);}} catch(err){{}}
  try {{element.onchange();                  }} catch(err){{}}
  element.background += '#ADD8E6';
}}

function GetframeDocument(frame_object) 
{{
  var frameDoc = frame_object.contentDocument ? frame_object.contentDocument : frame_object.contentWindow.document;

  if (frameDoc !== null && frameDoc !== undefined)
  {{
    return frameDoc;
  }}

  try
  {{
    var frameDoc2 = frame_object.window.contentDocument ? frame_object.window.contentDocument : frame_object.window.document;

    if (frameDoc2 !== null && frameDoc2 !== undefined)
    {{
      return frameDoc2;
    }}
  }}
  catch(err)
  {{
  }}

  return undefined;
}}

function ShowAttributes(title, item)
{{
  var message = EMPTY_STRING;
  for (i = 0; i < item.attributes.length; i++)
  {{
    message = message + item.attributes[i].name + '=' + item.getAttribute(item.attributes[i].name) + ', ';
  }}
  alert(title+' : '+message);
}}

function ValidateElement(element, formId)
{{
  try
  {{
    if (formId == EMPTY_STRING)
    {{
      return true;
    }}

    if (element !== null && (ToLowerCase(element.tagName) == 'input' || ToLowerCase(element.tagName) == 'span'))
    {{
      var elementType = element.getAttribute('type');
      if (ToLowerCase(elementType) == 'hidden')
      {{
        return false;
      }}
    }}

    while (element !== null)
    {{
      if ( (ToLowerCase(element.id) == ToLowerCase(formId) || ToLowerCase(element.name) == ToLowerCase(formId) )
            && ToLowerCase(element.tagName) == 'form')
      {{
         return true;
      }}

      element = element.parentElement;
    }}
  }}
  catch(err)
  {{
  }}

  return false;
}}

function ProcessUserNameByClassName(oneDocument, usernameValue, formid)
{{
  var elementsByClassName = oneDocument.getElementsByClassName('input');
  for (i = 1; i < elementsByClassName.length; i++)
  {{
    try
    {{
      var element = elementsByClassName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {{
        var usernamePosition = i - 1;
        if (ValidateElement(elementsByClassName[usernamePosition], formid) === true)
        {{
          SetElementValue(elementsByClassName[usernamePosition], usernameValue);
          try {{
            elementsByClassName[usernamePosition].dispatchEvent(new Event('input', {{'bubbles': true}}));
            elementsByClassName[usernamePosition].dispatchEvent(new Event('change', {{'bubbles': true}}));
          }} catch(err) {{}}
          return true;
        }}
      }}
    }}
    catch(err)
    {{
      continue;
    }}
  }}
  return false;
}}

function ProcessUserNameByTagName(oneDocument, usernameValue, formid)
{{
  var elementsByTagName = oneDocument.getElementsByTagName('input');
  for (i = 1; i < elementsByTagName.length; i++)
  {{
    try
    {{
      var element = elementsByTagName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {{
        var usernamePosition = i - 1;
        if (ValidateElement(elementsByTagName[usernamePosition], formid) === true)
        {{
          SetElementValue(elementsByTagName[usernamePosition], usernameValue);
          try {{
            elementsByTagName[usernamePosition].dispatchEvent(new Event('input', {{'bubbles': true}}));
            elementsByTagName[usernamePosition].dispatchEvent(new Event('change', {{'bubbles': true}}));
          }} catch(err) {{}}
          return true;
        }}
      }}
    }}
    catch(err)
    {{
      continue;
    }}
  }}
  return false;
}}

function ProcessFramesPassword(passwordValue, formId)
{{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {{
    try
    {{
      if (ProcessPasswordByTagName(GetframeDocument(frames[frameNo]), passwordValue, formId) === true)
      {{
        return true;
      }}

      if (ProcessPasswordByClassName(GetframeDocument(frames[frameNo]), passwordValue, formId) === true)
      {{
        return true;
      }}
    }}
    catch (err)
    {{
    }}
  }}

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {{
    try
    {{
      if (ProcessPasswordByTagName(GetframeDocument(frames[iFrameNo]), passwordValue, formId) === true)
      {{
        return true;
      }}

      if (ProcessPasswordByClassName(GetframeDocument(frames[iFrameNo]), passwordValue, formId) === true)
      {{
        return true;
      }}
    }}
    catch (err)
    {{
    }}
  }}

  return false;
}}

function ProcessFramesSubmitById(controlId, formid)
{{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {{
    try
    {{
      if (ProcessSubmitById(GetframeDocument(frames[frameNo]), controlId, formid) === true)
      {{
        return true;
      }}
    }}
    catch (err)
    {{
    }}
  }}

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {{
    try
    {{
      if (ProcessSubmitById(GetframeDocument(frames[iFrameNo]), controlId, formid) === true)
      {{
        return true;
      }}
    }}
    catch (err)
    {{
    }}
  }}

  return false;
}}

function ProcessFramesSubmitByTagName(tagName, formid)
{{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {{
    try
    {{
      if (ProcessSubmitByTagName(GetframeDocument(frames[frameNo]), tagName, formid) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {{
    try
    {{
      if (ProcessSubmitByTagName(GetframeDocument(frames[iFrameNo]), tagName, formid) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  return false;
}}

function ProcessFramesUserName(usernameValue, formId)
{{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {{
    try
    {{
      if (ProcessUserNameByTagName(GetframeDocument(frames[frameNo]), usernameValue, formId) === true)
      {{
        return true;
      }}

      if (ProcessUserNameByClassName(GetframeDocument(frames[frameNo]), usernameValue, formId) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {{
    try
    {{
      if (ProcessUserNameByTagName(GetframeDocument(frames[iFrameNo]), usernameValue, formId) === true)
      {{
        return true;
      }}

      if (ProcessUserNameByClassName(GetframeDocument(frames[iFrameNo]), usernameValue, formId) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  return false;
}}

function ProcessFramesValueById(controlId, controlValue, formid)
{{
  var frames = document.getElementsByTagName('frame');
  for (frameNo = 0; frameNo < frames.length; frameNo++)
  {{
    try
    {{
      if (ProcessValueById(GetframeDocument(frames[frameNo]), controlId, controlValue, formid) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  frames = document.getElementsByTagName('iframe');
  for (iFrameNo = 0; iFrameNo < frames.length; iFrameNo++)
  {{
    try
    {{
      if (ProcessValueById(GetframeDocument(frames[iFrameNo]), controlId, controlValue, formid) === true)
      {{
        return true;
      }}
    }}
    catch(err)
    {{
    }}
  }}

  return false;
}}

function ProcessPasswordByClassName(oneDocument, passwordValue, formid)
{{
  var elementsByClassName = oneDocument.getElementsByClassName('input');     
  for (i = 0; i < elementsByClassName.length; i++)
  {{
    try
    {{
      var element = elementsByClassName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {{
        if (ValidateElement(element, formid) === true)
        {{
          SetElementValue(element, passwordValue);
          try {{
            element.dispatchEvent(new Event('input', {{'bubbles': true}}));
            element.dispatchEvent(new Event('change', {{'bubbles': true}}));
          }} catch(err) {{}}
          return true;
        }}
      }}
    }}
    catch(err)
    {{
      continue;
    }}
  }}
  return false;
}}

function ProcessPasswordByTagName(oneDocument, passwordValue, formid)
{{
  var elementsByTagName = oneDocument.getElementsByTagName('input');
  for (i = 0; i < elementsByTagName.length; i++)
  {{
    try
    {{
      var element = elementsByTagName[i];
      var elementType = element.getAttribute('type');

      if (elementType.toLowerCase() == 'password')
      {{
        if (ValidateElement(element, formid) === true)
        {{
          SetElementValue(element, passwordValue);
          try {{
            element.dispatchEvent(new Event('input', {{'bubbles': true}}));
            element.dispatchEvent(new Event('change', {{'bubbles': true}}));
          }} catch(err) {{}}
          return true;
        }}
      }}
    }}
    catch(err)
    {{
      continue;
    }}
  }}
  return false;
}}

function ProcessSubmitById(oneDocument, controlId, formid)
{{
  if (submitDone !== true)
  {{
    var id_submit = oneDocument.getElementById(controlId);
    if (id_submit !== null)
    {{
      Click(id_submit);
      return true;
    }}
  }}

  if (submitDone !== true)
  {{
    var names_submit = oneDocument.getElementsByName(controlId);
    if (names_submit !== null)
    {{
      for (i = 0; i < names_submit.length; i++)
      {{
        if (ValidateElement(names_submit[i], formid) === true)
        {{
          Click(names_submit[i]);
          return true;
        }}
      }}
    }}
  }}
  
  return false;
}}

function ProcessSubmitByTagName(oneDocument, tagName, formid)
{{
  var elementsByTagName = oneDocument.getElementsByTagName(tagName);    
  for (elementNo = 0; elementNo < elementsByTagName.length; elementNo++)
  {{
    try
    {{
      var element = elementsByTagName[elementNo];
      var elementType = element.getAttribute('type');
      if (elementType.toLowerCase() == 'submit')
      {{
        if (ValidateElement(element, formid) === true)
        {{
          Click(element);
          return true;
        }}
      }}
    }}
    catch(err)
    {{
      continue;
    }}
  }}
  return false;
}}

function ProcessValueById(oneDocument, controlId, controlValue, formid)
{{
  try
  {{
    var elementById;
    if (formid == EMPTY_STRING)
    {{
      elementById = oneDocument.getElementById(controlId); 
    }}
    else
    {{
      elementById = oneDocument.forms[formid][controlId]; 
    }}

    if (elementById !== null) 
    {{
      if (ValidateElement(elementById, formid) === true)
      {{
        SetElementValue(elementById, controlValue);
        try {{
          elementById.dispatchEvent(new Event('input', {{'bubbles': true}}));
          elementById.dispatchEvent(new Event('change', {{'bubbles': true}}));
        }} catch(err) {{}}
        return true;
      }}
    }}
  }}
  catch(err)
  {{
  }}

  try
  {{
    var elementNames = oneDocument.getElementsByName(controlId); 
    if (elementNames === null)  
    {{
       return false;
    }}

    for (i = 0; i < elementNames.length; i++)
    {{
      var elementName = elementNames[i];
      if (ValidateElement(elementName, formid) === true)
      {{
        SetElementValue(elementName, controlValue);
        try {{
          elementName.dispatchEvent(new Event('input', {{'bubbles': true}}));
          elementName.dispatchEvent(new Event('change', {{'bubbles': true}}));
        }} catch(err) {{}}
        return true;
      }}
    }}

  }}
  catch(err)
  {{
  }}

  return false;
}}

try
{{
 {userNameScript} {passwordScript} {domainScript} {otpScript} {submitScript}
}}
catch(err)
{{
  RDM.LogSilentError('WebBrowser Main:'+err);
}}
 
RDM.SetCookie('usernameSet', usernameSet);
RDM.SetCookie('domainSet', domainSet);
RDM.SetCookie('passwordSet', passwordSet);
RDM.SetCookie('submitDone', submitDone);
RDM.SetCookie('otpSet', otpSet);
 }};";
        }

        /// <summary>
        /// Builds the JavaScript for one field, to be spliced into the script from
        /// GetAutoLoginJavaScript, whose helpers and flag variables it uses. Returns an empty
        /// string when the id or value is empty, or when building throws. The value has its
        /// variables expanded, then backslashes and single quotes escaped for a single-quoted
        /// literal: O'Neil becomes O\'Neil.
        /// </summary>
        public static string GetItemLoginJavascript(string controlId, string value, string formId, string inputType, string controlType)
        {
            try
            {
                if (string.IsNullOrEmpty(controlId) || string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                // Expansion runs before escaping, so characters that come from a variable are
                // escaped too.
                value = VariableManager.ExpandVariables(value);
                value = value.Replace("\\", "\\\\");
                value = value.Replace("'", "\\'");

                // [PASSWORD], in any case, means no fixed id. The script fills the first accepted
                // type=password input, by tag name, then by class name input, then in frames. An
                // element is accepted when formId is empty, or when it is not a hidden input and
                // has an ancestor form whose id or name equals formId, ignoring case.
                if (string.Equals(controlId, "[PASSWORD]", StringComparison.OrdinalIgnoreCase))
                {
                    return
                        $@"
  if (passwordSet != true)
  {{
      passwordSet = ProcessPasswordByTagName(document, '{value}', '{formId}')
  }}

  if (passwordSet != true)
  {{
      passwordSet = ProcessPasswordByClassName(document, '{value}', '{formId}')
  }}

  if (passwordSet != true)
  {{
      passwordSet = ProcessFramesPassword('{value}', '{formId}')
  }}
";
                }
                else if (string.Equals(controlId, "[USERNAME]", StringComparison.OrdinalIgnoreCase))
                {
                    // [USERNAME] fills the input just before a password input in document order.
                    // For a password input at index i, starting from 1, the element at i-1 is
                    // filled if it is accepted for the form.
                    return
                        $@"
  if (usernameSet != true)
  {{
      usernameSet = ProcessUserNameByTagName(document, '{value}', '{formId}')
  }}

  if (usernameSet != true)
  {{
      usernameSet = ProcessUserNameByClassName(document, '{value}', '{formId}')
  }}

  if (usernameSet != true)
  {{
      usernameSet = ProcessFramesUserName('{value}', '{formId}')
  }}
";
                }

                // Any other id goes to ProcessValueById, which looks the element up by id, or as
                // forms[formId][id] when a form id is given, and then by name. The result sets the
                // flag named after controlType. Frames and iframes are tried only if the main
                // document gave no match.
                return
                    $@"
  if ({controlType}Set != true)
  {{
    {controlType}Set = ProcessValueById(document, '{controlId}', '{value}', '{formId}')
  }}

  if ({controlType}Set != true)
  {{
    {controlType}Set = ProcessFramesValueById('{controlId}', '{value}', '{formId}')
  }}
";
            }
            catch (Exception e)
            {
                // A failure is logged at debug level and this field is skipped, so the rest of the
                // script is still built.
                LogManager.LogDebug(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens the server home page from a connection's meta information in a temporary embedded
        /// web browser connection with the same ID and Name. Nothing opens when the status check
        /// fails or the entry has no meta information.
        /// </summary>
        public static void DoHomePageOpen(Connection currentConnection)
        {
            if (!ConnectionStatusUIManager.ProcessStatus(currentConnection, true))
            {
                return;
            }

            if (!currentConnection.HasMetaInformation)
            {
                return;
            }

            Connection metaConnection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WebBrowser, false);
            metaConnection.Security.CheckOutMode = CheckOutMode.ReadOnlyUsernamePassword;

            metaConnection.ID = currentConnection.ID;
            metaConnection.ConnectionType = ConnectionType.WebBrowser;
            metaConnection.Name = currentConnection.Name;
            // Variables in the home page URL are replaced using the original connection, not the
            // temporary one.
            metaConnection.WebBrowserUrl = VariableManager.ReplaceVariables(currentConnection.MetaInformation.ServerHomePageUrl, currentConnection, 0, true, null, false);
            // The subtype records the original entry's browser application as text, while the
            // application used is always Embedded.
            metaConnection.ConnectionSubType = currentConnection.DataEntry.BrowserApplication.ToString();
            metaConnection.WebBrowserApplication = WebBrowserApplication.Embedded;

            ConnectionManager.OpenConnection(metaConnection);

            // The recent list records the original connection, not the temporary one that was
            // opened.
            MRUConnectionManager.Add(currentConnection);
        }
        #endregion
    }
}
