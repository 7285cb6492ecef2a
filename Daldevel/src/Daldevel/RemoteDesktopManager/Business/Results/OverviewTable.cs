using System;
using System.Security;
using Daldevel.Cryptography;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// A table inside an entry overview (the custom fields). Its <see cref="OverviewRow.Value"/>
    /// only marks it non-empty, so the exporter keeps it.
    /// </summary>
    public class OverviewTable : OverviewRow
    {
        public string[] Headers { get; set; } = Array.Empty<string>();

        public Entry[][] Rows { get; set; } = Array.Empty<Entry[]>();

        /// <summary>
        /// One cell. A hidden cell exported to a file with a password holds its value encrypted
        /// with that password (see <see cref="Managed.EncryptWithPasswordAsBase64String"/>), to be
        /// decrypted in the page; otherwise it holds the plain value.
        /// </summary>
        public class Entry
        {
            public Entry(string value, bool isHidden)
            {
                Value = value ?? string.Empty;
                IsHidden = isHidden;
                Buttons = Array.Empty<ActionButton>();
            }

            public Entry(string value, SecureString password, bool encrypt, ActionButton[] buttons)
            {
                IsHidden = true;
                Buttons = buttons ?? Array.Empty<ActionButton>();
                IsEncrypted = encrypt && !password.IsNullOrEmpty() && !string.IsNullOrEmpty(value);
                Value = IsEncrypted ? value.EncryptWithPasswordAsBase64String(password.FromSecureString()) : value ?? string.Empty;
            }

            public string Value { get; }

            public bool IsHidden { get; }

            public bool IsEncrypted { get; }

            /// <summary>
            /// The buttons beside the value; a null item means no button at that place.
            /// </summary>
            public ActionButton[] Buttons { get; }
        }
    }
}
