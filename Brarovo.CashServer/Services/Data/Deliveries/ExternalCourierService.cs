using System;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// An external courier service as offered for a delivery; immutable, a new offer id makes a new instance.
    /// </summary>
    public sealed class ExternalCourierService : IExternalCourierService
    {
        public ExternalCourierService(Guid id, string name, string deliveryOfferId = null, string providerId = null,
            bool isActive = true, byte[] image = null, string additionalInfo = null)
        {
            Id = id;
            Name = name;
            DeliveryOfferId = deliveryOfferId;
            ProviderId = providerId;
            IsActive = isActive;
            Image = image;
            AdditionalInfo = additionalInfo;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string DeliveryOfferId { get; }

        public string ProviderId { get; }

        public bool IsActive { get; }

        public byte[] Image { get; }

        public string AdditionalInfo { get; }
    }
}
