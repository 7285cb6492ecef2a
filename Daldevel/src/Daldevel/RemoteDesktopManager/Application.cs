/*
 * Application-wide static hub that keeps a stack of running clients, raises the client-added,
 * shutdown-request and once-a-second Tick events, and decides which server certificates to accept.
 * Run starts the timer and installs the certificate callback. It then loads localization, the
 * business manager and options, and starts ServiceMediator last. The certificate callback checks,
 * in order: the ignore option, policy errors, a short-lived list of aborted certificates, saved
 * trust, and session trust. Only then does it prompt. Shutdown lets every ShutdownRequested
 * handler veto. If none does, it disposes the timer and the mediator and shuts down the clients
 * from the top of the stack down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;

using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Services;

using Net = System.Net;
using Security = System.Net.Security;
using Http = System.Net.Http;
using Tls = System.Security.Authentication;

namespace Daldevel.RemoteDesktopManager
{
    public static class Application
    {
        /// <summary>
        /// Returns false to veto a shutdown; OnShutdownRequest stops at the first false.
        /// </summary>
        public delegate bool ShutdownRequestHandler();

        #region Events

        /// <summary>
        /// Raised by PushClient after the push and outside the lock, so a handler reading
        /// ActiveClient gets the new client.
        /// </summary>
        public static event Action<IBaseClient> ClientAdded;

        public static event ShutdownRequestHandler ShutdownRequested;

        /// <summary>
        /// Raised from a System.Threading.Timer callback, so handlers run on a thread pool thread,
        /// not the UI thread.
        /// </summary>
        public static event Action Tick;

        #endregion

        #region Properties

        public static IBaseClient ActiveClient
        {
            get
            {
                lock (runningClients)
                {
                    // Peek throws InvalidOperationException on an empty stack, so check HasClient
                    // first.
                    return runningClients.Peek();
                }
            }
        }

        public static bool HasClient
        {
            get
            {
                return runningClients.Count > 0;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The last pushed client is on top and is the active one. Push, Pop, ActiveClient and
        /// Dispose lock on this stack itself.
        /// </summary>
        static readonly Stack<IBaseClient> runningClients = new Stack<IBaseClient>();

        /// <summary>
        /// Maps a host to the thumbprint the user aborted. It is honoured for only 10 seconds after
        /// the latest abort, then cleared whole.
        /// </summary>
        static readonly Dictionary<string, string> abortedCertificates = new Dictionary<string, string>();

        /// <summary>
        /// Serializes the certificate prompt so that concurrent validations show one dialog at a
        /// time.
        /// </summary>
        static readonly object certificateLock = new object();

        /// <summary>
        /// Maps a host to a thumbprint accepted for this run only (the prompt's No answer); it is
        /// never saved.
        /// </summary>
        static readonly Dictionary<string, string> knownCertificatesMemory = new Dictionary<string, string>();

        static readonly Dictionary<string, Tuple<X509Certificate2, X509Chain>> pendingCertificatePrompts = new Dictionary<string, Tuple<X509Certificate2, X509Chain>>();

        static DateTime abortedCertificatesTimestamp;

        static System.Threading.Timer timer;

        #endregion

        #region Methods

        public static void Initialise()
        {
            ServiceMediator.DefaultInitialise();
            ApplicationManager.DesignMode = false;
        }

        public static IBaseClient PopClient()
        {
            lock (runningClients)
            {
                return runningClients.Pop();
            }
        }
        public static void PushClient(IBaseClient client)
        {
            lock (runningClients)
            {
                runningClients.Push(client);
            }

            if (ClientAdded != null)
            {
                ClientAdded(client);
            }
        }

        public static void Run()
        {
            // A due time of 0 makes the first Tick fire at once, then every 1000 ms.
            timer = new System.Threading.Timer(LogicTick, null, 0, 1000);

            InitializeSSLSupport();

            LocalizationManager.Initialize();
            ApplicationManager.InitializeBusinessManager();
            OptionManager.LoadOptions();

            // Comes last, once localization, the business layer and options are ready.
            ServiceMediator.Run();
        }

        public static void Shutdown()
        {
            ShutdownInternal();
        }

        static void Dispose()
        {
            // Stops further Ticks before the services and clients are torn down.
            timer.Dispose();

            ServiceMediator.Shutdown();

            lock (runningClients)
            {
                while (runningClients.Count > 0)
                {
                    // Peek before Pop keeps the client on the stack, and ActiveClient pointing at
                    // it, while it shuts down. The lock is held throughout, so PushClient and
                    // PopClient from other threads wait.
                    runningClients.Peek().Shutdown();
                    runningClients.Pop();
                }
            }
        }

        static void InitializeSSLSupport()
        {
            Net.ServicePointManager.ServerCertificateValidationCallback = OnServerCertificateValidationCallback;
        }

        static void LogicTick(object state)
        {
            if (Tick != null)
            {
                Tick();
            }
        }

        static bool OnServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, Security.SslPolicyErrors errors)
        {
            // With this option set, every certificate passes before any other check.
            if (OptionManager.Options.IgnoreApplicationCertificateErrors)
            {
                return true;
            }

            if (errors == Security.SslPolicyErrors.None)
            {
                return true;
            }

            // The thumbprint of this copy is the key compared against every list below.
            var cert2 = new X509Certificate2(certificate);
            string hostname;

            switch (sender)
            {
                case Http.HttpRequestMessage httpRequest:
                    hostname = httpRequest.RequestUri?.Host;
                    break;
                case Net.HttpWebRequest httpWebRequest:
                    hostname = httpWebRequest.RequestUri?.Host;
                    break;
                case Security.SslStream sslStream:
                    hostname = sslStream.TargetHostName;
                    break;
                default:
                    hostname = null;
                    break;
            }

            ResolveHostname(ref hostname, sender, cert2);

            if (abortedCertificates.Count > 0)
            {
                // Example: an abort at 12:00:00 makes a call at 12:00:05 for the same host and
                // thumbprint return false without a prompt. A call at 12:00:11 clears the list and
                // goes on to the normal checks.
                if (abortedCertificatesTimestamp.AddSeconds(10) < DateTime.Now)
                {
                    abortedCertificates.Clear();
                }
                else
                {
                    if (abortedCertificates.TryGetValue(hostname, out var value))
                    {
                        if (value == cert2.Thumbprint)
                        {
                            return false;
                        }
                    }
                }
            }

            // A thumbprint trusted without a host moves to the host-keyed list on its first match,
            // so later matches also need the same host.
            if (OptionManager.OptionSensitive.ApplicationKnownCertificates.Contains(cert2.Thumbprint))
            {
                OptionManager.OptionSensitive.ApplicationKnownCertificates.Remove(cert2.Thumbprint);
                OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.AddOrUpdate(hostname, cert2.Thumbprint);
                
                return true;
            }

            // Accepts a thumbprint trusted for this host, either saved (the prompt's Yes) or for
            // this run only (No).
            if ((OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.TryGetValue(hostname, out var trusted) && trusted == cert2.Thumbprint) ||
                (knownCertificatesMemory.TryGetValue(hostname, out var transient) && transient == cert2.Thumbprint))
            {
                return true;
            }

            lock (certificateLock)
            {
                // Yes saves the trust to the sensitive options at once. No keeps it in memory
                // only. Abort remembers the refusal for 10 seconds. Any other result returns false
                // and records nothing.
                switch (UIService.ShowCertificatePrompt(cert2))
                {
                    case DialogResult.No:
                        knownCertificatesMemory.AddOrUpdate(hostname, cert2.Thumbprint);
                        return true;
                    case DialogResult.Yes:
                        OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.AddOrUpdate(hostname, cert2.Thumbprint);
                        OptionManager.SaveOptionsSensitive();
                        return true;
                    case DialogResult.Abort:
                        // The stamp covers the whole list, so a new abort also extends older
                        // entries.
                        abortedCertificatesTimestamp = DateTime.Now;
                        abortedCertificates.AddOrUpdate(hostname, cert2.Thumbprint);
                        break;
                }
            }

            return false;
        }

        static bool OnShutdownRequest()
        {
            if (ShutdownRequested != null)
            {
                // Each handler is called on its own because invoking the multicast delegate
                // directly would return only the last handler's result. Handlers after the first
                // false are not called.
                foreach (var item in ShutdownRequested.GetInvocationList())
                {
                    if (!((ShutdownRequestHandler)item)())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        static void ResolveHostname(ref string hostname, object sender, X509Certificate2 certificate)
        {
            if (!string.IsNullOrEmpty(hostname))
            {
                return;
            }

            if (sender == null)
            {
                // With no sender, the certificate's friendly name serves as the host key.
                hostname = certificate.FriendlyName;
            }
            else
            {
                var senderType = sender.GetType().Name;
                LogManager.LogSilentError(string.Format(Properties.MsgResources.CertificateValidationHostnameNotFoundForTypeX, senderType), true);
                // The key is the sender's type name followed by the thumbprint, so this trust is
                // remembered per sender type and certificate.
                hostname = $"{senderType}{certificate.Thumbprint}";
            }
        }

        static void ShutdownInternal()
        {
            // The flag is set while handlers and disposal run, and cleared afterwards, also when a
            // handler vetoes.
            ApplicationManager.IsExiting = true;

            if (OnShutdownRequest())
            {
                Dispose();
            }

            ApplicationManager.IsExiting = false;
        }

        #endregion
    }
}
