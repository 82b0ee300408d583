using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// What a cash register driver can do and how it prints.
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

        public bool NeedToCheckBillNumber { get; set; }

        public bool IsRegisterStatusSupported { get; set; }

        public bool PrintNonFiscalPrepayCheque { get; set; }

        public bool PrintDatailedChequeWithPrepay { get; set; }

        public bool IsCustomDuplicateCheckSupported { get; set; }
    }
}
