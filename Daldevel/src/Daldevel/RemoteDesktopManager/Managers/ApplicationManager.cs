using Android.Content.PM;
using Daldevel.Images;
using Daldevel.Resources;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.RemoteDesktopManager.Managers;

/// <summary>
/// Manages application-wide operations and lifecycle for Remote Desktop Manager on Android.
/// This static class provides central coordination for application state,
/// shutdown and platform-specific operations.
/// 
/// Key areas of responsibility:
/// - Application lifecycle state (startup time, exiting, sleeping state)
/// - Connection type descriptor aggregation
/// - Application type and platform detection
/// - Memory usage and uptime display
/// - Certificate diagnostics and SSL/TLS validation
/// </summary>
public static class ApplicationManager
{
	/// <summary>
	/// Gets the application name for the current platform and configuration.
	/// Delegates to the current application descriptor.
	/// </summary>
	public static string ApplicationName => Descriptor.ApplicationName;

	/// <summary>
	/// Gets the complete array of connection type descriptors from all managers.
	/// Aggregates descriptors from ConnectionTypeManager (remote connections),
	/// SessionToolTypeManager (session tools), and CredentialTypeManager (credentials)
	/// into a single unified collection.
	/// </summary>
	public static IConnectionTypeDescriptor[] ConnectionTypeDescriptors
	{
		get
		{
			List<IConnectionTypeDescriptor> descriptors = new List<IConnectionTypeDescriptor>();
			// Order is connection types, then session tools, then credentials; a new array is
			// built on every read.
			descriptors.AddRange(ConnectionTypeManager.Descriptors);
			descriptors.AddRange(SessionToolTypeManager.Descriptors);
			descriptors.AddRange(CredentialTypeManager.Descriptors);
			
			return descriptors.ToArray();
		}
	}

	/// <summary>
	/// Gets or sets the current application descriptor that defines platform-specific behavior.
	/// Defaults to RemoteDesktopManagerDescriptor for the main RDM application.
	/// </summary>
	public static ApplicationDescriptor Descriptor
	{
		get
		{
			// The default descriptor is created lazily on first read; a value assigned through the
			// setter is kept and never replaced.
			if (descriptor != null)
				return descriptor;
			
			// This lazy creation is not guarded by a lock, so two threads reading it at the same
			// time can each create a descriptor.
			descriptor = new RemoteDesktopManagerDescriptor();
			return descriptor;
		}

		set => descriptor = value;
	}

	/// <summary>
	/// Gets or sets whether the application is running in design mode.
	/// </summary>
	public static bool DesignMode { get; internal set; }

	/// <summary>
	/// Gets or sets the initial HTTP browser link port.
	/// </summary>
	public static int InitialHttpBrowserLinkerPort { get; set; }

	/// <summary>
	/// Gets whether the application is running on 32-bit architecture.
	/// Determined by checking if the system is running in x86 mode.
	/// </summary>
	public static bool Is32Bit => SystemUtils.RunningInX86;

	/// <summary>
	/// Gets whether the application is running on 64-bit architecture.
	/// Inverse of Is32Bit - returns true when not running in x86 mode.
	/// </summary>
	public static bool Is64Bit => !SystemUtils.RunningInX86;

	/// <summary>
	/// Gets whether the application is running in agent mode.
	/// </summary>
	public static bool IsAgent => Descriptor.ApplicationType == ApplicationType.Agent;

	/// <summary>
	/// Gets whether the application is the DVLS console version.
	/// Currently returns false as this is not the DVLS console application.
	/// </summary>
	public static bool IsDVLSConsole => false;

	/// <summary>
	/// Gets or sets whether the application is currently in the process of exiting.
	/// </summary>
	public static bool IsExiting { get; set; }

	/// <summary>
	/// Gets whether the application is running in HubImporter mode.
	/// </summary>
	public static bool IsHubImporter => Descriptor.ApplicationType == ApplicationType.HubImporter;

	/// <summary>
	/// Gets whether the application is running in launcher mode.
	/// Currently returns false.
	/// </summary>
	public static bool IsLauncher => false;

