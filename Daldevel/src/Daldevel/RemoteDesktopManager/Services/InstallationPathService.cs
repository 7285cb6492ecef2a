/*
 * Exposes installation-path lookups by forwarding to the static InstallationPathManager. The
 * exceptions are that Skype has no application name here and full-path lookup by application name
 * is not supported.
 */
using System;
using Android.Content;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class InstallationPathService : IInstallationPathService
    {
        public string ServiceName => "InstallationPathService";

        public string SkypeApplicationName => string.Empty;

        public bool EnsureConfigured(string name, bool prompt)
        {
            return InstallationPathManager.EnsureConfigured(name, prompt);
        }

        public string GetFullPathForApplication(string applicationName)
        {
            // Always throws NotSupportedException, so any caller that reaches it gets an
            // exception; path lookups go through GetPath or GetPaths instead.
            throw new NotSupportedException();
        }

        public string[] GetPaths(Business.InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault)
        {
            return InstallationPathManager.GetPaths(installationPathInfo, fullPath, withDefault);
        }

        public string GetPath(string name, bool fullPath, bool withDefault, bool select)
        {
            return InstallationPathManager.GetPath(name, fullPath, withDefault, select);
        }

    }
}
