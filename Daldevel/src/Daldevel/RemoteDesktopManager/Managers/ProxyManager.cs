/*
 * Turns the proxy options into settings on outgoing web requests and HTTP client handlers. Each
 * entry point maps the ProxySettingType of the given or default ProxySettings to one of three
 * choices: the system proxy, no proxy, or a WebProxy built from the configured address, port and
 * bypass list. Credentials for the proxy come from GetProxyNetworkCredential. GetExistingProxy
 * separately lists saved connections of the Proxy type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers;
    
public static class ProxyManager
{
    /// <summary>
    /// Null settings fall back to the default proxy options. Any exception while building the proxy
    /// is logged and swallowed, and the request keeps whatever proxy it already had.
    /// </summary>
    public static void ApplyProxy(WebRequest request, ProxySettings proxySettings = null)
    {
        if (request == null)
            return;

        try
        {
            proxySettings ??= OptionManager.Options.DefaultProxy;

            switch (proxySettings.ProxySettingType)
            {
                case ProxySettingType.Default:
                    request.Proxy = GetDefaultWebProxy();
                    request.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Disabled:
                    request.Proxy = null;
                    request.UseDefaultCredentials = true;
                    break;
                // Custom leaves UseDefaultCredentials untouched, because the credentials travel on
                // the proxy object instead.
                case ProxySettingType.Custom:
                    request.Proxy = GetCustomWebProxy(proxySettings);
                    break;
            }
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex);
        }
    }
    
    /// <summary>
    /// Always reads the default proxy options. Errors are logged and the handler is still returned,
    /// with its own defaults for anything not yet set.
    /// </summary>
    public static HttpClientHandler CreateProxyHttpClientHandler()
    {
        var result = new HttpClientHandler();

        try
        {
            switch (OptionManager.Options.DefaultProxy.ProxySettingType)
            {
                case ProxySettingType.Default:
                    result.Proxy = GetDefaultWebProxy();
                    result.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Disabled:
                    result.Proxy = null;
                    // With Proxy null and UseProxy still on, HttpClientHandler would fall back to
                    // the system proxy. Setting UseProxy to false turns proxying off.
                    result.UseProxy = false;
                    result.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Custom:
                    result.Proxy = GetCustomWebProxy();
                    break;
            }
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex);
        }

        return result;
    }

    public static IWebProxy GetCustomWebProxy(ProxySettings proxySettings = null)
    {
        proxySettings ??= OptionManager.Options.DefaultProxy;

        // AddPortToHost joins the address and port into the URI string that the WebProxy
        // constructor parses.
        string uri = ConnectionBusinessHelper.AddPortToHost(proxySettings.Address, proxySettings.Port);

        IWebProxy result;

        if (!string.IsNullOrEmpty(proxySettings.BypassList))
        {
            // Bypass entries are separated by ';'. WebProxy treats each entry as a regular
            // expression matched against request addresses.
            string[] bypassList = proxySettings.BypassList.Split(';');
            result = new System.Net.WebProxy(uri, proxySettings.BypassOnLocal, bypassList);
        }
        else
        {
            result = new System.Net.WebProxy(uri, proxySettings.BypassOnLocal);
        }

        result.Credentials = GetProxyNetworkCredential(proxySettings);

        return result;
    }

    public static IWebProxy GetDefaultWebProxy()
    {
        IWebProxy iWebProxy = WebRequest.GetSystemWebProxy();
        iWebProxy.Credentials = GetProxyNetworkCredential();

        return iWebProxy;
    }

    /// <summary>
    /// Disabled, and any other value, yields null, meaning no proxy.
    /// </summary>
    public static IWebProxy GetWebProxy()
    {
        switch (OptionManager.Options.DefaultProxy.ProxySettingType)
        {
            case ProxySettingType.Default:
                return GetDefaultWebProxy();
            case ProxySettingType.Custom:
                return GetCustomWebProxy();
        }

        return null;
    }

    public static Connection[] GetExistingProxy()
    {
        var result = new List<Connection>();

        foreach (Connection connection in ConnectionManager.Connections)
        {
            if (connection.ConnectionType == ConnectionType.Proxy)
                result.Add(connection);
        }

        return result.ToArray();
    }

    /// <summary>
    /// With UseSpecificCredential, the stored domain, user name and password are used. Otherwise
    /// the process's default network credentials are used.
    /// </summary>
    private static NetworkCredential GetProxyNetworkCredential(ProxySettings proxySettings = null)
    {
        proxySettings ??= OptionManager.Options.DefaultProxy;

        return proxySettings.UseSpecificCredential ? new NetworkCredential
        {
            Domain = proxySettings.Domain,
            UserName = proxySettings.UserName,
            Password = proxySettings.Password
        } : CredentialCache.DefaultNetworkCredentials;
    }
}