	/// <summary>
	/// Gets whether the application is the main Remote Desktop Manager application.
	/// Returns true when the application type is the full RDM client.
	/// </summary>
	public static bool IsRemoteDesktopManager => Descriptor.ApplicationType == ApplicationType.RemoteDesktopManager;

	/// <summary>
	/// Gets or sets whether the application is currently in sleeping mode.
	/// </summary>
	public static bool IsSleeping { get; set; }

	/// <summary>
	/// Gets a formatted string displaying the current memory usage.
	/// Uses localized formatting to display memory consumption in the application's language.
	/// </summary>
	public static string MemoryUsageText => string.Format(UIResources.lblMemoryUsageValue, SystemManager.CurrentMemoryUsage, UIResources.lblMB);

	/// <summary>
	/// Gets a formatted string displaying how long the application has been running.
	/// Calculates elapsed time since application startup and formats it as a human-readable time span.
	/// </summary>
	public static string RunningSinceText => string.Format(UIResources.lblRunningSinceValue, FormatManager.FormatTimeSpan(DateTime.Now - StartDateTime));

	/// <summary>
	/// Gets the date and time when the application was started.
	/// This value is set during static construction.
	/// </summary>
	public static DateTime StartDateTime { get; private set; }

	/// <summary>
	/// Gets the current application version string.
	/// Delegates to SystemManager to retrieve the assembly version information.
	/// </summary>
	public static string Version => SystemManager.AssemblyVersion;

	/// <summary>
	/// Static constructor that initializes the ApplicationManager with default values.
	/// Sets the start time to current time and enables design mode by default.
	/// </summary>
	static ApplicationManager()
	{
		// The start time is taken when the class is first used, so uptime counts from that first
		// access.
		StartDateTime = DateTime.Now;
		// Design mode starts on and only code inside this assembly can turn it off, because the
		// setter is internal.
		DesignMode = true;
	}

	/// <summary>
	/// Backing event for ApplicationClosing.
	/// </summary>
	private static event EventHandler applicationclosing;

	/// <summary>
	/// Event for components that need to know when the application is closing.
	/// </summary>
	public static event EventHandler ApplicationClosing
	{
		add { applicationclosing += value; }
		remove { applicationclosing -= value; }
	}

