/*
 * Lists the certificate operations callers get through the service container: finding, listing,
 * installing, uninstalling and saving certificates by thumbprint or file, building text about a
 * certificate, and checking or recording trust of a server certificate for a host and port against
 * a known-host file.
 */
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CertificateService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICertificateService : IService
    {
        string[] SupportedCertificateExtension { get; }
        X509Certificate2 FindCertificate(string thumbprint);
        string GenerateSSLCertificateCannotBeVerifiedString(X509Certificate certificate, bool showDetails);
        string GenerateX509CertificateInformationString(X509Certificate2 certificate2);
        /// <summary>
        /// Default values of optional parameters come from the type a call is made through; this
        /// one is false, the same as in CertificateService.
        /// </summary>
        X509Certificate2[] GetCertificates(bool removeInvalidCertificates = false);
        bool InstallCertificate(string path);
        bool IsCertificateHasPrivateKey(string thumbprint);
        bool IsCertificateTrusted(string host, string port, X509Certificate certificate, string knownHostFilePath);
        bool IsValidateCertificate(string thumbprint);
        int KeySizeToInt(CertificateKeySize value);
        void SaveToPfx(X509Certificate2 certificate, string fileName, string password);
        void TrustCertificate(string host, string port, X509Certificate certificate, string knownHostFilePath, bool skipCertificateValidation);
        bool UninstallCertificate(string thumbprint);
        bool ValidateDN(string distinguishedName);
    }
}
