using System;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IDeliverySettings of plug-in API V6 (implemented by DeliverySettings).
    /// </summary>
    public interface IDeliverySettings
    {
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        DeliverySettingsServiceType ServiceType { get; }
        bool BeepOnDeliveriesUpdate { get; }
        bool MarketingSourceRequired { get; }
        TimeSpan DefaultDeliveryDuration { get; }
        DeliverySmsNotificationTemplates SmsNotificationTemplates { get; }
        bool ProcessExternalPrepayOnAddition { get; }
    }
}
