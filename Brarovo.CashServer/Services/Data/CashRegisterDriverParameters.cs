/*
 * Cash-register settings built on top of printer driver parameters. The full constructor passes
 * the printer values to the base class and keeps the eleven register-specific flags in readonly
 * fields, which get-only properties expose. Once constructed, none of them changes.
 */
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Framework.Attributes;

namespace Brarovo.CashServer.Services.Data
{
    [CashServerDataClass]
    public sealed class CashRegisterDriverParameters : PrinterDriverParameters, ICashRegisterDriverParameters
    {
        /// <summary>
        /// Leaves every register flag false; the base parameterless constructor keeps its 42-dot
        /// font width defaults.
        /// </summary>
        public CashRegisterDriverParameters()
        {
        }

        /// <summary>
        /// All arguments are positional and most are bool, so swapping two still compiles.
        /// widthInDots and heightInDots become the base PageWidth and PageHeight. canPrintText sits
        /// between the margins and canPrintBarCode in this list but is kept here rather than passed
        /// to the base.
        /// </summary>
        public CashRegisterDriverParameters(System.Guid deviceId, int font0Width, int font1Width, int font2Width,
            int? widthInDots, int? heightInDots, int? dpi, int marginLeft, int marginRight, int marginTop, int marginBottom,
            bool canPrintText, bool canPrintBarCode, bool canPrintLogo, bool canPrintQRCode, bool canPrintImage,
            bool canUseFontSizes, bool zeroCashOnClose, bool isCancellationSupported, bool isBillTaskSupported,
            bool needToCheckBillNumber, bool isRegisterStatusSupported, bool printNonFiscalPrepayCheque,
            bool printDetailedChequeWithPrepay, bool isCustomDuplicateCheckSupported, bool isBuyChequeSupported,
            bool isMultipleMarkingCodesPerUnitSupported)
            : base(deviceId, font0Width, font1Width, font2Width, widthInDots, heightInDots, dpi, marginLeft, marginRight, marginTop, marginBottom,
                   canPrintBarCode, canPrintLogo, canPrintQRCode, canPrintImage, canUseFontSizes)
        {
            // Readonly fields, so these constructor assignments are the only place the flags get
            // their values.
            this.canPrintText = canPrintText;
            this.zeroCashOnClose = zeroCashOnClose;
            this.isCancellationSupported = isCancellationSupported;
            this.isBillTaskSupported = isBillTaskSupported;
            this.needToCheckBillNumber = needToCheckBillNumber;
            this.isRegisterStatusSupported = isRegisterStatusSupported;
            this.printNonFiscalPrepayCheque = printNonFiscalPrepayCheque;
            this.printDetailedChequeWithPrepay = printDetailedChequeWithPrepay;
            this.isCustomDuplicateCheckSupported = isCustomDuplicateCheckSupported;
            this.isBuyChequeSupported = isBuyChequeSupported;
            this.isMultipleMarkingCodesPerUnitSupported = isMultipleMarkingCodesPerUnitSupported;
        }

        private readonly bool canPrintText;

        public bool CanPrintText => canPrintText;

        private readonly bool zeroCashOnClose;

        public bool ZeroCashOnClose => zeroCashOnClose;

        private readonly bool isCancellationSupported;

        public bool IsCancellationSupported => isCancellationSupported;

        private readonly bool isBillTaskSupported;

        public bool IsBillTaskSupported => isBillTaskSupported;

        private readonly bool needToCheckBillNumber;

        public bool NeedToCheckBillNumber => needToCheckBillNumber;

        private readonly bool isRegisterStatusSupported;

        public bool IsRegisterStatusSupported => isRegisterStatusSupported;

        private readonly bool printNonFiscalPrepayCheque;

        public bool PrintNonFiscalPrepayCheque => printNonFiscalPrepayCheque;

        private readonly bool printDetailedChequeWithPrepay;

        public bool PrintDetailedChequeWithPrepay => printDetailedChequeWithPrepay;

        private readonly bool isCustomDuplicateCheckSupported;

        public bool IsCustomDuplicateCheckSupported => isCustomDuplicateCheckSupported;

        private readonly bool isBuyChequeSupported;

        public bool IsBuyChequeSupported => isBuyChequeSupported;

        private readonly bool isMultipleMarkingCodesPerUnitSupported;

        public bool IsMultipleMarkingCodesPerUnitSupported => isMultipleMarkingCodesPerUnitSupported;
    }
}
