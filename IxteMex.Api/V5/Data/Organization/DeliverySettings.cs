/*
 * Holds delivery settings: the SMS notification settings, the default self-service duration, the
 * service type and two flags. It serializes them by key through ISerializable. The SMS settings
 * type comes from the aliased assembly's data transfer objects namespace.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// Настройки доставки
    /// </summary>
    [Serializable]
    internal sealed class DeliverySettings : IDeliverySettings, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="DeliverySettings"/>.
        /// </summary>
        public DeliverySettings()
        {}

        /// <summary>
        /// Настройки SMS-рассылки
        /// </summary>
        public DeliverySmsNotificationSettings SmsNotificationSettings { get; set; }

        /// <summary>
        /// Продолжительность самовывоза по умолчанию
        /// </summary>
        public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

        /// <summary>
        /// Тип сервиса доставки
        /// </summary>
        public DeliverySettingsServiceType ServiceType { get; set; }

        /// <summary>
        /// Издавать ли звук при получении новых данных по доставке
        /// </summary>
        public bool BeepOnDeliveriesUpdate { get; set; }

        /// <summary>
        /// Требовать обязательного заполнения рекламного источника
        /// </summary>
        public bool MarketingSourceRequired { get; set; }

        private DeliverySettings(SerializationInfo info, StreamingContext context)
        {
            // The SMS settings object is stored as a nested value, so the formatter must be able
            // to serialize its type too; a null one reads back as null.
            SmsNotificationSettings = (DeliverySmsNotificationSettings)info.GetValue("SmsNotificationSettings", typeof(DeliverySmsNotificationSettings));
            // TimeSpan is a struct, so the cast unboxes it, and a missing key throws instead of
            // yielding TimeSpan.Zero.
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
            // The enum is stored by its underlying number, so renumbering its members changes what
            // earlier data maps to.
            ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
            BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
            MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // These keys must stay identical to the ones read in the constructor, since the
            // formatter stores only what is added here.
            info.AddValue("SmsNotificationSettings", SmsNotificationSettings);
            info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
            info.AddValue("ServiceType", ServiceType);
            info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
            info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
        }
    }
}
