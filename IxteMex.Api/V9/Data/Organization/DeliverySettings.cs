/*
 * Groups the delivery options and round-trips them through ISerializable: SMS templates, default
 * durations, service type, prepay handling, and payment and bill-print timing. GetObjectData
 * writes each of the nine properties under its own name, and the private deserialization
 * constructor restores them by those names. Boolean fields use GetBoolean, while TimeSpan, enum
 * and template values go through GetValue with an explicit type and a cast.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings, ISerializable
    {
        public DeliverySettings()
        {
        }

        public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }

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
            // The templates object is stored as a nested value, so its runtime type must be
            // serializable; a null value is restored as null.
            SmsNotificationTemplates = (DeliverySmsNotificationTemplates)info.GetValue("SmsNotificationTemplates", typeof(DeliverySmsNotificationTemplates));
            // TimeSpan values round-trip exactly, including zero or negative durations, since
            // nothing here clamps them.
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
            // Enums are restored from their underlying value, so a number with no named member is
            // kept as it is rather than rejected.
            ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
            // GetBoolean reads the stored entry and converts it to bool, and it throws
            // SerializationException if the key is absent.
            BeepOnDeliveriesUpdate = info.GetBoolean("BeepOnDeliveriesUpdate");
            MarketingSourceRequired = info.GetBoolean("MarketingSourceRequired");
            DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
            ProcessExternalPrepayOnAddition = info.GetBoolean("ProcessExternalPrepayOnAddition");
            DeliveryPaymentTimeOption = (DeliveryPaymentTimeOption)info.GetValue("DeliveryPaymentTimeOption", typeof(DeliveryPaymentTimeOption));
            DeliveryBillPrintTimeOption = (DeliveryBillPrintTimeOption)info.GetValue("DeliveryBillPrintTimeOption", typeof(DeliveryBillPrintTimeOption));
        }

        /// <summary>
        /// The immediate caller must hold the SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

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