	/// <summary>
	/// Diagnoses certificate validity and provides detailed chain validation information.
	/// Performs certificate chain validation including revocation checking,
	/// certificate expiration, and chain element verification. Useful for troubleshooting
	/// SSL/TLS connection issues and certificate-related problems.
	/// </summary>
	/// <param name="certificates">Collection of certificates to diagnose</param>
	/// <param name="chain">X.509 certificate chain for validation</param>
	/// <returns>Detailed diagnostic information about certificate validity and chain status</returns>
	public static string DiagnoseCertificate(X509Certificate2Collection certificates, X509Chain chain)
	{
		// An empty string means nothing was diagnosed: it is returned for a null or empty
		// collection and for a null chain.
		if (certificates == null || certificates.Count <= 0 || chain == null)
		{
			return string.Empty;
		}

		bool useServerCertificateRevocation = OptionManager.Options.CheckForServerCertificateRevocation;
		
		// The policy value overrides the user option: 1 forces revocation checking on, 2 forces it
		// off, and any other value keeps the user's option.
		switch (PolicyManager.Policy.CheckForServerCertificateRevocation)
		{
			case 1: //user choice, then forced
				useServerCertificateRevocation = true;
				break;
			case 2: //user choice, then disabled
				useServerCertificateRevocation = false;
				break;
		}

		// The policy is set on the shared chain before the loop, so every certificate in the
		// collection is built with the same revocation settings.
		chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
		// With Online mode, every element except the root is checked for revocation; the root has
		// no issuer to ask.
		chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
		if (!useServerCertificateRevocation)
		{
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
		}

		var details = string.Empty;
		foreach (var cert in certificates)
		{
			var newLine = Environment.NewLine;

			details += "================================================" + newLine;
			details += "==============CERTIFICATE  DIAGNOSTIC FOR " + cert.GetNameInfo(X509NameType.SimpleName, false) + " =================" + newLine;
			details += "ISSUED TO : " + cert.GetNameInfo(X509NameType.SimpleName, false) + newLine;
			details += "ISSUER : " + cert.Issuer + string.Empty + newLine;
			details += "EXPIRATION : " + cert.GetExpirationDateString() + newLine;
			details += "THUMBPRINT : " + cert.Thumbprint + newLine;
			details += "REVOCATION MODE : " + chain.ChainPolicy.RevocationMode + newLine;
			details += "REVOCATION FLAG : " + chain.ChainPolicy.RevocationFlag + newLine;
			// Build runs here, before the chain elements are read, so the loop below lists the
			// elements produced by this certificate's own build.
			details += "CERTIFICATE VALID : " + chain.Build(cert) + newLine;
			details += "CERTIFICATE CHAIN :" + newLine;
			details += newLine;
			for (int i = 0; i < chain.ChainElements.Count; i++)
			{
				X509ChainElement element = chain.ChainElements[i];
				// An element counts as valid only when its status array is empty; any status entry
				// marks it as not valid.
				bool validity = (element.ChainElementStatus.Length == 0);
				string message = "Valid";

				if (!validity)
					message = "Not Valid";

				// The element at index 0 is the certificate the chain was built for; the last
				// element is the anchor. A chain of one element is printed only as the leaf.
				if (i == 0)
				{
					details += "[LEAF] - " + message + " - " + element.Certificate.Subject + newLine;
					if (!validity)
						foreach (X509ChainStatus chainStatus in element.ChainElementStatus)
						{
							details += "Certificate status : " + chainStatus.Status + "," + chainStatus.StatusInformation;
						}
				}
				else if (i == chain.ChainElements.Count - 1)
				{
					// Validity and status lines are never printed for the root element, even when
					// its status array is not empty.
					details += "[Root] - " + element.Certificate.Subject + newLine;
				}
				else
				{
					details += "[Intermediate] - " + message + " - " + element.Certificate.Subject + newLine;
					if (!validity)
						foreach (X509ChainStatus chainStatus in element.ChainElementStatus)
						{
							details += "Certificate status : " + chainStatus.Status + "," + chainStatus.StatusInformation;
						}
				}
			}

			// The "o" format gives a round-trip ISO 8601 timestamp, for example
			// 2000-01-01T00:00:00.0000000Z, so reports from different devices line up.
			details += "TIME ISO-8601 UTC: " + DateTime.UtcNow.ToString("o") + newLine;
			details += "=================DIAGNOSE OUTPUT===================" + newLine;
			// The external tool's output is appended for each certificate; on any failure that
			// section is an empty string and the report goes on.
			details += DiagnoseCertificateInternal(cert);
			details += "=================DIAGNOSE END FOR " + cert.GetNameInfo(X509NameType.SimpleName, false) + "===================" + newLine;
		}

		return details;
	}

	/// <summary>
	/// Performs internal certificate diagnosis using the certutil command line tool.
	/// This method executes certutil with verification flags to extract detailed
	/// certificate information and validation status. Used by DiagnoseCertificate.
	/// </summary>
	/// <param name="certificate">X.509 certificate to diagnose using certutil</param>
	/// <returns>Detailed certutil output containing certificate verification information</returns>
	public static string DiagnoseCertificateInternal(X509Certificate certificate)
	{
		if (certificate == null)
		{
			return string.Empty;
		}
		
		try
		{
			// The tool reads the certificate from a file, so the DER bytes are written to a new
			// temp file first.
			var path = Path.GetTempFileName();
			byte[] certificateContent = certificate.Export(X509ContentType.Cert);
			
			File.WriteAllBytes(path, certificateContent);

			Process process = new Process { StartInfo = { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true, FileName = "certutil.exe", Arguments = "-verify " + path } };
			process.Start();            
			
			// Standard output is read to the end before WaitForExit; waiting first can block if
			// the child fills the redirected output buffer.
			string content = process.StandardOutput.ReadToEnd();

			process.WaitForExit();

			// The temp file is deleted only on the success path; an exception before this line
			// leaves it behind.
			File.Delete(path);

			return content;
		}
		catch (Exception ex)
		{
			// Errors are logged and swallowed so a failed diagnostic never breaks the caller's
			// report.
			LogManager.LogSilentError(ex, true);
			return string.Empty;
		}
	}

