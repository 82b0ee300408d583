namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleWarningCode
    {
        None,
        CloseToMemoryExhaustion,
        CloseToActivationDeadline,
        CloseToExpirationDate
    }
}
