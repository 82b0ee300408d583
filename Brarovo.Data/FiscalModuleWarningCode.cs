using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A warning the fiscal module (fiscal storage) reports with the cash register status; None when it reports none.
    /// </summary>
    [DataClass("FiscalModuleWarningCode")]
    public enum FiscalModuleWarningCode
    {
        None,
        CloseToMemoryExhaustion,
        CloseToActivationDeadline,
        CloseToExpirationDate,
        FiscalDocumentHasBeenFormattedWithWarnings,
        TransactionIsDisrupted,
        TaxationSystemIsReadOnly,
        BatteryAlmostDischarged,
        FiscalDriveAlmostOutOfMemory,
        FiscalDrivePhysicalErrorsSuspected,
        ShiftLongerThan24H,
        SetupWarning,
        VersionStopping,
        DueReplacement,
        MemoryOverflow,
    }
}
