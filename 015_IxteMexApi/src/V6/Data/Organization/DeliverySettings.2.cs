/*
 * Holds delivery settings behind the V6 IDeliverySettings interface and moves them through .NET
 * runtime serialization by hand. GetObjectData writes each of the six properties under a string
 * key, and the private constructor reads the same keys back when a formatter rebuilds the object.
 * The two methods form one contract: a property added, renamed or dropped must change in both, or
 * reading old data fails.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.V6.Data.Organization
{
    /// <summary>
    /// Both markers are needed: [Serializable] lets a formatter accept the type, and ISerializable
    /// makes it call GetObjectData and the private constructor instead of copying fields directly.
    /// </summary>
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings, ISerializable 
    {
        /// <summary>
        /// Leaves every property at its default: a null SmsNotificationSettings, zero TimeSpans,
        /// false flags and the enum's zero value.
        /// </summary>
        public DeliverySettings()
        {
        }

        public DeliverySmsNotificationSettings SmsNotificationSettings { get; set; }

        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        public DeliverySettingsServiceType ServiceType { get; set; }

        public bool BeepOnDeliveriesUpdate { get; set; }

        public bool MarketingSourceRequired { get; set; }

        public TimeSpan DefaultDeliveryDuration { get; set; }

        /// <summary>
        /// Only a formatter calls this. GetValue throws SerializationException when a key is
        /// absent, so data lacking any of these six keys cannot be read back.
        /// </summary>
        private DeliverySettings(SerializationInfo info, StreamingContext context)
        {
            SmsNotificationSettings = (DeliverySmsNotificationSettings)info.GetValue("SmsNotificationSettings", typeof(DeliverySmsNotificationSettings));
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
            ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
            BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
            MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
            DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission.
        /// SmsNotificationSettings is stored as a reference, so a non-null value is serialized in
        /// the same graph, and its type must be serializable itself.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("SmsNotificationSettings", SmsNotificationSettings);
            info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
            info.AddValue("ServiceType", ServiceType);
            info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
            info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
            info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
        }
    }
}