	/// <summary>
	/// Ensures the application's current directory is set correctly.
	/// Sets the working directory to the location of the executable file,
	/// falling back to the executing assembly location.
	/// </summary>
	public static void EnsureApplicationCurrentDirectory()
	{
		string path = Path.GetDirectoryName(FileManager.ExecutablePath);
		// A null or empty directory from the executable path falls back to the executing
		// assembly's directory.
		if (String.IsNullOrEmpty(path))
			path = Path.GetDirectoryName(SystemManager.AssemblyExecutingLocation);

		// NullToEmpty keeps a null path from reaching SetCurrentDirectory when both lookups return
		// nothing.
		Directory.SetCurrentDirectory(StringUtils.NullToEmpty(path));
	}

	/// <summary>
	/// Locks the data source when configured to do so on close, then shuts down the application.
	/// </summary>
	/// <param name="doExit">Not used</param>
	/// <param name="unattended">Not used</param>
	/// <param name="saveOpenedConnections">Not used</param>
	/// <param name="saveOptions">Not used</param>
	/// <returns>Always true</returns>
	public static bool ForceExit(bool doExit = true, bool unattended = false, bool saveOpenedConnections = true, bool saveOptions = true)
	{
		#pragma warning disable 612, 618
		// The lock runs only when the setting is explicitly True; a default or False value skips
		// straight to shutdown.
		if (ConnectionManager.DataSourceSettings.AutoLockOnClose == DefaultBoolean.True)
		{
			// The data source is disconnected before Shutdown so it is locked while the app still
			// runs.
			LockManager.DisconnectDataSource(AutoDisconnectState.Manual);
		}
		#pragma warning restore 612, 618

		Daldevel.RemoteDesktopManager.Application.Shutdown();

		return true;
	}

	/// <summary>
	/// Gets a value indicating whether the application is running on Mac
	/// </summary>
	public static bool IsMac => false;

	/// <summary>
	/// Gets the 'What's new' version (version without build)
	/// </summary>
	public static string WhatsNewVersion
	{
		get
		{
			string version = Version;
			// remove last part of version if there is 4 parts
			if (!string.IsNullOrEmpty(version))
			{
				var periodCount = 0;
				foreach (var c in version)
				{
					if (c == '.')
						periodCount += 1;
				}

				if (periodCount == 3) // 4 parts
				{
					var index = version.LastIndexOf('.');
					// The index is never -1 here because three periods were counted above.
					version = version.Substring(0, index);
				}
			}
			return version;
		}
	}

	private static ApplicationDescriptor descriptor;

	public static void InitializeBusinessManager()
	{
		// set SVG converter service
		ImageResources.SvgConverterService = new ImageManager.SvgConverterService();
	}

	/// <summary>
	/// Processes the windows events
	/// </summary>
	public static void DoEvents()
	{
		System.Windows.Forms.Application.DoEvents();
	}

	/// <summary>
	/// Calls the Exit method
	/// </summary>
	public static void DoExit()
	{
		Daldevel.RemoteDesktopManager.Application.Shutdown();
	}
	
	/// <summary>
	/// Gets Application version on Android platform.
	/// </summary>
	public static string ApplicationVersion
	{
		get
		{
			// Null is returned when the package name or the package manager is unavailable.
			string packageName = Android.App.Application.Context.ApplicationInfo?.PackageName;
			if (packageName == null)
				return null;

			// Reading the version name does not need activity data, so Activities is an extra flag
			// here.
			return Android.App.Application.Context.PackageManager?.GetPackageInfo(packageName, PackageInfoFlags.Activities)?.VersionName;
		}
	}
}
