/*
 * Defines three fiscal operation kinds as shared static instances. Each instance holds its string
 * value and a resource key built from that value. Parse maps a stored string back to the same
 * instance, and VALUES lists all three in declaration order.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип операции с точки зрения фискального регистратора.
    /// </summary>
    [DataClass("FiscalOperationType")]
    [EnumClass]
    public class FiscalOperationType : LocalizableName<FiscalOperationType>
    {
        /// <summary>
        /// Фискальный чек.
        /// </summary>
        public static readonly FiscalOperationType FISCAL = new FiscalOperationType("FISCAL");
        
        /// <summary>
        /// Нефискальная транзакция.
        /// </summary>
        public static readonly FiscalOperationType NOT_FISCAL = new FiscalOperationType("NOT_FISCAL");
        
        /// <summary>
        /// Безналичный расчёт.
        /// </summary>
        public static readonly FiscalOperationType NO_PAYMENT = new FiscalOperationType("NO_PAYMENT");

        /// <summary>
        /// Raw constant, exposed through _Value and matched by Parse.
        /// </summary>
        private readonly string __value;
        private readonly string __nameResId;

        private FiscalOperationType(string __value)
        {
            this.__value = __value;
            // The key is the fixed prefix plus the value. For example, NO_PAYMENT gives
            // FISCALOPERATIONTYPE_NAME_NO_PAYMENT.
            this.__nameResId = "FISCALOPERATIONTYPE_NAME_" + __value;
        }

        public static FiscalOperationType Parse(string value)
        {
            // Exact, case-sensitive match that returns the existing static instances, so results
            // compare equal by reference.
            switch (value)
            {
                case "FISCAL":
                    return FISCAL;
                case "NOT_FISCAL":
                    return NOT_FISCAL;
                case "NO_PAYMENT":
                    return NO_PAYMENT;
                default:
                    // Unknown or differently cased input throws; null also lands here and leaves
                    // the message ending at the colon.
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static FiscalOperationType[] VALUES
        {
            // A new array is built on every get, so changing it never affects later callers.
            get { return new FiscalOperationType[] { FISCAL, NOT_FISCAL, NO_PAYMENT }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Hands the base class the key computed once in the constructor.
        /// </summary>
        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}
