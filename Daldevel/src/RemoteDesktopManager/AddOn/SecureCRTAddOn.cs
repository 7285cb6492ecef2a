/*
 * Starts SecureCRT as an external process from settings stored as XML, and reads a session's host
 * from its .ini file. ConnectExternal finds the install folder by application name and appends the
 * relative executable path inside the bundle. It then builds one of two command lines: a direct
 * SSH2 connection to the host, or the opening of a saved session by name, with an optional shared
 * sessions folder. The user name and password accessors parse and re-serialize the same
 * configuration through SecureCRTConfiguration. Because LocalSessionFolder is empty, looking up a
 * host without a shared sessions directory yields null.
 */
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Drawing;

namespace RemoteDesktopManager.AddOn
{
  public class SecureCRTAddOn : BaseSessionAddOnOptional
  {
    #region Properties

    public const string ADDON_ID = "{7B177B79-1C21-453c-A7B8-64C523C21CDE}";
    private const string APPLICATION_EXECUTABLE = "Contents/MacOS/SecureCRT";
    private const string APPLICATION_NAME = "SecureCRT";
    private const string DEFAULT_PATH = "SecureCRT.app";

    /// <summary>
    /// Returns an empty string, so GetHostName gives null whenever this folder is used.
    /// </summary>
    public static string LocalSessionFolder => string.Empty;

    public override string AddOnDescription => "SecureCRT AddOn";

    public override Guid AddOnID => new Guid(ADDON_ID);


    public override ConnectionCategory ConnectionCategory => ConnectionCategory.RemoteControl;

    /// <summary>
    ///   Name of the application tool selector.
    /// </summary>
    public override string Name => APPLICATION_NAME;

    public override bool SupportCredentialRepository => true;

    public override bool SupportCredentials => true;

    public override bool SupportEmbedded => false;

    public override bool SupportPreConnect => true;

    /// <summary>
    ///   Svg name
    /// </summary>
    public override string SvgName => SvgNames.SecureCRT;

    #endregion


    #region Methods

    /// <summary>
    /// Hides the base GetHost with new. An empty directory falls back to LocalSessionFolder, and
    /// unlike the instance overload, this one does not expand variables in the directory.
    /// </summary>
    public new static string GetHost(string sharedSessionsDirectory, string sessionName)
    {
      if (string.IsNullOrEmpty(sharedSessionsDirectory))
      {
        return GetHostName(LocalSessionFolder, sessionName);
      }
      return GetHostName(sharedSessionsDirectory, sessionName);
    }

