/*
 * A two-member enum class for scheduled incoming and outgoing payments. Each member is a shared
 * instance holding its string value and a localization key built from that value. Parse maps the
 * exact string to the instance, and VALUES lists both with the incoming one first.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <metadataTag>EnumClass</metadataTag>
    [DataClass("ScheduledPaymentType")]
    [EnumClass]
    public class ScheduledPaymentType : LocalizableName<ScheduledPaymentType>
    {
        private readonly string __value;
        private readonly string __nameResId;

        private ScheduledPaymentType(string __value)
        {
            this.__value = __value;
            // For example, the incoming member gets
            // "SCHEDULEDPAYMENTTYPE_NAME_SCHEDULED_INCOMING_PAYMENT".
            __nameResId = "SCHEDULEDPAYMENTTYPE_NAME_" + __value;
        }

        public static ScheduledPaymentType Parse(string value)
        {
            // The comparison is ordinal and case-sensitive; a null or unknown string reaches the
            // default branch and throws ArgumentException.
            switch (value)
            {
                case "SCHEDULED_INCOMING_PAYMENT":
                    return SCHEDULED_INCOMING_PAYMENT;
                case "SCHEDULED_OUTGOING_PAYMENT":
                    return SCHEDULED_OUTGOING_PAYMENT;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static ScheduledPaymentType[] VALUES
        {
            // Returns a new array on each call, so callers may change it.
            get { return new[] { SCHEDULED_INCOMING_PAYMENT, SCHEDULED_OUTGOING_PAYMENT }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }

        /// <summary>
        /// Because the constructor is private, these fields are the only instances, and values can
        /// be compared by reference or through _Value.
        /// </summary>
        public static readonly ScheduledPaymentType SCHEDULED_INCOMING_PAYMENT = new ScheduledPaymentType("SCHEDULED_INCOMING_PAYMENT");
        public static readonly ScheduledPaymentType SCHEDULED_OUTGOING_PAYMENT = new ScheduledPaymentType("SCHEDULED_OUTGOING_PAYMENT");
    }
}
