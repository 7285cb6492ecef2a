// Stand-in for the maker's Daldevel.Cryptography library: the error that every failed encryption or decryption raises.
namespace Daldevel.Cryptography
{
    public class DaldevelCryptoException : Exception
    {
        public DaldevelCryptoException(string message)
            : base(message)
        {
        }

        public DaldevelCryptoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
