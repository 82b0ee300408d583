/*
 * Declares a data class that adds no fields or behaviour of its own to NonCashPaymentType. It
 * exists so the data framework can record and restore this payment kind under its own
 * DataClassAttribute name. Each constructor passes its arguments unchanged to the base class.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Represents a built-in payment type braratro ca5/51.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("BraratroCard51PaymentType")]
    public class BraratroCard51PaymentType : Brarovo.Data.NonCashPaymentType {
        
        /// <summary>
        /// This constructor sets nothing itself; any values come later through the inherited
        /// property setters.
        /// </summary>
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public BraratroCard51PaymentType() {
        }
        
        /// <summary>
        /// The base NonCashPaymentType constructor stores paymentSystem and hands the rest to
        /// PaymentType.
        /// </summary>
        public BraratroCard51PaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, Brarovo.Data.PaymentSystem paymentSystem) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType, paymentSystem) {
        }
        
        /// <summary>
        /// This short form reaches a base constructor that does not set paymentSystem, so
        /// PaymentSystem starts null.
        /// </summary>
        public BraratroCard51PaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup) : 
                base(id, name, paymentGroup) {
        }
    }
}
