extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;

    /// <summary>
    ///     Настройки доставки.
    /// </summary>
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings
    {

        public DeliverySmsNotificationSettings SmsNotificationSettings { get; set; }

        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        public DeliverySettingsServiceType ServiceType { get; set; }

        public bool BeepOnDeliveriesUpdate { get; set; }

        public bool MarketingSourceRequired { get; set; }
    }
}
