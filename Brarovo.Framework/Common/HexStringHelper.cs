using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Brarovo.Framework.Common
{
    /// <summary>Bytes written as hex text: two digits a byte, uppercase; spaces between bytes are allowed when reading.</summary>
    public static class HexStringHelper
    {
        public static string ToHexString(byte[] bytes) => bytes == null ? null : ToHexString(bytes, 0, bytes.Length);

        public static string ToHexString(byte[] bytes, int offset, int length)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));
            var text = new StringBuilder(length * 2);
            for (var i = offset; i < offset + length; i++)
                text.Append(bytes[i].ToString("X2", CultureInfo.InvariantCulture));
            return text.ToString();
        }

        /// <summary>The bytes of hex text; text that is not hex throws.</summary>
        public static byte[] ToByteArray(string hex)
        {
            return TryConvertHexStringToByteArray(hex, out var bytes)
                ? bytes
                : throw new FormatException("'" + hex + "' is not a hex string.");
        }

        public static bool TryConvertHexStringToByteArray(string hex, out byte[] bytes)
        {
            bytes = null;
            if (hex == null)
                return false;
            var digits = new string(hex.Where(c => !char.IsWhiteSpace(c)).ToArray());
            if (digits.Length % 2 != 0)
                return false;
            var result = new byte[digits.Length / 2];
            for (var i = 0; i < result.Length; i++)
            {
                if (!byte.TryParse(digits.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
                    return false;
            }
            bytes = result;
            return true;
        }
    }
}
