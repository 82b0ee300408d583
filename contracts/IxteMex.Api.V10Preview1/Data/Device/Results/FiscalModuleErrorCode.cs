namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleErrorCode
    {
        CardInitializationError,
        CardNotInitialized,
        ShiftTooLong,
        None,
        TaxationSystemIsIncorrectlySpecified,
        TaxationSystemIsUnknown,
        SetupError,
        AccessToFnIsStopped,
        FnDecommissioned,
    }
}
