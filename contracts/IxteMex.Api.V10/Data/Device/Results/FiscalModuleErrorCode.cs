namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleErrorCode
    {
        CardInitializationError,
        CardNotInitialized,
        ShiftTooLong,
    }
}
