/*
 * Manages client certificates kept in the options, and a text file that records trusted server
 * certificates. Each installed certificate is stored as a CertificateItem in
 * OptionManager.Options.InstalledCertificates, holding the raw file bytes and a password passed
 * through UnsafeEncryptionManager with Key(). Every lookup re-imports all installed certificates
 * through GetCertificates, so FindCertificate and the two validity checks do a full import on each
 * call. Any change to the installed list is followed by SaveOptions(false) and
 * SaveOptionsSensitive. Server trust is kept as one line per host, port and public key, which
 * IsCertificateTrusted matches exactly and TrustCertificate appends.
 */
using Android.Net;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using Services.Android;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Environment = System.Environment;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CertificateManager
    {
        /// <summary>
        /// File extensions accepted for certificate import, both PKCS#12 containers.
        /// </summary>
        public static string[] SupportedCertificateExtension = new string[] { ".p12", ".pfx" };

        /// <summary>
        /// Imports every installed certificate and returns the first one whose thumbprint matches,
        /// ignoring case. Returns null when none matches.
        /// </summary>
        public static X509Certificate2 FindCertificate(string thumbprint)
        {
            var certificate2s = GetCertificates();
            foreach (var certificate2 in certificate2s)
            {
                if (CompareThumbprint(certificate2.Thumbprint, thumbprint))
                    return certificate2;
            }
            return null;
        }

        /// <summary>
        /// Fills the resource message with the certificate's simple subject name and the
        /// application name, then adds a blank line. When showDetails is set, the full report from
        /// GenerateX509CertificateInformationString follows it.
        /// </summary>
        public static string GenerateSSLCertificateCannotBeVerifiedString(X509Certificate certificate, bool showDetails)
        {
            // Wraps the certificate in an X509Certificate2, which provides GetNameInfo and the
            // fields used in the detail report.
            var cert_crypto = new X509Certificate2(certificate);
            string msg = MsgResources.TheIdentityOfXCanNotBeVerifiedByZ;
            msg = String.Format(msg, cert_crypto.GetNameInfo(X509NameType.SimpleName, false), ApplicationService.ApplicationName);
            msg += Environment.NewLine + Environment.NewLine;
            if (showDetails)
            {
                msg += GenerateX509CertificateInformationString(cert_crypto);
            }
            return msg;
        }

        /// <summary>
        /// Builds a plain-text report. Issued to, Issued by and Expires come first, then titled
        /// sections separated by blank lines. The last section is the certificate's own ToString
        /// output.
        /// </summary>
        public static string GenerateX509CertificateInformationString(X509Certificate2 certificate2)
        {
            var result = string.Empty;
            result += String.Format("Issued to: {0}" + Environment.NewLine, certificate2.GetNameInfo(X509NameType.SimpleName, false));
            // Passing true asks for the issuer's simple name instead of the subject's.
            result += String.Format("Issued by: {0}" + Environment.NewLine, certificate2.GetNameInfo(X509NameType.SimpleName, true));
            result += String.Format("Expires: {0}" + Environment.NewLine, certificate2.GetExpirationDateString());

            result += Environment.NewLine + Environment.NewLine + "Subject" + Environment.NewLine + "=======" + Environment.NewLine + certificate2.Subject + Environment.NewLine + Environment.NewLine;
            result += "Issuer" + Environment.NewLine + "======" + Environment.NewLine + certificate2.Issuer + Environment.NewLine + Environment.NewLine;
            result += "Version" + Environment.NewLine + "=======" + Environment.NewLine + certificate2.Version + Environment.NewLine + Environment.NewLine;
            result += String.Format("Valid From: {0}" + Environment.NewLine, certificate2.NotBefore);
            result += String.Format("Valid To: {0}" + Environment.NewLine, certificate2.NotAfter);
            result += Environment.NewLine + "Thumbprint" + Environment.NewLine + "==========" + Environment.NewLine + certificate2.Thumbprint + Environment.NewLine + Environment.NewLine;
            result += "Serial Number" + Environment.NewLine + "============" + Environment.NewLine + certificate2.SerialNumber + Environment.NewLine + Environment.NewLine;
            result += "Friendly Name" + Environment.NewLine + "============" + Environment.NewLine + certificate2.PublicKey.Oid.FriendlyName + Environment.NewLine + Environment.NewLine;
            result += "Public Key Format" + Environment.NewLine + "===============" + Environment.NewLine + certificate2.PublicKey.EncodedKeyValue.Format(false) + Environment.NewLine + Environment.NewLine;
            result += "Raw Data Length" + Environment.NewLine + "==============" + Environment.NewLine + certificate2.RawData.Length + Environment.NewLine + Environment.NewLine;
            result += "Certificate to string" + Environment.NewLine + "================" + Environment.NewLine + certificate2 + Environment.NewLine;
            return result;
        }

        /// <summary>
        /// Returns every certificate in every installed item; one PKCS#12 blob can yield several.
        /// By default a failed import is only logged and that item is skipped. With
        /// removeInvalidCertificates set, the failed items are removed, the user is told how many
        /// were removed, and both option sets are saved.
        /// </summary>
        public static X509Certificate2[] GetCertificates(bool removeInvalidCertificates = false)
        {
            var certificates = new List<X509Certificate2>();
            var toDelete = new List<CertificateItem>();
            foreach (var certificateItem in OptionManager.Options.InstalledCertificates)
            {
                try
                {
                    // Recovers the stored password with the same Key() used by InstallCertificate.
                    // Using a different key would make every import fail.
                    var password = UnsafeEncryptionManager.Deobfuscate(certificateItem.EncryptedPassword, Key());
                    var collection = new X509Certificate2Collection();
                    collection.Import(certificateItem.CertificateData, password, X509KeyStorageFlags.DefaultKeySet);
                    foreach (var cert in collection)
                    {
                        certificates.Add(cert);
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogError(e);

                    if (removeInvalidCertificates)
                        toDelete.Add(certificateItem);
                }
            }

            // Removal happens after the loop, because the collection cannot be changed while it is
            // being enumerated.
            if (removeInvalidCertificates && toDelete.Count > 0)
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.XCertificatesCouldNotBeRecoveredAndHaveBeenRemoved, toDelete.Count.ToString()), false);

                foreach (var deleteItem in toDelete)
                {
                    OptionManager.Options.InstalledCertificates.Remove(deleteItem);
                }

                OptionManager.SaveOptions(false);
                OptionManager.SaveOptionsSensitive();
            }

            return certificates.ToArray();
        }

        /// <summary>
        /// Returns true only when a line of the known-hosts file equals "host, port, publickey" for
        /// this certificate exactly. Missing arguments, a missing file, a failed key read or a read
        /// error all return false.
        /// </summary>
        public static bool IsCertificateTrusted(string host, string port, X509Certificate certificate, string knownHostFilPath)
        {
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port) || certificate == null || !File.Exists(knownHostFilPath))
                return false;

            string knownCertificateString = GetTrustedCertificateInfo(host, port, certificate);
            if (knownCertificateString == null)
                return false;

            try
            {
                // Reads line by line and stops at the first exact match, so a file with duplicate
                // lines still gives true.
                using (StreamReader r = File.OpenText(knownHostFilPath))
                {
                    string line = string.Empty;
                    while ((line = r.ReadLine()) != null)
                    {
                        if (line == knownCertificateString)
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
            }

            return false;
        }

        /// <summary>
        /// Appends the certificate's host, port and public-key line to the known-hosts file,
        /// creating the file if needed. Missing arguments or a failed key read make it do nothing.
        /// Write errors are logged, not thrown.
        /// </summary>
        public static void TrustCertificate(string host, string port, X509Certificate certificate, string knownHostFilePath, bool skipCertificateValidation)
        {
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port) || certificate == null || string.IsNullOrEmpty(knownHostFilePath))
                return;

            // Verify that the certificate is not already trusted
            if (!skipCertificateValidation && IsCertificateTrusted(host, port, certificate, knownHostFilePath))
                return;

            string knownCertificateString = GetTrustedCertificateInfo(host, port, certificate);
            if (knownCertificateString == null)
                return;

            try
            {
                using (StreamWriter w = File.AppendText(knownHostFilePath))
                {
                    w.WriteLine(knownCertificateString);
                }
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
            }
        }

        /// <summary>
        /// Removes every installed item that contains a certificate with this thumbprint, then
        /// saves. An import error on any item jumps to the catch, returns false and removes
        /// nothing. Returns true even when no item matched.
        /// </summary>
        public static bool UninstallCertificate(string thumbprint)
        {
            try
            {
                var toDeleteCertificates = new List<CertificateItem>();
                foreach (var certificateItem in OptionManager.Options.InstalledCertificates)
                {
                    var password = UnsafeEncryptionManager.Deobfuscate(certificateItem.EncryptedPassword, Key());

                    var collection = new X509Certificate2Collection();
                    collection.Import(certificateItem.CertificateData, password, X509KeyStorageFlags.PersistKeySet);
                    foreach (var cert in collection)
                    {
                        if (CompareThumbprint(cert.Thumbprint, thumbprint))
                        {
                            toDeleteCertificates.Add(certificateItem);
                            // One match is enough to mark the item, so the other certificates in
                            // the same blob are not checked.
                            break;
                        }
                    }
                }

                if (toDeleteCertificates.Count > 0)
                {
                    foreach (var deleteCertificate in toDeleteCertificates)
                    {
                        OptionManager.Options.InstalledCertificates.Remove(deleteCertificate);
                    }

                    OptionManager.SaveOptions(false);
                    OptionManager.SaveOptionsSensitive();
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Ignores case, so "ab12" and "AB12" count as the same thumbprint.
        /// </summary>
        private static bool CompareThumbprint(string thumbprint1, string thumbprint2)
        {
            return string.Equals(thumbprint1, thumbprint2, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Produces the known-hosts line format, e.g. host "srv" and port "3389" give "srv, 3389, "
        /// followed by the public key as a hex string. Returns null if the key cannot be read,
        /// which callers take as a reason to stop.
        /// </summary>
        private static String GetTrustedCertificateInfo(string host, string port, X509Certificate certificate)
        {
            try
            {
                return String.Format("{0}, {1}, {2}", host, port, certificate.GetPublicKeyString());
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
                return null;
            }
        }

        private static string Key()
        {
            return "{BA560A6A-C6FD-49A3-BF31-1CE9D8878286}";
        }

        /// <summary>
        /// Asks for a password, reads the file at the given URI and imports it. For each
        /// private-key certificate not already installed, it stores the file bytes and the
        /// transformed password. Returns false on cancel, a missing file or any error, and true
        /// otherwise, even if nothing was added.
        /// </summary>
        public static bool InstallCertificate(string path)
        {
            try
            {
                // The validator always accepts, so any text, including an empty string, is used as
                // the password.
                var password = UIService.ShowTextFieldSheetAlert(UIResources.lblPassword, string.Empty, arg =>
                {
                    return true;
                });

                // A null result means the prompt was cancelled.
                if (password == null) // Cancelled
                    return false;

                var certificateCollection = new X509Certificate2Collection();
                
                global::Android.Net.Uri _uri = global::Android.Net.Uri.Parse(path);
                if (_uri == null || !_uri.FileExits())
                    return false;

                var certificateData = _uri.ReadAllBytes();

                try
                {
                    // PersistKeySet is used here, while GetCertificates imports with
                    // DefaultKeySet.
                    certificateCollection.Import(certificateData, password, X509KeyStorageFlags.PersistKeySet);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // Handling of common exception that can occur because of the wrong password
                    UIUtils.ShowToast(MsgResources.YourCertificateOrPasswordIsInvalid, ToastLength.Long);
                    // The exception is rethrown after the toast, so the outer catch logs it and
                    // the method returns false.
                    throw;
                }

                if (certificateCollection.Count > 0)
                { 
                    foreach (var certificate2 in certificateCollection)
                    {
                        // Certificates without a private key are skipped and never stored.
                        if (!certificate2.HasPrivateKey)
                            continue;
                        
                        // The whole file's bytes are stored, not just this certificate, so
                        // GetCertificates later re-imports the full collection from it.
                        if (FindCertificate(certificate2.Thumbprint) == null)
                        {
                            CertificateItem certificateItem = new CertificateItem()
                            {
                                EncryptedPassword = UnsafeEncryptionManager.Obfuscate(password, Key()),
                                CertificateData = certificateData
                            };

                            OptionManager.Options.InstalledCertificates.Add(certificateItem);
                        }
                    }

                    // Saves whenever the import produced any certificate, even if all of them were
                    // skipped or already installed.
                    OptionManager.SaveOptions(false);
                    OptionManager.SaveOptionsSensitive();
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// An empty thumbprint or no match gives false. Otherwise the result reflects the private
        /// key of the certificate that was re-imported.
        /// </summary>
        public static bool IsCertificateHasPrivateKey(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return false;

            var certificate = FindCertificate(thumbprint);
            return certificate != null && certificate.HasPrivateKey;
        }

        /// <summary>
        /// True when an installed certificate with this thumbprint can be imported now. Expiry and
        /// chain are not checked.
        /// </summary>
        public static bool IsValidateCertificate(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return false;

            return FindCertificate(thumbprint) != null;
        }

        /// <summary>
        /// Converts the enum to a bit count. Any value not listed, including ones added later,
        /// gives 4096.
        /// </summary>
        public static int KeySizeToInt(CertificateKeySize value)
        {
            switch (value)
            {
                case CertificateKeySize.e_384:
                    return 384;

                case CertificateKeySize.e_512:
                    return 512;

                case CertificateKeySize.e_1024:
                    return 1024;

                case CertificateKeySize.e_2048:
                    return 2048;

                case CertificateKeySize.e_8192:
                    return 8192;

                case CertificateKeySize.e_16384:
                    return 16384;

                default:
                    return 4096;
            }
        }

        /// <summary>
        /// Writes the certificate and its private key as a PFX file, replacing any existing file. A
        /// null certificate or empty file name does nothing.
        /// </summary>
        public static void SaveToPfx(X509Certificate2 certificate, string fileName, string password)
        {
            if (string.IsNullOrEmpty(fileName) || certificate == null)
                return;

            // An empty password is passed to Export as null instead of as an empty string.
            if (password == string.Empty)
                password = null;

            using (Stream stream = File.Create(fileName))
            {
                byte[] exported = certificate.Export(X509ContentType.Pfx, password);
                stream.Write(exported, 0, exported.Length);
                stream.Close();
            }
        }

        /// <summary>
        /// A name the X500 parser rejects with a CryptographicException shows that exception's
        /// message to the user and returns false. Exceptions of any other type are not caught here.
        /// </summary>
        public static bool ValidateDN(string distinguishedName)
        {
            try
            {
                var result = new X500DistinguishedName(distinguishedName);
                return true;
            }
            catch (System.Security.Cryptography.CryptographicException e)
            {
                UIService.ShowValidationMessage(e.Message);
            }

            return false;
        }
    }
}
