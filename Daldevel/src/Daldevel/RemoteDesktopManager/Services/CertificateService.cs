/*
 * Puts the certificate operations behind the ICertificateService contract, so callers resolve them
 * from the service container instead of calling CertificateManager directly. Every member except
 * ServiceName passes its arguments unchanged to the static CertificateManager member of the same
 * name and returns its result. The class holds no fields, so any state and any required call order
 * belong to CertificateManager.
 */
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Client certificates (.pfx/.p12) kept by the application and trusted server certificates of
    /// known hosts, passed to CertificateManager.
    /// </summary>
    public class CertificateService : ICertificateService
    {
        /// <summary>
        /// Built with nameof, so the text follows a rename of the class.
        /// </summary>
        public string ServiceName => nameof(CertificateService);

        public string[] SupportedCertificateExtension => CertificateManager.SupportedCertificateExtension;

        /// <summary>
        /// Null when no installed certificate has the thumbprint.
        /// </summary>
        public X509Certificate2 FindCertificate(string thumbprint) => CertificateManager.FindCertificate(thumbprint);

        public string GenerateSSLCertificateCannotBeVerifiedString(X509Certificate certificate, bool showDetails) => CertificateManager.GenerateSSLCertificateCannotBeVerifiedString(certificate, showDetails);

        public string GenerateX509CertificateInformationString(X509Certificate2 certificate2) => CertificateManager.GenerateX509CertificateInformationString(certificate2);

        /// <summary>
        /// removeInvalidCertificates defaults to false here and in ICertificateService, so a call
        /// that omits it passes false.
        /// </summary>
        public X509Certificate2[] GetCertificates(bool removeInvalidCertificates = false) => CertificateManager.GetCertificates(removeInvalidCertificates);

        public bool InstallCertificate(string path) => CertificateManager.InstallCertificate(path);

        public bool IsCertificateHasPrivateKey(string thumbprint) => CertificateManager.IsCertificateHasPrivateKey(thumbprint);

        /// <summary>
        /// port is a string, not a number; host, port and the known-host file path go through
        /// exactly as given.
        /// </summary>
        public bool IsCertificateTrusted(string host, string port, X509Certificate certificate, string knownHostFilePath) => CertificateManager.IsCertificateTrusted(host, port, certificate, knownHostFilePath);

        public bool IsValidateCertificate(string thumbprint) => CertificateManager.IsValidateCertificate(thumbprint);

        public int KeySizeToInt(CertificateKeySize value) => CertificateManager.KeySizeToInt(value);

        public void SaveToPfx(X509Certificate2 certificate, string fileName, string password) => CertificateManager.SaveToPfx(certificate, fileName, password);

        /// <summary>
        /// Takes the same host, port, certificate and known-host file arguments as
        /// IsCertificateTrusted, plus the skipCertificateValidation flag, which has no default.
        /// </summary>
        public void TrustCertificate(string host, string port, X509Certificate certificate, string knownHostFilePath, bool skipCertificateValidation) => CertificateManager.TrustCertificate(host, port, certificate, knownHostFilePath, skipCertificateValidation);

        public bool UninstallCertificate(string thumbprint) => CertificateManager.UninstallCertificate(thumbprint);

        public bool ValidateDN(string distinguishedName) => CertificateManager.ValidateDN(distinguishedName);
    }
}
