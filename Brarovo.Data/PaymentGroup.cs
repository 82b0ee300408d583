/*
 * Defines four payment groups, CASH, CARD, WRITEOFF and NON_CASH, as a class-based enum. Each
 * group is one shared static instance made by the private constructor, which stores the constant
 * name and derives the resource key from it. Parse turns the exact name back into that instance
 * and throws ArgumentException for anything else. VALUES lists the four in declaration order in a
 * new array each time. The payment type classes take a PaymentGroup in every non-RPC constructor.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Группы платежей
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PaymentGroup")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class PaymentGroup : Brarovo.Common.Localization.LocalizableName<PaymentGroup> {
        
        /// <summary>
        /// Наличные
        /// </summary>
        public static readonly PaymentGroup CASH = new PaymentGroup("CASH");
        
        /// <summary>
        /// Карта
        /// </summary>
        public static readonly PaymentGroup CARD = new PaymentGroup("CARD");
        
        /// <summary>
        /// Расходы
        /// </summary>
        public static readonly PaymentGroup WRITEOFF = new PaymentGroup("WRITEOFF");
        
        /// <summary>
        /// Безналичный
        /// </summary>
        public static readonly PaymentGroup NON_CASH = new PaymentGroup("NON_CASH");
        
        /// <summary>
        /// The constant name, also returned by _Value.
        /// </summary>
        private readonly string __value;
        
        private readonly string __nameResId;
        
        /// <summary>
        /// The key is built by prefixing the name; for example, CARD gives PAYMENTGROUP_NAME_CARD.
        /// </summary>
        private PaymentGroup(string __value) {
            this.__value = __value;
            this.__nameResId = ("PAYMENTGROUP_NAME_" + __value);
        }
        
        /// <summary>
        /// Get item by its name
        /// </summary>
        public static PaymentGroup Parse(string value) {
            // Matching is case-sensitive, so null or "cash" reach the default branch and throw.
            switch (value) {
                case "CASH":
                    return CASH;
                case "CARD":
                    return CARD;
                case "WRITEOFF":
                    return WRITEOFF;
                case "NON_CASH":
                    return NON_CASH;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// All possible values
        /// </summary>
        public static PaymentGroup[] VALUES {
            get {
                // A new array on each call, in declaration order, so callers may change it freely.
                return new PaymentGroup[] {
                        CASH,
                        CARD,
                        WRITEOFF,
                        NON_CASH};
            }
        }
        
        /// <summary>
        /// Значение для OLAP
        /// </summary>
        public string _Value {
            get {
                return this.__value;
            }
        }
        
        /// <summary>
        /// Supplies the base class with the key built in the constructor.
        /// </summary>
        public override string NameResId {
            get {
                return this.__nameResId;
            }
        }
    }
}
