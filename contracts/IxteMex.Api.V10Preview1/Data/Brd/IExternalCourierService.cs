using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourierService
    {
        Guid Id { get; }
        string Name { get; }
        string DeliveryOfferId { get; }
        string ProviderId { get; }
        bool IsActive { get; }
        byte[] Image { get; }
        string AdditionalInfo { get; }
    }
}