    /// <summary>
    /// Returns null on every path, including after Process.Start, so callers never get a handle to
    /// the started process.
    /// </summary>
    public override Process ConnectExternal(string parameters)
    {
      var path = InstallationPathService.GetFullPathForApplication(APPLICATION_NAME);

      // Rejects a missing or blank install path, and any path that contains ".Trash".
      if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains(".Trash"))
      {
        UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, APPLICATION_NAME), false);
        return null;
      }

      // Appends the relative path "Contents/MacOS/SecureCRT" to the install folder found above.
      path = System.IO.Path.Combine(path, APPLICATION_EXECUTABLE);

      if (!File.Exists(path))
      {
        UIService.ShowWarningMessage(MsgResources.UnableToFindTheExecutable, false);
        return null;
      }

      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      // Switches get a "/" prefix; for example, AddSwitch("T") contributes the new-tab switch.
      var builder = new ProcessArgumentBuilder("/");

      if (secureCrtConfiguration.NewTab)
      {
        builder.AddSwitch("T");
        if (!string.IsNullOrWhiteSpace(secureCrtConfiguration.SessionTabName))
        {
          // The tab name goes in as a raw value after "-n" and is not quoted.
          builder.AddValue("-n " + secureCrtConfiguration.SessionTabName);
        }
      }

      // SSH2 mode connects straight to the host and returns before any session, folder or /S
      // switches are added.
      if (secureCrtConfiguration.ConnectMode == SecureCRTConnectMode.Ssh2)
      {
        builder.AddSwitch("SSH2");
        if (!string.IsNullOrEmpty(secureCrtConfiguration.UserName))
        {
          builder.AddSwitch("L ", secureCrtConfiguration.UserName);
        }
        if (!string.IsNullOrEmpty(secureCrtConfiguration.Password))
        {
          // Puts a backslash before each double quote before quoting, so p"q is passed as the
          // quoted text p\"q.
          var escapedPassword = secureCrtConfiguration.Password.Replace("\"", "\\\"");
          builder.AddSwitch("PASSWORD ", ProcessArgumentBuilder.QuoteString(escapedPassword));
        }
        builder.AddValue(secureCrtConfiguration.Host);

        // OtherParameters are appended after one space, exactly as stored.
        Process.Start(path, builder.ToString() + " " + secureCrtConfiguration.OtherParameters);
        return null;
      }

      if (!string.IsNullOrEmpty(secureCrtConfiguration.SharedSessionsDirectory))
      {
        // Drops a single trailing backslash before quoting, because on Windows command lines a
        // backslash before a closing quote escapes that quote. For example, C:\Sessions\ becomes
        // C:\Sessions.
        if (secureCrtConfiguration.SharedSessionsDirectory.EndsWith("\\"))
        {
          secureCrtConfiguration.SharedSessionsDirectory = secureCrtConfiguration.SharedSessionsDirectory.Remove(secureCrtConfiguration.SharedSessionsDirectory.Length - 1);
        }
        // Variables are expanded after the trailing backslash is removed, so a backslash that the
        // expansion produces is kept.
        builder.AddSwitchAndValue("F", ProcessArgumentBuilder.QuoteString(VariableManager.ExpandVariables(secureCrtConfiguration.SharedSessionsDirectory)));
      }

      // The /S switch is always added in session mode, even when the session name is empty.
      builder.AddSwitchAndValue("S", ProcessArgumentBuilder.QuoteString(secureCrtConfiguration.SessionName));

      if (!string.IsNullOrEmpty(secureCrtConfiguration.UserName))
      {
        builder.AddSwitchAndValue("L", ProcessArgumentBuilder.QuoteString(secureCrtConfiguration.UserName));
      }

      if (!string.IsNullOrEmpty(secureCrtConfiguration.Password))
      {
        builder.AddSwitchAndValue("PASSWORD", ProcessArgumentBuilder.QuoteString(secureCrtConfiguration.Password));
      }

      Process.Start(path, builder.ToString() + " " + secureCrtConfiguration.OtherParameters);

      return null;

    }

    public override ISessionEditorUserControl CreateEditor()
    {
      return null;
    }

    /// <summary>
    /// Unlike the static overload, this expands variables in the shared directory before it looks
    /// for the session file.
    /// </summary>
    public override string GetHost(string parameters, Connection connection)
    {
      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      if (string.IsNullOrEmpty(secureCrtConfiguration.SharedSessionsDirectory))
      {
        return GetHostName(LocalSessionFolder, secureCrtConfiguration.SessionName);
      }
      return GetHostName(VariableManager.ExpandVariables(secureCrtConfiguration.SharedSessionsDirectory),
        secureCrtConfiguration.SessionName);
    }

    /// <summary>
    /// Matches running processes by the file name "SecureCRT" from the bundle path; the result is
    /// empty when none are running.
    /// </summary>
    public override Process[] GetOpenedConnections(Process[] processesCached)
    {
      var processes = new System.Collections.Generic.List<Process>();

      // Looks up processes by the executable's file name, not by the relative bundle path.
      var processes1 = Process.GetProcessesByName(System.IO.Path.GetFileName(APPLICATION_EXECUTABLE));
      if (processes1.Length != 0)
      {
        processes.AddRange(processes1);
      }
      return processes.ToArray();
    }

    public override string GetPassword(string parameters, Connection connection)
    {
      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      // A null configuration gives an empty string rather than an exception; GetUserName does the
      // same.
      if (secureCrtConfiguration == null)
      {
        return string.Empty;
      }
      return secureCrtConfiguration.Password;
    }

    public override string GetUserName(string parameters, Connection connection)
    {
      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      if (secureCrtConfiguration == null)
      {
        return string.Empty;
      }
      return secureCrtConfiguration.UserName;
    }

    /// <summary>
    /// Parses, replaces only the password and serializes again; SetUserName works the same way for
    /// the user name.
    /// </summary>
    public override string SetPassword(string parameters, string password, Connection connection)
    {
      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      secureCrtConfiguration.Password = password;
      return secureCrtConfiguration.ToXml();
    }

    public override string SetUserName(string parameters, string userName, Connection connection)
    {
      var secureCrtConfiguration = SecureCRTConfiguration.FromXml(parameters);
      secureCrtConfiguration.UserName = userName;
      return secureCrtConfiguration.ToXml();
    }

    /// <summary>
    /// Reads &lt;profilePath&gt;/Sessions/&lt;profileName&gt;.ini and returns the value of the
    /// first line that mentions both S: and "Hostname". It returns null when an input is empty,
    /// when the folder or file is missing, or when any exception occurs.
    /// </summary>
    private static string GetHostName(string profilePath, string profileName)
    {
      try
      {
        if (string.IsNullOrEmpty(profilePath))
        {
          return null;
        }

        if (string.IsNullOrEmpty(profileName))
        {
          return null;
        }

        profilePath = System.IO.Path.Combine(profilePath, "Sessions");
        if (!Directory.Exists(profilePath))
        {
          return null;
        }

        var file = System.IO.Path.Combine(profilePath, profileName + ".ini");
        if (!File.Exists(file))
        {
          return null;
        }

        var lines = File.ReadAllLines(file);

        foreach (var line in lines)
        {
          // Upper-casing the line and comparing with upper-case literals makes both checks
          // case-insensitive.
          if (!line.ToUpper().Contains("S:") || !line.ToUpper().Contains("\"HOSTNAME\""))
          {
            continue;
          }

          // Takes the text after the first '=', so the line S:"Hostname"=server01 gives
          // "server01". A line with no '=' makes IndexOf return -1, and the whole trimmed line is
          // returned.
          var host = line.Substring(line.IndexOf("=", StringComparison.Ordinal) + 1).Trim();

          if (string.IsNullOrEmpty(host))
          {
            // An empty value ends the search with null; later lines are not examined.
            return null;
          }


          return host;
        }
        return null;
      }
      catch
      {
        return null;
      }
    }
    #endregion
  }
}
