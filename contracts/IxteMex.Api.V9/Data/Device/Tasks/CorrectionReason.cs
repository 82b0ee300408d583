namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionReason
    {
        AutoDetected,
        Manual,
        Etc,
        Order
    }
}
