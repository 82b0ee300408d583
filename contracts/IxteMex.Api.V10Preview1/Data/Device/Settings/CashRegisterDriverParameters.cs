using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class CashRegisterDriverParameters : PrinterDriverParameters
    {
        public bool CanPrintText { get; set; }
        public bool ZeroCashOnClose { get; set; }
        public bool IsCancellationSupported { get; set; }
        public bool IsBillTaskSupported { get; set; }
        public bool NeedToCheckBillNumber { get; set; }
        public bool IsRegisterStatusSupported { get; set; }
        public bool PrintNonFiscalPrepayCheque { get; set; }
        public bool PrintDetailedChequeWithPrepay { get; set; }
        public bool IsCustomDuplicateCheckSupported { get; set; }
        public bool IsBuyChequeSupported { get; set; }
        public bool IsMultipleMarkingCodesPerUnitSupported { get; set; }
    }
}
