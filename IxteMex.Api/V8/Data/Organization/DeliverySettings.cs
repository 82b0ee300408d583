/*
 * Groups delivery options and serializes them under fixed string keys. The options are SMS
 * notification templates, default durations for delivery and self-service delivery, a service
 * type, several flags, and the options that set when payment and bill printing happen.
 * GetObjectData and the private constructor must list the same nine names, and a stream that lacks
 * any of them makes GetValue throw SerializationException.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings, ISerializable
    {
        public DeliverySettings()
        {
        }

        public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }

        /// <summary>
        /// TimeSpan is written boxed and read back by unboxing, so any duration, such as 45
        /// minutes, returns unchanged.
        /// </summary>
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        public DeliverySettingsServiceType ServiceType { get; set; }

        public bool BeepOnDeliveriesUpdate { get; set; }

        public bool MarketingSourceRequired { get; set; }

        public TimeSpan DefaultDeliveryDuration { get; set; }

        public bool ProcessExternalPrepayOnAddition { get; set; }

        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }

        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// Only the formatter calls this constructor, and each property is rebuilt from the entry
        /// of the same name.
        /// </summary>
        private DeliverySettings(SerializationInfo info, StreamingContext context)
        {
            // This template value is written as a nested object, so its type must itself be
            // serializable by the formatter in use.
            SmsNotificationTemplates = (DeliverySmsNotificationTemplates)info.GetValue("SmsNotificationTemplates", typeof(DeliverySmsNotificationTemplates));
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
            // Enum values are stored with their enum type, so the cast unboxes directly. A number
            // outside the named members still round-trips, since an enum does not restrict its
            // underlying value.
            ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
            BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
            MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
            DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
            ProcessExternalPrepayOnAddition = (bool)info.GetValue("ProcessExternalPrepayOnAddition", typeof(bool));
            DeliveryPaymentTimeOption = (DeliveryPaymentTimeOption)info.GetValue("DeliveryPaymentTimeOption", typeof(DeliveryPaymentTimeOption));
            DeliveryBillPrintTimeOption = (DeliveryBillPrintTimeOption)info.GetValue("DeliveryBillPrintTimeOption", typeof(DeliveryBillPrintTimeOption));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Each name passed to AddValue may appear only once, and a duplicate throws
            // SerializationException. A new property therefore needs a new key here and a matching
            // GetValue in the constructor.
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
