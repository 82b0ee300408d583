namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourierService
    {
        string Name { get; }
        string DeliveryOfferId { get; }
        string ProviderId { get; }
        bool IsActive { get; }
        byte[] Image { get; }
        string AdditionalInfo { get; }
    }
}
