// Stand-in for braratroCard5.Mobile.Contracts' GuidToCodeConverter (mobile card channel contract, not served by any registry):
// the short code of an id that the cash server prints on a bill and the app sends back (Consts.ShortCodeRegex).
using System;
using System.Linq;
using System.Numerics;

namespace braratroCard5.Mobile.Contracts
{
    public static class GuidToCodeConverter
    {
        /// <summary>The alphabets a code is written in (our choice: upper case, as codes are compared ignoring case).</summary>
        public static class Alphabet
        {
            public const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            public const string LettersAndDigits = "0123456789" + Letters;
        }

        /// <summary>
        /// The id's 16 bytes read as an unsigned number, its last <paramref name="length"/> digits written in
        /// <paramref name="alphabet"/> (whose first character is the zero). The code is short, so two ids may share it.
        /// </summary>
        public static string Encode(Guid id, int length, string alphabet)
        {
            var number = new BigInteger(id.ToByteArray().Concat(new byte[] { 0 }).ToArray());
            var code = new char[length];
            for (var i = length - 1; i >= 0; i--)
            {
                code[i] = alphabet[(int)(number % alphabet.Length)];
                number /= alphabet.Length;
            }
            return new string(code);
        }
    }
}
