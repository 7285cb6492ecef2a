/*
 * Carries raw certificate bytes and an optional password string, which is null by default.
 */
namespace Services.Android
{
    public class CertificateItem
    {
        public byte[] CertificateData { get; set; }
        public string EncryptedPassword { get; set; } = null;
    }
}
