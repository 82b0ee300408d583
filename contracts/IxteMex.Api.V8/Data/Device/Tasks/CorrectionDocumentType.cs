namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionDocumentType
    {
        CASH,
        CASH_REFUND,
        ELECTRON,
        ELECTRON_REFUND,
    }
}
