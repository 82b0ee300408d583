/*
 * Groups delivery options (notification templates, two default durations, a service type, three
 * flags and two timing options) and round-trips them through custom serialization. GetObjectData
 * stores each property under its own name, and the private constructor reads those keys back into
 * the matching properties. The two methods must agree on every key and type.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings
    {
        public DeliverySettings()
        {
        }

        /// <summary>
        /// The templates are stored as an object reference, so the assigned object travels in the
        /// same graph and a null stays null after reading.
        /// </summary>
        public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }

        /// <summary>
        /// TimeSpan is a struct, so an unset duration is TimeSpan.Zero rather than null, and that
        /// zero is what gets written.
        /// </summary>
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        public DeliverySettingsServiceType ServiceType { get; set; }

        public bool BeepOnDeliveriesUpdate { get; set; }

        public bool MarketingSourceRequired { get; set; }

        public TimeSpan DefaultDeliveryDuration { get; set; }

        public bool ProcessExternalPrepayOnAddition { get; set; }

        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }

        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

        #region Serialization

        private DeliverySettings(SerializationInfo info, StreamingContext context)
        {
            SmsNotificationTemplates = (DeliverySmsNotificationTemplates)info.GetValue("SmsNotificationTemplates", typeof(DeliverySmsNotificationTemplates));
            // The two durations are read separately. Nothing requires the self-service duration to
            // differ from, or be shorter than, DefaultDeliveryDuration.
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
            // Enum values are stored boxed with their own type, so the cast returns the same
            // underlying number that was written, even one that names no defined member.
            ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
            BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
            MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
            DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
            ProcessExternalPrepayOnAddition = (bool)info.GetValue("ProcessExternalPrepayOnAddition", typeof(bool));
            DeliveryPaymentTimeOption = (DeliveryPaymentTimeOption)info.GetValue("DeliveryPaymentTimeOption", typeof(DeliveryPaymentTimeOption));
            DeliveryBillPrintTimeOption = (DeliveryBillPrintTimeOption)info.GetValue("DeliveryBillPrintTimeOption", typeof(DeliveryBillPrintTimeOption));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only info is checked. Both methods ignore the StreamingContext, so the same entries
            // are written whatever the serialization target.
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("SmsNotificationTemplates", SmsNotificationTemplates);
            info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
            info.AddValue("ServiceType", ServiceType);
            info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
            info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
            info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
            info.AddValue("ProcessExternalPrepayOnAddition", ProcessExternalPrepayOnAddition);
            info.AddValue("DeliveryPaymentTimeOption", DeliveryPaymentTimeOption);
            info.AddValue("DeliveryBillPrintTimeOption", DeliveryBillPrintTimeOption);
        }

        #endregion
    }
}
