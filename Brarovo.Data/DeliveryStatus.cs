/*
 * Enumerates seven delivery statuses as shared static instances of an enum-like class, each with a
 * constant name, a numeric Id and a resource key. Parse maps a stored name back to its instance,
 * and VALUES lists all seven in Id order. The private constructor allows no other instances, and
 * nothing here orders the statuses or limits moves between them.
 */
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
namespace Brarovo.Data {
    /// <summary>
    /// Статус доставки
    /// </summary>

    [DataClass("DeliveryStatus")]
    [EnumClass()]
    public class DeliveryStatus : LocalizableName<DeliveryStatus> {
        private readonly int id;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// Новый
        /// </summary>

        public static readonly DeliveryStatus NEW = new DeliveryStatus("NEW", 1);

        /// <summary>
        /// Ids are assigned by hand from 1 to 7 in declaration order. A new status therefore needs
        /// an unused number, a matching Parse case and a VALUES entry. The resource key becomes,
        /// for example, "DELIVERYSTATUS_NAME_ON_WAY".
        /// </summary>
        private DeliveryStatus(string __value, int id) {
            this.__value = __value;
            this.__nameResId = "DELIVERYSTATUS_NAME_" + __value;
            this.id = id;
        }

        /// <summary>
        /// Ожидание
        /// </summary>

        public static readonly DeliveryStatus WAITING = new DeliveryStatus("WAITING", 2);
        /// <summary>
        /// В пути
        /// </summary>

        public static readonly DeliveryStatus ON_WAY = new DeliveryStatus("ON_WAY", 3);
        /// <summary>
        /// Закрыт
        /// </summary>

        public static readonly DeliveryStatus CLOSED = new DeliveryStatus("CLOSED", 4);
        /// <summary>
        /// Отменен
        /// </summary>

        public static readonly DeliveryStatus CANCELLED = new DeliveryStatus("CANCELLED", 5);
        /// <summary>
        /// Доставлен
        /// </summary>

        public static readonly DeliveryStatus DELIVERED = new DeliveryStatus("DELIVERED", 6);
        /// <summary>
        /// Не подтвержден
        /// </summary>

        public static readonly DeliveryStatus UNCONFIRMED = new DeliveryStatus("UNCONFIRMED", 7);

        public static DeliveryStatus Parse(string value) {
            // Names must match exactly, so "On_Way" or null throws ArgumentException; there is no
            // Id-based lookup.
            switch(value) {
                case "NEW": return NEW;
                case "WAITING": return WAITING;
                case "ON_WAY": return ON_WAY;
                case "CLOSED": return CLOSED;
                case "CANCELLED": return CANCELLED;
                case "DELIVERED": return DELIVERED;
                case "UNCONFIRMED": return UNCONFIRMED;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliveryStatus[] VALUES {
            get {
                // The array is built fresh on each read, so a caller can sort or filter it without
                // side effects.
                return new DeliveryStatus[]{
                    NEW,
                    WAITING,
                    ON_WAY,
                    CLOSED,
                    CANCELLED,
                    DELIVERED,
                    UNCONFIRMED};
            }
        }

        public string _Value {
            get {
                return __value;
            }
        }

        public override string NameResId {
            get {
                return __nameResId;
            }
        }

        /// <summary>
        /// CLOSED has Id 4 and DELIVERED has Id 6, because Id order simply follows declaration
        /// order.
        /// </summary>
        public int Id {
            get {
                return id;
            }
        }

    }
}
