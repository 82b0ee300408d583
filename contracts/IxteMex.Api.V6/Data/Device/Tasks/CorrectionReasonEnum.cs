namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// CorrectionReasonEnum as plug-in API V6 names it.
    /// </summary>
    public enum CorrectionReasonEnum
    {
        SELF,
        PRESCRIPTION
    }
}
