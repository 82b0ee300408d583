namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionDocumentType
    {
        INCOME,
        EXPENSE,
    }
}
