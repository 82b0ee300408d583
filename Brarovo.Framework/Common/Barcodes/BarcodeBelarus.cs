using System.Text.RegularExpressions;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>The code of a Belarusian control or excise mark: its series of 2 letters and its number of 9 or 10 digits.</summary>
    public static class BarcodeBelarus
    {
        private static readonly Regex Mark = new Regex("^[A-Z]{2}[0-9]{9,10}$", RegexOptions.CultureInvariant);

        public static bool IsValid(string barcode) => barcode != null && Mark.IsMatch(barcode);
    }
}
