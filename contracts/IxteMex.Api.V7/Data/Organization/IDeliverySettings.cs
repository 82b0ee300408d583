using System;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Organization
{
    public interface IDeliverySettings
    {
        bool BeepOnDeliveriesUpdate { get; }
        TimeSpan DefaultDeliveryDuration { get; }
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; }
        DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; }
        bool MarketingSourceRequired { get; }
        bool ProcessExternalPrepayOnAddition { get; }
        DeliverySettingsServiceType ServiceType { get; }
        DeliverySmsNotificationTemplates SmsNotificationTemplates { get; }
    }
}
