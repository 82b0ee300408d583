namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleWarningCode
    {
        BatteryAlmostDischarged,
        FiscalDriveAlmostOutOfMemory,
        FiscalDrivePhysicalErrorsSuspected,
        ShiftLongerThan24H,
        None,
        FiscalDocumentHasBeenFormattedWithWarnings,
        TransactionIsDisrupted,
        TaxationSystemIsReadOnly,
        SetupWarning,
        VersionStopping,
        DueReplacement,
        MemoryOverflow,
    }
}
