/*
 * Finds where external applications are installed and reads or stores those locations in the
 * option store. Known applications come from the InstallationPathInfos of every connection type
 * descriptor. Find picks one by Name, and GetPaths reads its stored path from either a named
 * option property or a CustomInstallationPath entry keyed by name, falling back to folders found
 * on disk. Save writes through the same two stores, so what is saved is what GetPaths reads back.
 * CheckFileNameIsValid and EnsureConfigured confirm that a candidate folder holds the application
 * by probing for its check files or executable override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers;

public static class InstallationPathManager
{
    /// <summary>
    /// Returns true as soon as any check file exists under the expanded base path. A check name
    /// ending in .app also counts when it has a Contents/Info.plist inside, because a bundle is a
    /// folder and File.Exists on its name is false. Only after every check file fails is the stored
    /// executable override for this application tried, and if one is set its existence alone
    /// decides the result. The caller's customExecutableOverride is tried last.
    /// </summary>
    public static bool CheckFileNameIsValid(string basePath, InstallationPathInfo installationPathInfo, string customExecutableOverride)
    {
        basePath = VariableManager.ExpandVariables(basePath);

        // An application that declares no check files is accepted for any base path, even one that
        // does not exist.
        if (installationPathInfo.CheckFileNames.IsNullOrEmpty())
            return true;

        foreach (string checkFileName in installationPathInfo.CheckFileNames)
        {
            string fullPath = CombinePath(basePath, checkFileName);

            if (System.IO.File.Exists(fullPath))
                return true;

            if (fullPath.EndsWith(".app", StringComparison.Ordinal) &&
                System.IO.File.Exists(CombinePath(fullPath, "Contents/Info.plist")))
                return true;
        }

        string check = GetExecutableOverride(installationPathInfo.Name, null);

        if (!string.IsNullOrEmpty(check))
            return System.IO.File.Exists(CombinePath(basePath, check));

        return !string.IsNullOrEmpty(customExecutableOverride) && System.IO.File.Exists(CombinePath(basePath, customExecutableOverride));
    }

    /// <summary>
    /// Rebuilt from every connection type descriptor on each access, so each call to Find walks all
    /// descriptors again. Entries with duplicate names are kept in descriptor order.
    /// </summary>
    public static InstallationPathInfo[] Paths
    {
        get
        {
            var list = new List<InstallationPathInfo>();

            foreach (IConnectionTypeDescriptor connectionTypeDescriptor in ApplicationManager.ConnectionTypeDescriptors)
            {
                foreach (InstallationPathInfo installationPathInfo in connectionTypeDescriptor.InstallationPathInfos)
                {
                    list.Add(installationPathInfo);
                }
            }

            return list.ToArray();
        }
    }

    public static bool CheckFileNameIsValid(string basePath, InstallationPathInfo installationPathInfo)
    {
        return CheckFileNameIsValid(basePath, installationPathInfo, null);
    }

    public static bool EnsureConfigured(string name)
    {
        return EnsureConfigured(name, true);
    }

    /// <summary>
    /// Walks the PathValue entries in order and succeeds on the first one that expands to an
    /// existing folder passing CheckFileNameIsValid. Default paths are only tried for an entry that
    /// expands to empty; a non-empty entry that fails moves on to the next entry without trying
    /// them.
    /// </summary>
    public static bool EnsureConfigured(string name, bool prompt)
    {
        InstallationPathInfo installationPathInfo = Find(name);

        if (installationPathInfo == null)
            return false;

        foreach (string pathValue in installationPathInfo.PathValue)
        {
            string value = VariableManager.ExpandVariables(pathValue ?? string.Empty).TrimIllegalPathChars();

            if (!string.IsNullOrEmpty(value) && System.IO.Directory.Exists(value) && CheckFileNameIsValid(value, installationPathInfo))
                return true;

            if (string.IsNullOrEmpty(value) && installationPathInfo.DefaultPaths != null)
            {
                foreach (string defaultPath in installationPathInfo.DefaultPaths)
                {
                    string value2 = VariableManager.ExpandVariables(defaultPath).TrimIllegalPathChars();

                    if (System.IO.Directory.Exists(value2) && CheckFileNameIsValid(value2, installationPathInfo))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Uses an ordinal name match, so with duplicate names the entry from the earliest descriptor
    /// wins. Null means no descriptor declares the name.
    /// </summary>
    public static InstallationPathInfo Find(string name)
    {
        foreach (InstallationPathInfo path in Paths)
        {
            if (path.Name == name)
                return path;
        }
            
        return null;
    }

    /// <summary>
    /// Collects candidate folders that exist right now. When EnableWhere is set, the PATH folder
    /// holding each check file is added first, then the expanded DefaultPaths. Distinct drops
    /// repeated folders before returning.
    /// </summary>
    public static string[] GetDefaultPaths(InstallationPathInfo installationPathInfo)
    {
        List<string> list = new List<string>();

        if (installationPathInfo.EnableWhere)
        {
            // Where returns null for names not found on PATH, and Directory.Exists(null) is false,
            // so those misses are filtered out here.
            var wherePaths = installationPathInfo.CheckFileNames
                .Select(Where)
                .Where(System.IO.Directory.Exists)
                .ToArray();

            if (!wherePaths.IsNullOrEmpty())
                list.AddRange(wherePaths);
        }

        var defaultPaths = installationPathInfo.DefaultPaths
            ?.Select(t => t.NullToEmpty().ExpandVariables().TrimIllegalPathChars())
            .Where(System.IO.Directory.Exists)
            .ToArray();

        if (defaultPaths != null && !defaultPaths.IsNullOrEmpty())
            list.AddRange(defaultPaths);

        return list.Distinct().ToArray();
    }

    /// <summary>
    /// Looks up the executable override options by exact Name, and the first match wins. Without a
    /// match the supplied default is returned; either result passes through TrimIllegalPathChars.
    /// </summary>
    public static string GetExecutableOverride(string applicationName, string defaultExecutable)
    {
        foreach (CustomInstallationPath customInstallationPath in OptionManager.Options.ExecutableOverrideArray)
        {
            if (customInstallationPath.Name == applicationName)
                return customInstallationPath.Path.TrimIllegalPathChars();
        }
                
        return defaultExecutable.TrimIllegalPathChars();
    }

    /// <summary>
    /// Returns null when the name is unknown, and also when select is set and the stored value
    /// splits into more than one path. Example: with a stored value of C:\A;C:\B, select false
    /// gives C:\A and select true gives null.
    /// </summary>
    public static string GetPath(string name, bool fullPath, bool withDefault, bool select)
    {
        InstallationPathInfo installationPathInfo = Find(name);

        if (installationPathInfo == null)
            return null;

        string[] paths = GetPaths(installationPathInfo, fullPath, withDefault);

        if (paths.Length == 0)
            return string.Empty;

        if (paths.Length == 1 || !select)
            return paths[0];

        return null;
    }

    public static string[] GetPaths(string name, bool fullPath, bool withDefault)
    {
        InstallationPathInfo installationPathInfo = Find(name);

        if (installationPathInfo == null)
            return null;

        return GetPaths(installationPathInfo, fullPath, withDefault);
    }

    /// <summary>
    /// Where the path is stored depends on OptionPropertyName. When it is null, the path lives in a
    /// CustomInstallationPath entry matched by Name; otherwise it lives in the option property of
    /// that name. An empty stored value falls back to the first existing default folder when
    /// withDefault is true, and otherwise yields a single empty string rather than an empty array.
    /// </summary>
    public static string[] GetPaths(InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault)
    {
        if (installationPathInfo == null)
            return null;

        if (installationPathInfo.OptionPropertyName == null)
        {
            foreach (CustomInstallationPath customInstallationPath in OptionManager.Options.CustomInstallationPathArray)
            {
                if (customInstallationPath.Name == installationPathInfo.Name)
                {
                    if (string.IsNullOrEmpty(customInstallationPath.Path))
                    {
                        if (UseDefaultPaths(installationPathInfo, withDefault, out string[] defaultpath))
                            return defaultpath;

                        return [string.Empty];
                    }

                    return SplitPath(customInstallationPath.Path, fullPath);
                }
            }

            if (UseDefaultPaths(installationPathInfo, withDefault, out string[] defaultPath2))
                return defaultPath2;

            return [string.Empty];
        }

        // A value that is not a string becomes null through the as cast and takes the empty-value
        // branch below.
        string path = OptionManager.Options.GetPropertyValue(installationPathInfo.OptionPropertyName) as string;

        if (string.IsNullOrEmpty(path))
        {
            if (UseDefaultPaths(installationPathInfo, withDefault, out string[] defaultPath))
                return defaultPath;

            return [string.Empty];
        }

        return SplitPath(path, fullPath);
    }

    /// <summary>
    /// Writes the path first and then the executable override. A null info makes the call do
    /// nothing.
    /// </summary>
    public static void Save(InstallationPathInfo installationPathInfo, string path, string executableOverride)
    {
        if (installationPathInfo == null)
            return;
            
        SetPath(installationPathInfo, path);

        SetExecutableOverride(installationPathInfo, executableOverride);
    }

    /// <summary>
    /// Splits on ';' and, only when fullPath is set, expands variables, trims illegal characters
    /// and makes each entry absolute. Empty entries stay as empty strings, so positions match the
    /// raw value. Example: ;D:\Tools with fullPath gives an empty first element and D:\Tools
    /// resolved by Path.GetFullPath.
    /// </summary>
    public static string[] SplitPath(string path, bool fullPath)
    {
        string[] paths = path.NullToEmpty().Split(';');

        if (fullPath)
        {
            for (int i = 0; i < paths.Length; i++)
            {
                if (!string.IsNullOrEmpty(paths[i]))
                {
                    string p = paths[i].ExpandVariablesRecursive(0).TrimIllegalPathChars();

                    if (string.IsNullOrEmpty(p))
                        paths[i] = string.Empty;
                    else
                        paths[i] = GetFullPath(p);
                }
            }
        }

        return paths;
    }

    /// <summary>
    /// Splits PATH on the platform separator and returns the first folder that contains exeName,
    /// with trailing backslashes removed. Returns null for an empty name, an unset PATH or no
    /// match.
    /// </summary>
    public static string Where(string exeName)
    {
        if (string.IsNullOrEmpty(exeName))
            return null;

        string environmentVariable = Environment.GetEnvironmentVariable("PATH");

        if (environmentVariable == null)
            return null;

        string where = environmentVariable.Split(System.IO.Path.PathSeparator)
            .FirstOrDefault(p => System.IO.File.Exists(System.IO.Path.Combine(p, exeName)));

        return where?.TrimEnd('\\');
    }

    /// <summary>
    /// When either side is empty the other is returned unchanged, so a missing base path leaves the
    /// check file name relative to the current directory.
    /// </summary>
    private static string CombinePath(string basePath, string checkFileName)
    {
        if (string.IsNullOrEmpty(basePath))
            return checkFileName;

        if (string.IsNullOrEmpty(checkFileName))
            return basePath;

        return FileUtils.Combine(basePath, checkFileName);
    }

    /// <summary>
    /// Path.GetFullPath throws on malformed paths. In that case the raw value is returned, so one
    /// bad entry does not abort SplitPath.
    /// </summary>
    private static string GetFullPath(string value)
    {
        try
        {
            return System.IO.Path.GetFullPath(value);
        }
        catch
        {
            return value;
        }
    }

    /// <summary>
    /// An empty value deletes this application's override; otherwise the existing entry is updated
    /// in place or a new one is appended. Removal takes the index found in ExecutableOverrideArray
    /// and applies it to ExecutableOverrideList, so the two must hold their entries in the same
    /// order.
    /// </summary>
    private static void SetExecutableOverride(InstallationPathInfo installationPathInfo, string value)
    {
        if (installationPathInfo == null)
            return;

        if (string.IsNullOrEmpty(value))
        {
            for (int i = 0; i < OptionManager.Options.ExecutableOverrideArray.Length; i++)
            {
                if (OptionManager.Options.ExecutableOverrideArray[i].Name == installationPathInfo.Name)
                {
                    OptionManager.Options.ExecutableOverrideList.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            CustomInstallationPath customInstallationPath = null;

            foreach (CustomInstallationPath installationPath in OptionManager.Options.ExecutableOverrideArray)
            {
                if (installationPath.Name == installationPathInfo.Name)
                {
                    customInstallationPath = installationPath;
                    break;
                }
            }

            if (customInstallationPath == null)
            {
                customInstallationPath = new CustomInstallationPath
                {
                    Name = installationPathInfo.Name
                };

                OptionManager.Options.ExecutableOverrideList.Add(customInstallationPath);
            }

            customInstallationPath.Path = value;
        }
    }

    /// <summary>
    /// Must pick the same store as GetPaths, keyed on OptionPropertyName, or a saved path would not
    /// be read back. A null or empty path is stored as it is, and GetPaths then treats it as unset.
    /// </summary>
    private static void SetPath(InstallationPathInfo installationPathInfo, string path)
    {
        if (installationPathInfo == null)
            return;

        if (installationPathInfo.OptionPropertyName == null)
        {
            foreach (CustomInstallationPath customInstallationPath in OptionManager.Options.CustomInstallationPathArray)
            {
                if (customInstallationPath.Name == installationPathInfo.Name)
                {
                    customInstallationPath.Path = path;
                    return;
                }
            }

            OptionManager.Options.CustomInstallationPathList.Add(new CustomInstallationPath
            {
                Name = installationPathInfo.Name,
                Path = path
            });
        }
        else
        {
            OptionManager.Options.SetPropertyValue(installationPathInfo.OptionPropertyName, path);
        }
    }

    /// <summary>
    /// Uses only the first existing default folder, so GetPaths never returns several defaults.
    /// Returns false, with paths left null, when withDefault is off or no default folder exists.
    /// </summary>
    private static bool UseDefaultPaths(InstallationPathInfo installationPathInfo, bool withDefault, out string[] paths)
    {
        paths = null;

        if (!withDefault)
            return false;

        string[] defaultPaths = GetDefaultPaths(installationPathInfo);

        string defaultPath = defaultPaths.FirstOrDefault();

        if (string.IsNullOrEmpty(defaultPath))
            return false;

        paths = new[] { defaultPath };
        return true;
    }

    public static void RegisterGlobalInstallationPaths(List<InstallationPathInfo> installationPathInfoList)
    {
    }
}
