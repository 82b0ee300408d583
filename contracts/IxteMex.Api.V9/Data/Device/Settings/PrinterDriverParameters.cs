namespace IxteMex.Api.Data.Device.Settings
{
    public class PrinterDriverParameters
    {
        public int Font0Width { get; set; }

        public int Font1Width { get; set; }

        public int Font2Width { get; set; }

        public int? PageWidth { get; set; }

        public int? PageHeight { get; set; }

        public int? Dpi { get; set; }

        public int MarginLeft { get; set; }

        public int MarginRight { get; set; }

        public int MarginTop { get; set; }

        public int MarginBottom { get; set; }

        public bool CanUseFontSizes { get; set; }

        public bool CanPrintBarcode { get; set; }

        public bool CanPrintLogo { get; set; }

        public bool CanPrintQRCode { get; set; }

        public bool CanPrintImage { get; set; }
    }
}
