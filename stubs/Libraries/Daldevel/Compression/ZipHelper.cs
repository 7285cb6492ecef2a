// Stand-in for the maker's Daldevel.Compression library: single-entry password zips (ZipCrypto or WinZip AES-256), deflated with System.IO.Compression.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Compression
{
    public static class ZipHelper
    {
        private const ushort AesMethod = 99;
        private const ushort DeflateMethod = 8;

        /// <summary>
        /// Zips the file at sourceFileName into zipFileName as one entry named entryName.
        /// </summary>
        public static void CreateZipFileFromFile(string sourceFileName, string zipFileName, string entryName, string password, bool useZipCrypto)
        {
            WriteZip(zipFileName, entryName, File.ReadAllBytes(sourceFileName), password, useZipCrypto);
        }

        /// <summary>
        /// Zips the UTF-8 text into zipFileName as one entry named entryName. With a password the
        /// entry is encrypted: with ZipCrypto when asked, else with WinZip AES-256.
        /// </summary>
        public static void CreateZipFileFromString(string zipFileName, string entryName, string content, string password, bool useZipCrypto)
        {
            WriteZip(zipFileName, entryName, Encoding.UTF8.GetBytes(content ?? string.Empty), password, useZipCrypto);
        }

        private static void WriteZip(string zipFileName, string entryName, byte[] content, string password, bool useZipCrypto)
        {
            if (string.IsNullOrEmpty(password))
            {
                using var file = new FileStream(zipFileName, FileMode.Create, FileAccess.Write);
                using var archive = new ZipArchive(file, ZipArchiveMode.Create);
                using var entryStream = archive.CreateEntry(entryName).Open();
                entryStream.Write(content);
                return;
            }

            uint crc = Crc32.Compute(content);
            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var deflate = new DeflateStream(buffer, CompressionLevel.Optimal, true))
                {
                    deflate.Write(content);
                }

                compressed = buffer.ToArray();
            }

            bool aes = !useZipCrypto;
            byte[] payload = aes ? EncryptAes(compressed, password) : EncryptZipCrypto(compressed, password, crc);
            byte[] name = Encoding.UTF8.GetBytes(entryName);
            // AE-2 extra field: vendor version 2, vendor "AE", AES-256, real method deflate.
            byte[] extra = aes ? new byte[] { 0x01, 0x99, 7, 0, 2, 0, (byte)'A', (byte)'E', 3, (byte)DeflateMethod, 0 } : Array.Empty<byte>();
            ushort method = aes ? AesMethod : DeflateMethod;
            uint storedCrc = aes ? 0 : crc; // AE-2 leaves the CRC out
            ushort flags = 1 | 1 << 11; // encrypted, UTF-8 name
            ushort version = aes ? (ushort)51 : (ushort)20;
            uint dosTime = ToDosTime(DateTime.Now);

            using var output = new FileStream(zipFileName, FileMode.Create, FileAccess.Write);
            using var writer = new BinaryWriter(output);

            writer.Write(0x04034b50u);
            writer.Write(version);
            writer.Write(flags);
            writer.Write(method);
            writer.Write(dosTime);
            writer.Write(storedCrc);
            writer.Write((uint)payload.Length);
            writer.Write((uint)content.Length);
            writer.Write((ushort)name.Length);
            writer.Write((ushort)extra.Length);
            writer.Write(name);
            writer.Write(extra);
            writer.Write(payload);

            long centralStart = output.Position;
            writer.Write(0x02014b50u);
            writer.Write(version);
            writer.Write(version);
            writer.Write(flags);
            writer.Write(method);
            writer.Write(dosTime);
            writer.Write(storedCrc);
            writer.Write((uint)payload.Length);
            writer.Write((uint)content.Length);
            writer.Write((ushort)name.Length);
            writer.Write((ushort)extra.Length);
            writer.Write((ushort)0); // comment
            writer.Write((ushort)0); // disk
            writer.Write((ushort)0); // internal attributes
            writer.Write(0u); // external attributes
            writer.Write(0u); // local header offset
            writer.Write(name);
            writer.Write(extra);
            long centralSize = output.Position - centralStart;

            writer.Write(0x06054b50u);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)1);
            writer.Write((ushort)1);
            writer.Write((uint)centralSize);
            writer.Write((uint)centralStart);
            writer.Write((ushort)0);
        }

        /// <summary>
        /// Traditional PKWARE encryption: a 12-byte header whose last byte checks the CRC, then
        /// the data, both through the password-keyed stream.
        /// </summary>
        private static byte[] EncryptZipCrypto(byte[] data, string password, uint crc)
        {
            uint key0 = 0x12345678, key1 = 0x23456789, key2 = 0x34567890;

            void UpdateKeys(byte b)
            {
                key0 = Crc32.Update(key0, b);
                key1 = (key1 + (key0 & 0xFF)) * 134775813 + 1;
                key2 = Crc32.Update(key2, (byte)(key1 >> 24));
            }

            byte Encrypt(byte plain)
            {
                ushort temp = (ushort)(key2 | 2);
                byte cipher = (byte)(plain ^ (byte)((temp * (temp ^ 1)) >> 8));
                UpdateKeys(plain);
                return cipher;
            }

            foreach (byte b in Encoding.UTF8.GetBytes(password))
            {
                UpdateKeys(b);
            }

            var header = RandomNumberGenerator.GetBytes(12);
            header[11] = (byte)(crc >> 24);
            var result = new byte[12 + data.Length];
            for (int i = 0; i < 12; i++)
            {
                result[i] = Encrypt(header[i]);
            }

            for (int i = 0; i < data.Length; i++)
            {
                result[12 + i] = Encrypt(data[i]);
            }

            return result;
        }

        /// <summary>
        /// WinZip AES-256: salt, password check, AES-CTR data (little-endian counter from 1) and
        /// a 10-byte HMAC-SHA1 of the encrypted data.
        /// </summary>
        private static byte[] EncryptAes(byte[] data, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            var keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 1000, HashAlgorithmName.SHA1, 66);
            var aesKey = keys.AsSpan(0, 32).ToArray();
            var macKey = keys.AsSpan(32, 32).ToArray();

            var encrypted = new byte[data.Length];
            using (var aes = Aes.Create())
            {
                aes.Key = aesKey;
                var counter = new byte[16];
                var keyStream = new byte[16];
                for (int offset = 0, block = 1; offset < data.Length; offset += 16, block++)
                {
                    BitConverter.TryWriteBytes(counter, (long)block);
                    aes.EncryptEcb(counter, keyStream, PaddingMode.None);
                    for (int i = 0; i < 16 && offset + i < data.Length; i++)
                    {
                        encrypted[offset + i] = (byte)(data[offset + i] ^ keyStream[i]);
                    }
                }
            }

            var mac = HMACSHA1.HashData(macKey, encrypted);
            using var result = new MemoryStream();
            result.Write(salt);
            result.Write(keys, 64, 2);
            result.Write(encrypted);
            result.Write(mac, 0, 10);
            return result.ToArray();
        }

        private static uint ToDosTime(DateTime time)
        {
            return (uint)((time.Year - 1980) << 25 | time.Month << 21 | time.Day << 16 | time.Hour << 11 | time.Minute << 5 | time.Second / 2);
        }
    }
}
