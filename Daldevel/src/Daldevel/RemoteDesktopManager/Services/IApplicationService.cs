/*
 * Defines what the rest of the program can ask of the running application: its name, version,
 * descriptor and platform flags, a two-phase initialization, exit with options for saving, and
 * certificate validation that can prompt the user.
 */
using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ApplicationService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IApplicationService : IService
    {
        event EventHandler ApplicationClosing;
        string ApplicationName { get; }
        IApplicationDescriptor Descriptor { get; }
        bool DesignMode { get; }
        bool Is64Bit { get; }
        bool IsDVLSConsole { get; }
        bool IsExiting { get; }
        bool IsInternetConnected { get; }
        bool IsLauncher { get; }
        bool IsMac { get; }
        bool IsProfileEnabled { get; }
        bool IsRemoteDesktopManager { get; }
        bool IsSleeping { get; }
        string MemoryUsageText { get; }
        string RunningSinceText { get; }
        bool SupportAppleScript { get; }
        string Version { get; }
        void DoEvents();
        void Exit();
        bool ForceExit(bool doExit = true, bool unattended = false, bool saveOpenedConnections = true, bool saveOptions = true);
        /// <summary>
        /// Returns int? rather than int, so a caller must handle the case where no value comes
        /// back.
        /// </summary>
        int? InitializePhaseOne(string[] args);
        void InitializePhaseTwo(string[] args, bool firstlaunch = false);
        /// <summary>
        /// A call with only args binds to this overload, not to the one with the optional
        /// firstlaunch, because C# prefers the candidate that needs no default argument.
        /// </summary>
        void InitializePhaseTwo(string[] args);
        bool IsProfileLevel(ProfilerLevel level);
        bool ShowCertificatePrompt(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain);
        /// <summary>
        /// prompt defaults to true for callers that go through this interface.
        /// </summary>
        bool ValidateCertificate(System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, bool prompt = true);
    }
}
