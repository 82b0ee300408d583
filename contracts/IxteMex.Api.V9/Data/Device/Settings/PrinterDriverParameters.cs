namespace IxteMex.Api.Data.Device.Settings
{
    public class PrinterDriverParameters
    {
        public object Font0Width { get; set; }

        public object Font1Width { get; set; }

        public object Font2Width { get; set; }

        public object PageWidth { get; set; }

        public object PageHeight { get; set; }

        public object Dpi { get; set; }

        public object MarginLeft { get; set; }

        public object MarginRight { get; set; }

        public object MarginTop { get; set; }

        public object MarginBottom { get; set; }

        public bool CanUseFontSizes { get; set; }

        public bool CanPrintBarcode { get; set; }

        public bool CanPrintLogo { get; set; }

        public bool CanPrintQRCode { get; set; }

        public bool CanPrintImage { get; set; }
    }
}
