namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionReasonEnum
    {
        SELF_MADE,
        TAX_AUTHORITY_INSTRUCTION,
    }
}
