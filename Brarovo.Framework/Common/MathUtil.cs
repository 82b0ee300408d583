using System;
using System.Security.Cryptography;
using System.Text;

namespace Brarovo.Framework.Common
{
    public static class MathUtil
    {
        /// <summary>The SHA-1 hash of the text's UTF-8 bytes, as 40 lowercase hex digits (how a password is sent to the server).</summary>
        public static string HexSHA1(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
                var hex = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
