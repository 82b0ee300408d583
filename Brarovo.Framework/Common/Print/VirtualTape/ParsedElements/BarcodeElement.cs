namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>A barcode of the virtual tape.</summary>
    public sealed class BarcodeElement
    {
        /// <param name="barcode">The digits of the barcode.</param>
        /// <param name="isHri">Whether the digits are printed under the bars.</param>
        /// <param name="align">"left", "center" or "right".</param>
        /// <param name="heightRatio">The height of the bars as a share of their width.</param>
        public BarcodeElement(string barcode, bool isHri, string align, double heightRatio)
        {
            Barcode = barcode;
            IsHri = isHri;
            Align = align;
            HeightRatio = heightRatio;
        }

        public string Barcode { get; }

        public bool IsHri { get; }

        public string Align { get; }

        public double HeightRatio { get; }
    }
}
