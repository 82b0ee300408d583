namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionReason
    {
        BY_DESCRIPTION,
        BY_INSTRUCTION,
        ByOrder,
        ByProvider,
        Common,
        Instructed,
    }
}
