using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// The driver parameters a cash register reports.
    /// </summary>
    [Serializable]
    public class CashRegisterDriverParameters
    {
        public int Font0Width { get; set; }

        public int Font1Width { get; set; }

        public int Font2Width { get; set; }

        public bool CanPrintText { get; set; }

        public bool ZeroCashOnClose { get; set; }

        public bool CanPrintBarcode { get; set; }

        public bool CanPrintLogo { get; set; }

        public bool CanPrintQRCode { get; set; }

        public bool CanUseFontSizes { get; set; }

        public bool IsCancellationSupported { get; set; }

        public bool IsBillTaskSupported { get; set; }

        public bool IsRegisterStatusSupported { get; set; }
    }
}
