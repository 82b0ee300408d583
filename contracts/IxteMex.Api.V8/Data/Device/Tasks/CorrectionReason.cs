namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionReason
    {
        SELF_DECISION,
        ORDER,
    }
}
