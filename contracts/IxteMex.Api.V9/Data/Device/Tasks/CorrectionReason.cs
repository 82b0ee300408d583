namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CorrectionReason
    {
        Etc,
        Order
    }
}
