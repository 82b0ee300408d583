using System;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Organization
{
    public interface IDeliverySettings
    {
        DeliverySmsNotificationTemplates SmsNotificationTemplates { get; }
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        DeliverySettingsServiceType ServiceType { get; }
        bool BeepOnDeliveriesUpdate { get; }
        bool MarketingSourceRequired { get; }
        TimeSpan DefaultDeliveryDuration { get; }
        bool ProcessExternalPrepayOnAddition { get; }
        DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; }
        DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; }
    }
}
