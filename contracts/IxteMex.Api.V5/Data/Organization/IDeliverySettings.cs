using System;
using IxteMex.Api.V5.Data.DataTransferObjects;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// IDeliverySettings of plug-in API V5 (implemented by DeliverySettings).
    /// </summary>
    public interface IDeliverySettings
    {
        DeliverySmsNotificationSettings SmsNotificationSettings { get; }
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        DeliverySettingsServiceType ServiceType { get; }
        bool BeepOnDeliveriesUpdate { get; }
        bool MarketingSourceRequired { get; }
    }
}
