/*
 * Implements IApplicationService by forwarding nearly every member to static state, mostly
 * ApplicationManager, plus PingManager for connectivity and Kernel.ProfileService for profiling.
 * The class keeps no fields, so every instance reports the same values. A few members return fixed
 * values instead of forwarding: IsMac, SupportAppleScript, MemoryUsageText, ServiceName and
 * InitializePhaseOne.
 */
using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Creating several instances is harmless because all state lives in the static managers.
    /// </summary>
    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// Add and remove go straight to the static ApplicationManager.ApplicationClosing event. A
        /// handler therefore stays attached after this instance is gone, until it is removed
        /// through any instance.
        /// </summary>
        public event EventHandler ApplicationClosing
        {
            add
            {
                ApplicationManager.ApplicationClosing += value;
            }
            remove
            {
                ApplicationManager.ApplicationClosing -= value;
            }
        }

        /// <summary>
        /// The name of the application.
        /// </summary>
        public string ApplicationName
        {
            get { return ApplicationManager.ApplicationName; }
        }

        public IApplicationDescriptor Descriptor
        {
            get { return ApplicationManager.Descriptor; }
        }

        /// <summary>
        /// Indicates if the application is currently in design mode
        /// </summary>
        public bool DesignMode
        {
            get { return ApplicationManager.DesignMode; }
        }

        public bool Is64Bit
        {
            get { return ApplicationManager.Is64Bit; }
        }

        public bool IsDVLSConsole
        {
            get { return ApplicationManager.IsDVLSConsole; }
        }

        public bool IsExiting
        {
            get { return ApplicationManager.IsExiting; }
        }

        public bool IsInternetConnected
        {
            // This is the only member that asks PingManager rather than ApplicationManager.
            get { return PingManager.HasActiveInternetConnection; }
        }

        /// <summary>
        /// Indicates if the application is running as the launcher (local binaries for remote control)
        /// </summary>
        public bool IsLauncher
        {
            get { return ApplicationManager.IsLauncher; }
        }

        /// <summary>
        /// No implementation available on mobile.
        /// </summary>
        public bool IsMac
        {
            get { return false; }
        }

        public bool IsProfileEnabled
        {
            // Comes from the same profiler service as IsProfileLevel.
            get { return Kernel.ProfileService.IsEnabled; }
        }

        public bool IsRemoteDesktopManager 
        {
            get { return ApplicationManager.IsRemoteDesktopManager; }
        }

        public bool IsSleeping
        {
            get { return ApplicationManager.IsSleeping; }
        }

        public string MemoryUsageText
        {
            get { return string.Empty; }
        }

        public string RunningSinceText
        {
            get
            {
                return ApplicationManager.RunningSinceText;
            }
        }

        public string ServiceName
        {
            // A fixed string that does not vary per instance.
            get { return "ApplicationService"; }
        }

        /// <summary>
        /// No implementation available on mobile.
        /// </summary>
        public bool SupportAppleScript {
            get { return false; }
        }

        /// <summary>
        /// The version of the application in string format.
        /// </summary>
        public string Version
        {
            get { return ApplicationManager.Version; }
        }

        /// <summary>
        /// Handle user interface messages within a tick.
        /// </summary>
        public void DoEvents()
        {
            ApplicationManager.DoEvents();
        }

        /// <summary>
        /// Explicit application shutdown.
        /// </summary>
        public void Exit()
        {
            // Calls DoExit, not ForceExit, so none of ForceExit's flags apply to this path.
            ApplicationManager.DoExit();
        }

        public bool ForceExit(bool doExit = true, bool unattended = false, bool saveOpenedConnections = true, bool saveOptions = true)
        {
            // Every flag is passed through unchanged and the manager's result is returned. By
            // default it exits, is not unattended, and saves both opened connections and options.
            return ApplicationManager.ForceExit(doExit, unattended, saveOpenedConnections, saveOptions);
        }

        public int? InitializePhaseOne(string[] args)
        {
            // Always null, whatever the arguments.
            return null;
        }

        public void InitializePhaseTwo(string[] args, bool firstlaunch = false)
        {
        }

        /// <summary>
        /// A call with only args binds here, not to the overload with firstlaunch: C# prefers the
        /// candidate that needs no omitted optional argument. Both overloads do nothing.
        /// </summary>
        public void InitializePhaseTwo(string[] args)
        {
        }

        public bool IsProfileLevel(ProfilerLevel level)
        {
            return Kernel.ProfileService.IsProfilerLevel(level);
        }

        public bool ShowCertificatePrompt(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain)
        {
            return false;
        }

        public bool ValidateCertificate(System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, bool prompt = true)
        {
            return false;
        }
    }
}
