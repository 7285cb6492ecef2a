using System.Globalization;

namespace Daldevel.Utils
{
    public static class MACAddressUtils
    {
        /// <summary>
        /// Reads a MAC address of six hexadecimal bytes separated by ":" or "-"
        /// ("00:1A:2B:3C:4D:5E"), or written as twelve digits with no separator. Returns false,
        /// with null bytes, for anything else.
        /// </summary>
        public static bool TryConvertToByteArray(string macAddress, out byte[] bytes)
        {
            bytes = null;

            if (string.IsNullOrWhiteSpace(macAddress))
            {
                return false;
            }

            string value = macAddress.Trim();
            string[] parts = value.Length == 12
                ? Enumerable.Range(0, 6).Select(i => value.Substring(i * 2, 2)).ToArray()
                : value.Split(':', '-');

            if (parts.Length != 6)
            {
                return false;
            }

            var result = new byte[6];

            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length != 2 || !byte.TryParse(parts[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
                {
                    return false;
                }
            }

            bytes = result;
            return true;
        }
    }
}
