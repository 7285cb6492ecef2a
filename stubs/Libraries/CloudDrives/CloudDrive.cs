// Stand-in for the Dropbox and Google Drive services and their clients (sign-in cloud services no registry serves a client for): each drive keeps its accounts' files in a folder on this machine and refuses a wrong account.
using System.Collections.Concurrent;

namespace CloudDrives
{
    public sealed class CloudDrive
    {
        private readonly ConcurrentDictionary<string, string> accounts = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private CloudDrive(string name)
        {
            Name = name;
            Folder = Path.Combine(Path.GetTempPath(), name);
        }

        public static CloudDrive Dropbox { get; } = new CloudDrive("Dropbox");

        public static CloudDrive GoogleDrive { get; } = new CloudDrive("GoogleDrive");

        public string Name { get; }

        /// <summary>Where the drive keeps its accounts' files, a folder each (a folder under the temporary folder unless set).</summary>
        public string Folder { get; set; }

        /// <summary>Opens an account with its password; only registered accounts sign in.</summary>
        public void AddAccount(string account, string password)
        {
            accounts[account] = password;
            Directory.CreateDirectory(Path.Combine(Folder, account));
        }

        /// <summary>The file at <paramref name="path"/> in the account, null when there is none; a missing folder throws DirectoryNotFoundException.</summary>
        public byte[] Download(string account, string password, string path)
        {
            string file = Locate(account, password, path);
            if (!Directory.Exists(Path.GetDirectoryName(file)))
            {
                throw new DirectoryNotFoundException(string.Format("{0}: the folder of {1} does not exist.", Name, path));
            }

            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        /// <summary>Writes the file at <paramref name="path"/> in the account; its folder must exist.</summary>
        public void Upload(string account, string password, string path, byte[] data)
        {
            string file = Locate(account, password, path);
            if (!Directory.Exists(Path.GetDirectoryName(file)))
            {
                throw new DirectoryNotFoundException(string.Format("{0}: the folder of {1} does not exist.", Name, path));
            }

            File.WriteAllBytes(file, data);
        }

        private string Locate(string account, string password, string path)
        {
            if (string.IsNullOrEmpty(account) || !accounts.TryGetValue(account, out string known) || known != password)
            {
                throw new UnauthorizedAccessException(string.Format("{0} refused the account {1}: the account or the password is not valid.", Name, account));
            }

            return Path.Combine(Folder, account, path.TrimStart('/'));
        }
    }
}
