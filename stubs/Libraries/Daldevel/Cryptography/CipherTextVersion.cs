// Stand-in for the maker's Daldevel.Cryptography library: the ciphertext format versions.
namespace Daldevel.Cryptography
{
    public enum CipherTextVersion : byte
    {
        V1 = 1,
        Latest = V1,
    }
}
