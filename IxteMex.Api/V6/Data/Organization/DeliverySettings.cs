/*
 * Holds delivery settings: SMS notification templates, two default delivery durations, a service
 * type and three flags. It round-trips all seven through ISerializable. Writing and reading both
 * go by key name, so their order need not match, but every key added in GetObjectData must also be
 * read in the private constructor.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings, ISerializable
    {
        public DeliverySettings()
        {
        }

        private DeliverySettings(SerializationInfo info, StreamingContext context)
        {
            // The templates object is written as one value, so its own type must be serializable
            // for GetObjectData to succeed.
            SmsNotificationTemplates = (IxteMexApiV6::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates) info.GetValue("SmsNotificationTemplates", (typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates)));
            // TimeSpan is a serializable struct, so a duration such as 45 minutes comes back as
            // the same tick count.
            DefaultSelfServiceDeliveryDuration = (TimeSpan) info.GetValue("DefaultSelfServiceDeliveryDuration", (typeof(TimeSpan)));
            // Unboxed back to the same enum type it was written as.
            ServiceType = (DeliverySettingsServiceType) info.GetValue("ServiceType", (typeof(DeliverySettingsServiceType)));
            BeepOnDeliveriesUpdate = (bool) info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
            MarketingSourceRequired = (bool) info.GetValue("MarketingSourceRequired", typeof(bool));
            DefaultDeliveryDuration = (TimeSpan) info.GetValue("DefaultDeliveryDuration", (typeof(TimeSpan)));
            ProcessExternalPrepayOnAddition = (bool) info.GetValue("ProcessExternalPrepayOnAddition", typeof(bool));
        }

        /// <summary>
        /// Throws before adding anything if info is null, so no partial set of values is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("SmsNotificationTemplates", SmsNotificationTemplates);
            info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
            info.AddValue("ServiceType", ServiceType);
            info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
            info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
            info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
            info.AddValue("ProcessExternalPrepayOnAddition", ProcessExternalPrepayOnAddition);
        }

        public IxteMexApiV6::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }

        /// <summary>
        /// Both durations start at TimeSpan.Zero and all three flags start false with the public
        /// constructor.
        /// </summary>
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        public DeliverySettingsServiceType ServiceType { get; set; }

        public bool BeepOnDeliveriesUpdate { get; set; }

        public bool MarketingSourceRequired { get; set; }

        public TimeSpan DefaultDeliveryDuration { get; set; }

        public bool ProcessExternalPrepayOnAddition { get; set; }
    }
}
