/*
 * Holds a delivery terminal's settings as plain properties, with no checks in any setter. The
 * nullable fields stay null unless assigned, so null means a setting was not supplied. The only
 * constructor argument fills the obsolete processing-time field, and every other setting is filled
 * through its own setter.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные, соответсвующие настройкам терминала
    /// </summary>
    [DataClass("DeliveryTerminalSettingsDto")]
    public class DeliveryTerminalSettingsDto
    {
        /// <summary>
        /// Public, unlike most classes in this set. It leaves every setting at its default, with
        /// averageDeliveryProcessingTimeInMinutes at 0 and all others null.
        /// </summary>
        public DeliveryTerminalSettingsDto() 
        {
        }

        /// <summary>
        /// Sets only the obsolete processing time.
        /// AverageDeliverySelfServiceProcessingTimeInMinutes and every other setting stay null, so
        /// code that uses only this constructor leaves the newer time unset.
        /// </summary>
        public DeliveryTerminalSettingsDto(int averageDeliveryProcessingTimeInMinutes)
        {
            this.averageDeliveryProcessingTimeInMinutes = averageDeliveryProcessingTimeInMinutes;
        }
        
        /// <summary>
        /// Среднее время доставки заказа -- DEPRECATED, оставлено для старых версий терминалов
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private int averageDeliveryProcessingTimeInMinutes;
        
        /// <summary>
        /// Using this property from other C# code raises an Obsolete compiler warning. Because it
        /// is non-nullable, it cannot signal an absent value and reads 0 when unset.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        public int AverageDeliveryProcessingTimeInMinutes {
            get {
                return averageDeliveryProcessingTimeInMinutes;
            }
            set {
                averageDeliveryProcessingTimeInMinutes = value;
            }
        }
        
        /// <summary>
        /// Среднее время доставки заказа
        /// </summary>
        private int? averageDeliverySelfServiceProcessingTimeInMinutes;
        
        /// <summary>
        /// Null means no value was given, which is distinct from 0 minutes. No range check is
        /// applied, so negative minutes are stored as given.
        /// </summary>
        public int? AverageDeliverySelfServiceProcessingTimeInMinutes {
            get {
                return averageDeliverySelfServiceProcessingTimeInMinutes;
            }
            set {
                averageDeliverySelfServiceProcessingTimeInMinutes = value;
            }
        }
        
        /// <summary>
        /// Концепция, с которой работает ресторан
        /// </summary>
        private ConceptionDto conception;
        
        /// <summary>
        /// No null check is applied, so a settings object may carry no conception.
        /// </summary>
        public ConceptionDto Conception {
            get {
                return conception;
            }
            set {
                conception = value;
            }
        }
        
        /// <summary>
        /// Имя устройства
        /// </summary>
        private string name;
        
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        
        /// <summary>
        /// Идентификатор группы
        /// </summary>
        private Guid? groupId;
        
        public Guid? GroupId {
            get {
                return groupId;
            }
            set {
                groupId = value;
            }
        }
        
        /// <summary>
        /// Полная версия RMS
        /// </summary>
        private string fullRMSVersion;
        
        public string FullRMSVersion {
            get {
                return fullRMSVersion;
            }
            set {
                fullRMSVersion = value;
            }
        }
        
        /// <summary>
        /// Версия протокола
        /// </summary>
        private int? protocolVersion;
        
        /// <summary>
        /// Null when no protocol version was supplied; any int is accepted otherwise.
        /// </summary>
        public int? ProtocolVersion {
            get {
                return protocolVersion;
            }
            set {
                protocolVersion = value;
            }
        }
        
        /// <summary>
        /// Категория цен используемая на данном терминале 
        /// </summary>
        private ClientPriceCategoryDto clientPriceCategory;
        
        public ClientPriceCategoryDto ClientPriceCategory {
            get {
                return clientPriceCategory;
            }
            set {
                clientPriceCategory = value;
            }
        }
        
        /// <summary>
        /// Данные о временной зоне расположения терминала
        /// </summary>
        private DeliveryTerminalTimeZoneInfoDto timeZoneInfo;
        
        /// <summary>
        /// May be null; nothing here ties it to the other settings.
        /// </summary>
        public DeliveryTerminalTimeZoneInfoDto TimeZoneInfo {
            get {
                return timeZoneInfo;
            }
            set {
                timeZoneInfo = value;
            }
        }
    }
}
