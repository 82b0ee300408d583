using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>
    /// The QR code of a Kazakh fiscal cheque: the fiscal data operator's cheque link, whose query holds the
    /// fiscal sign (i), the cash register's registration number (f), the sum (s) and the time (t,
    /// yyyyMMddTHHmmss). No file shows the format: this is the operators' public cheque link.
    /// </summary>
    public sealed class QrCodeFiscalKz
    {
        public const int FiscalSignMaxLength = 10;

        public const int RegistrationNumberMaxLength = 12;

        /// <summary>The largest sum: the format sets none, so the last one the server takes.</summary>
        public const decimal MaxPossibleSum = CoreConstants.MaxServerMoneyValue - 0.01m;

        private static readonly Regex Parameter = new Regex(@"[?&]([a-z])=([^&#]*)", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        private QrCodeFiscalKz(long fiscalSign, string registrationNumber, decimal sum, DateTime dateTime)
        {
            FiscalSign = fiscalSign;
            RegistrationNumber = registrationNumber;
            Sum = sum;
            DateTime = dateTime;
        }

        public long FiscalSign { get; }

        public string RegistrationNumber { get; }

        public decimal Sum { get; }

        public DateTime DateTime { get; }

        /// <summary>Reads the code; false when it is not such a link or a value is missing or out of its bounds.</summary>
        public static bool TryParse(string barcode, out QrCodeFiscalKz result)
        {
            result = null;
            if (string.IsNullOrEmpty(barcode))
                return false;
            string fiscalSign = null, registrationNumber = null, sum = null, time = null;
            foreach (Match match in Parameter.Matches(barcode))
            {
                var value = Uri.UnescapeDataString(match.Groups[2].Value);
                switch (char.ToLowerInvariant(match.Groups[1].Value[0]))
                {
                    case 'i': fiscalSign = value; break;
                    case 'f': registrationNumber = value; break;
                    case 's': sum = value; break;
                    case 't': time = value; break;
                }
            }
            if (fiscalSign == null || fiscalSign.Length > FiscalSignMaxLength || !long.TryParse(fiscalSign, NumberStyles.None, CultureInfo.InvariantCulture, out var sign))
                return false;
            if (registrationNumber == null || registrationNumber.Length == 0 || registrationNumber.Length > RegistrationNumberMaxLength || !Regex.IsMatch(registrationNumber, "^[0-9]+$"))
                return false;
            if (sum == null || !decimal.TryParse(sum, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var amount) || amount > MaxPossibleSum)
                return false;
            if (time == null || !DateTime.TryParseExact(time, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                return false;
            result = new QrCodeFiscalKz(sign, registrationNumber, amount, dateTime);
            return true;
        }
    }
}
