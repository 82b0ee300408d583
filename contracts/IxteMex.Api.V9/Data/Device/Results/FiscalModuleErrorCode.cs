namespace IxteMex.Api.Data.Device.Results
{
    public enum FiscalModuleErrorCode
    {
        None,
        MemoryExhausted,
        ExpirationDateOut
    }
}
