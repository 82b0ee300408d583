/*
 * Defines a closed set of four time cut-off points: dish added to order, order closed, order
 * created and order delivered. They are singleton instances of a string-backed enumeration class,
 * each with a code and a resource key for its localized name. Parse maps a code back to its
 * instance, and VALUES returns all four.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Тип отсечки по времени,играет роль при проверке окна приема заказа
    /// </summary>
    [DataClass("TimeConstraintType")]
    [EnumClass]
    public class TimeConstraintType : LocalizableName<TimeConstraintType>
    {
        public static readonly TimeConstraintType DISH_ADDED_TO_ORDER = new TimeConstraintType("DISH_ADDED_TO_ORDER");
        public static readonly TimeConstraintType ORDER_CLOSED = new TimeConstraintType("ORDER_CLOSED");
        public static readonly TimeConstraintType ORDER_CREATED = new TimeConstraintType("ORDER_CREATED");
        public static readonly TimeConstraintType ORDER_DELIVERED = new TimeConstraintType("ORDER_DELIVERED");
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// For example, "ORDER_DELIVERED" produces "TIMECONSTRAINTTYPE_NAME_ORDER_DELIVERED". The
        /// constructor is private, so the four static fields are the only instances.
        /// </summary>
        private TimeConstraintType(string __value)
        {
            this.__value = __value;
            __nameResId = "TIMECONSTRAINTTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "order_closed" or null falls to the default
        /// branch and throws ArgumentException.
        /// </summary>
        public static TimeConstraintType Parse(string value)
        {
            switch (value)
            {
                case "DISH_ADDED_TO_ORDER":
                    return DISH_ADDED_TO_ORDER;
                case "ORDER_CLOSED":
                    return ORDER_CLOSED;
                case "ORDER_CREATED":
                    return ORDER_CREATED;
                case "ORDER_DELIVERED":
                    return ORDER_DELIVERED;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// The array lists values in declaration order and is rebuilt on every read, so changing it
        /// affects no other caller.
        /// </summary>
        public static TimeConstraintType[] VALUES
        {
            get
            {
                return new[] { DISH_ADDED_TO_ORDER, ORDER_CLOSED, ORDER_CREATED, ORDER_DELIVERED };
            }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}
