namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// CorrectionDocumentType as plug-in API V6 names it.
    /// </summary>
    public enum CorrectionDocumentType
    {
        SELL,
        BUY
    }
}
