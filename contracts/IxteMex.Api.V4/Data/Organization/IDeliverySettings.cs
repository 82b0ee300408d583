using System;
using IxteMex.Api.V4.Data.DataTransferObjects;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// DeliverySettings as plug-in API V4 shows it.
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
