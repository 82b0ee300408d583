/*
 * Defines a closed set of payment authorization kinds as a class-based enum with two static
 * instances, EMPLOYEE and GUEST. The constructor is private, so no other instances can exist. Each
 * instance keeps its constant name, a lowercase code, and a resource key formed by prefixing the
 * name. Parse maps the exact constant name back to the shared instance and throws for anything
 * else, and VALUES builds a fresh array on each call.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Possible payment authorization types
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PaymentAuthorizationType")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class PaymentAuthorizationType : Brarovo.Common.Localization.LocalizableName<PaymentAuthorizationType> {
        
        /// <summary>
        /// Authorization of employee
        /// </summary>
        public static readonly PaymentAuthorizationType EMPLOYEE = new PaymentAuthorizationType("EMPLOYEE", "employee");
        
        /// <summary>
        /// Authorization of guest
        /// </summary>
        public static readonly PaymentAuthorizationType GUEST = new PaymentAuthorizationType("GUEST", "guest");
        
        /// <summary>
        /// The lowercase code passed second to the constructor, for example "employee" for
        /// EMPLOYEE.
        /// </summary>
        private readonly string code;
        
        private readonly string __value;
        
        private readonly string __nameResId;
        
        /// <summary>
        /// Argument order is value then code. For example, ("GUEST", "guest") gives __value
        /// "GUEST", code "guest" and __nameResId "PAYMENTAUTHORIZATIONTYPE_NAME_GUEST".
        /// </summary>
        private PaymentAuthorizationType(string __value, string code) {
            this.__value = __value;
            this.__nameResId = ("PAYMENTAUTHORIZATIONTYPE_NAME_" + __value);
            this.code = code;
        }
        
        /// <summary>
        /// Get item by its name
        /// </summary>
        public static PaymentAuthorizationType Parse(string value) {
            // Matching is exact and case-sensitive: "guest" or null fall to the default branch and
            // throw ArgumentException.
            switch (value) {
                case "EMPLOYEE":
                    return EMPLOYEE;
                case "GUEST":
                    return GUEST;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// All possible values
        /// </summary>
        public static PaymentAuthorizationType[] VALUES {
            get {
                // A new array is built on each call, so a caller changing it does not affect other
                // callers.
                return new PaymentAuthorizationType[] {
                        EMPLOYEE,
                        GUEST};
            }
        }
        
        /// <summary>
        /// Value used in OLAP
        /// </summary>
        public string _Value {
            get {
                return this.__value;
            }
        }
        
        public override string NameResId {
            get {
                return this.__nameResId;
            }
        }
        
        /// <summary>
        /// Code for API
        /// </summary>
        public string Code {
            // Returns the lowercase code, not the constant name that Parse accepts.
            get {
                return this.code;
            }
        }
    }
}
