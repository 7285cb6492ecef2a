/*
 * Static helpers for file and path handling: joining path pieces with a chosen separator, deleting
 * files by pattern, and detecting a text file's encoding from its byte order mark. They also
 * validate or clean file names and read files while other handles still have them open. The
 * methods share no state, and none calls another.
 */
using System.Globalization;
using System.Text;

namespace Daldevel.Utils.Android
{
    public static class FileUtils
    {
        /// <summary>
        /// Joins two path pieces with one separator between them. A null or empty separator falls
        /// back to the platform directory separator, and an empty piece returns the other one
        /// unchanged.
        /// </summary>
        public static string CombineSpecial(string path1, string path2, string? pathSeparator)
        {
            if (string.IsNullOrEmpty(pathSeparator))
            {
                pathSeparator = Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture);
            }

            if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }

            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            string formattedPath2 = path2;

            if (formattedPath2.StartsWith(pathSeparator))
            {
                // Only one leading separator is removed, so "a" + "//b" with "/" gives "a//b".
                formattedPath2 = formattedPath2.Remove(0, 1);
            }

            // avoids the problem of HostA/Folder1 + /HostB
            if (path1.EndsWith(pathSeparator))
            {
                // For example, "HostA/Folder1/" + "/HostB" gives "HostA/Folder1/HostB".
                return path1 + formattedPath2;
            }

            return path1 + pathSeparator + formattedPath2;
        }

        /// <summary>
        /// Returns false for an empty directory or pattern and true when the directory does not
        /// exist. Otherwise it returns true only if every matching file was deleted.
        /// </summary>
        public static bool DeleteFiles(string directory, string searchPattern, bool throwError = false)
        {
            if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(searchPattern))
            {
                return false;
            }

            directory = Environment.ExpandEnvironmentVariables(directory);

            if (!Directory.Exists(directory))
            {
                return true;
            }

            string[] files = Directory.GetFiles(directory, searchPattern);

            foreach (string file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                    // Files deleted before the failure stay deleted. With throwError false, the
                    // method stops at the first failing file and reports false without trying the
                    // rest.
                    if (throwError)
                    {
                        throw;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static string GetExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            try
            {
                return Path.GetExtension(fileName);
            }
            catch
            {
                return string.Empty;
            }
        }

        // https://stackoverflow.com/a/3825107
        public static Encoding GetFileEncoding(string? fileName)
        {
            // Read the BOM
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }

            FileInfo fileInfo = new FileInfo(fileName);

            try
            {
                using (FileStream fileStream = fileInfo.OpenRead())
                {
                    //Analyze the BOM
                    var encodings = new[]
                        {
                            Encoding.BigEndianUnicode,
                            Encoding.Unicode,
                            Encoding.UTF8
                        };

                    // BOMs are compared in this order and the first full match wins. An empty or
                    // too-short file matches none, because ReadByte returns -1 at end of stream.
                    foreach (Encoding encoding in encodings)
                    {
                        // Rewinds before each candidate, since the previous comparison may have
                        // consumed bytes.
                        fileStream.Position = 0;

                        var extractedPreamble = encoding.GetPreamble();
                        bool match = true;

                        for (int i = 0; match && i < extractedPreamble.Length; i++)
                        {
                            match = extractedPreamble[i] == fileStream.ReadByte();
                        }

                        if (match)
                        {
                            return encoding;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when no BOM matches, or when opening or reading the file throws.
            return Encoding.Default;
        }

        /// <summary>
        /// Empty input yields the root "/"; otherwise a slash is prepended only when absent.
        /// </summary>
        public static string IncludeStartingSlash(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "/";
            }

            if (path.StartsWith("/"))
            {
                return path;
            }
            else
            {
                return "/" + path;
            }
        }

        /// <summary>
        /// False for null, empty, or any name containing a character the platform rejects in file
        /// names.
        /// </summary>
        public static bool IsValidFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            string invalidChars = new string(Path.GetInvalidFileNameChars());

            if (name.IndexOfAny(invalidChars.ToCharArray()) != -1)
            {
                return false;
            }

            return true;
        }

        public static byte[] ReadAllBytes(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new byte[0];
            }

            byte[] bytes;

            // FileShare.ReadWrite lets the read succeed while another handle has the file open for
            // writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int index = 0;
                long fileLength = fs.Length;
                if (fileLength > int.MaxValue)
                    throw new IOException("File too long");
                int count = (int)fileLength;
                bytes = new byte[count];
                // Read may return fewer bytes than requested, so the loop continues until all
                // bytes arrive. A zero return means the file ended before its earlier length was
                // reached.
                while (count > 0)
                {
                    int n = fs.Read(bytes, index, count);
                    if (n == 0)
                        throw new InvalidOperationException("End of file reached before expected");
                    index += n;
                    count -= n;
                }
            }

            return bytes;
        }

        public static string ReadAllText(string path, Encoding encoding)
        {
            using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var sr = new StreamReader(fs, encoding))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Removes every occurrence of each invalid file-name character. Value must not be null,
        /// because Replace is called on it.
        /// </summary>
        public static string TrimIllegalFileChars(string value)
        {
            var invalidChars = new string(Path.GetInvalidFileNameChars());

            for (int i = 0; i < invalidChars.Length; i++)
            {
                var c = invalidChars[i];
                value = value.Replace(c.ToString(), string.Empty);
            }

            return value;
        }
    }
}
