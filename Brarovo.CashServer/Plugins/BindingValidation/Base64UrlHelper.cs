/*
 * Turns Base64Url text into bytes by mapping its URL-safe characters back to standard Base64 and
 * restoring the padding the encoding leaves out.
 */
using System;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal static class Base64UrlHelper
    {
        public static byte[] Decode(string base64Url)
        {
            var base64 = base64Url.Replace('-', '+').Replace('_', '/');
            // For example, 6 characters gives remainder 2 and gets "==". Remainder 1 can never
            // come from real input, so it is rejected.
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
                case 0: break;
                default: throw new FormatException("Invalid Base64Url string length");
            }

            return Convert.FromBase64String(base64);
        }
    }
}
