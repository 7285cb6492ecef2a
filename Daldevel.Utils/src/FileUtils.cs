using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// File and path helpers that do not throw on empty names and read files that other writers
    /// keep open.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Characters that cannot stand in a path on any supported system.
        /// </summary>
        private static readonly char[] IllegalPathChars = Enumerable.Range(0, 32).Select(i => (char)i).Concat(new[] { '"', '<', '>', '|' }).ToArray();

        /// <summary>
        /// Joins two parts. With no separator this is Path.Combine, so a rooted second part wins;
        /// with a separator, such as "\\" for group paths, the parts are joined with exactly one
        /// separator. An empty part gives the other part unchanged.
        /// </summary>
        public static string Combine(string path1, string path2, string pathSeparator = null)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return path2 ?? string.Empty;
            }

            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            return pathSeparator == null ? Path.Combine(path1, path2) : Android.FileUtils.CombineSpecial(path1, path2, pathSeparator);
        }

        /// <summary>
        /// True when the file exists and holds at least one byte that is not zero, so that an
        /// empty file, or one left full of zeros by a crash, is not taken for a good one.
        /// </summary>
        public static bool FileIsValid(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return false;
            }

            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var buffer = new byte[4096];
                int read;

                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (buffer.AsSpan(0, read).ContainsAnyExcept((byte)0))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The folder part of the path; "" when there is none or the path is malformed.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            try
            {
                return Path.GetDirectoryName(path) ?? string.Empty;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A size for display, in the largest unit that keeps the number at or above one:
        /// "512 Bytes", "1.5 KB", "20 MB", "2.25 GB" (current culture, up to two decimals).
        /// </summary>
        public static string GetDisplayFileSize(long size)
        {
            string[] units = { "Bytes", "KB", "MB", "GB" };
            double value = size;
            int unit = 0;

            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return value.ToString("#,##0.##", CultureInfo.CurrentCulture) + " " + units[unit];
        }

        /// <summary>
        /// The extension with its dot, as in ".txt"; "" when there is none or the name is empty.
        /// </summary>
        public static string GetExtension(this string fileName)
        {
            return Android.FileUtils.GetExtension(fileName);
        }

        /// <summary>
        /// The file name without folder and extension; "" for an empty or malformed name.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            try
            {
                return Path.GetFileNameWithoutExtension(path) ?? string.Empty;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The length of the file in bytes, or 0 when it does not exist.
        /// </summary>
        public static long GetFileSize(string fileName)
        {
            var info = new FileInfo(fileName);

            return info.Exists ? info.Length : 0;
        }

        /// <summary>
        /// The file version stored in the file's version resource, or "" when the file has none
        /// or cannot be read.
        /// </summary>
        public static string GetFileVersion(string fileName)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(fileName).FileVersion ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the whole file while other writers keep it open.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            return Android.FileUtils.ReadAllBytes(path);
        }

        /// <summary>
        /// Reads the whole file as text while other writers keep it open; UTF-8 unless the file
        /// starts with a byte-order mark.
        /// </summary>
        public static string ReadAllText(string path)
        {
            return Android.FileUtils.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Sets or clears the read-only attribute of an existing file; a missing file is left
        /// alone.
        /// </summary>
        public static void SetFileReadOnly(string fileName, bool readOnly)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return;
            }

            FileAttributes attributes = File.GetAttributes(fileName);
            attributes = readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly;
            File.SetAttributes(fileName, attributes);
        }

        /// <summary>
        /// Removes every character that cannot stand in a file name, the path separator included.
        /// </summary>
        public static string TrimIllegalFileChars(string value)
        {
            return Android.FileUtils.TrimIllegalFileChars(value ?? string.Empty);
        }

        /// <summary>
        /// Removes the characters that cannot stand in a path (control characters, quotes, "&lt;",
        /// "&gt;" and "|"), so a quoted path such as "\"C:\\Tools\\app.exe\"" loses its quotes.
        /// </summary>
        public static string TrimIllegalPathChars(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return string.Concat(value.Where(c => Array.IndexOf(IllegalPathChars, c) < 0));
        }
    }
}
