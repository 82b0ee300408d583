/*
 * Defines a fixed list of fourteen payment system identifiers as a class-based enum. Each constant
 * is one static instance holding its uppercase constant name and a camel-case system name, built
 * through the private constructor. Parse maps an exact constant name to the shared instance and
 * throws ArgumentException otherwise. VALUES returns all fourteen in declaration order in a new
 * array on each call, and ToString gives the constant name. This class has no base class and no
 * resource key, so it carries no localized display name.
 */
using System;

namespace Brarovo.Data {
    /// <summary>
    /// Marked both as a data class and as an enum class, like PaymentGroup.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("PaymentSystemNames")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class PaymentSystemNames {
        
        /// <summary>
        /// braratroNET payment system.
        /// </summary>
        public static readonly PaymentSystemNames BRARATRO_NET = new PaymentSystemNames("BRARATRO_NET", "braratroNet");
        
        /// <summary>
        /// Weldelix payment system.
        /// </summary>
        public static readonly PaymentSystemNames WELDELIX = new PaymentSystemNames("WELDELIX", "weldelix");
        
        /// <summary>
        /// SBRF payment system.
        /// </summary>
        public static readonly PaymentSystemNames SBRF = new PaymentSystemNames("SBRF", "sbrf");
        
        /// <summary>
        /// SmartSale payment system.
        /// </summary>
        public static readonly PaymentSystemNames SMART_SALE = new PaymentSystemNames("SMART_SALE", "smartsale");
        
        /// <summary>
        /// TRPOS payment system.
        /// </summary>
        public static readonly PaymentSystemNames TRPOS = new PaymentSystemNames("TRPOS", "trpos");
        
        /// <summary>
        /// braratro card5.0 payment system.
        /// </summary>
        public static readonly PaymentSystemNames BRARATRO_CARD5 = new PaymentSystemNames("BRARATRO_CARD5", "braratroCard5");
        
        /// <summary>
        /// braratro card5.1 payment system.
        /// </summary>
        public static readonly PaymentSystemNames BRARATRO_CARD51 = new PaymentSystemNames("BRARATRO_CARD51", "braratroCard51");
        
        /// <summary>
        /// ucsPayment payment system.
        /// </summary>
        public static readonly PaymentSystemNames UCS = new PaymentSystemNames("UCS", "ucsPayment");
        
        /// <summary>
        /// hoist payment system.
        /// </summary>
        public static readonly PaymentSystemNames HOIST = new PaymentSystemNames("HOIST", "hoist");
        
        /// <summary>
        /// Lucky ticket payment system.
        /// </summary>
        public static readonly PaymentSystemNames LUCKY_TICKET = new PaymentSystemNames("LUCKY_TICKET", "luckyTicket");
        
        /// <summary>
        /// Jetton payment system.
        /// </summary>
        public static readonly PaymentSystemNames JETTON = new PaymentSystemNames("JETTON", "jetton");
        
        /// <summary>
        /// Edelweiss payment system.
        /// </summary>
        public static readonly PaymentSystemNames EDELWEISS = new PaymentSystemNames("EDELWEISS", "edelweiss");
        
        /// <summary>
        /// Epitome payment system.
        /// </summary>
        public static readonly PaymentSystemNames EPITOME = new PaymentSystemNames("EPITOME", "epitome");
        
        /// <summary>
        /// PetrolPlus payment system.
        /// </summary>
        public static readonly PaymentSystemNames PETROL_PLUS = new PaymentSystemNames("PETROL_PLUS", "petrolPlus");
        
        /// <summary>
        /// The system name, passed second to the constructor, for example "ucsPayment" for UCS. It
        /// is not always the constant name in lower case.
        /// </summary>
        private readonly string name;
        
        private readonly string __value;
        
        /// <summary>
        /// Private, so the fourteen static fields are the only instances, and comparing references
        /// compares values.
        /// </summary>
        private PaymentSystemNames(string __value, string name) {
            this.__value = __value;
            this.name = name;
        }
        
        /// <summary>
        /// Get item by its name
        /// </summary>
        public static PaymentSystemNames Parse(string value) {
            // Takes the constant name, not Name: "BRARATRO_CARD51" returns BRARATRO_CARD51, while
            // "braratroCard51" throws.
            switch (value) {
                case "BRARATRO_NET":
                    return BRARATRO_NET;
                case "WELDELIX":
                    return WELDELIX;
                case "SBRF":
                    return SBRF;
                case "SMART_SALE":
                    return SMART_SALE;
                case "TRPOS":
                    return TRPOS;
                case "BRARATRO_CARD5":
                    return BRARATRO_CARD5;
                case "BRARATRO_CARD51":
                    return BRARATRO_CARD51;
                case "UCS":
                    return UCS;
                case "HOIST":
                    return HOIST;
                case "LUCKY_TICKET":
                    return LUCKY_TICKET;
                case "JETTON":
                    return JETTON;
                case "EDELWEISS":
                    return EDELWEISS;
                case "EPITOME":
                    return EPITOME;
                case "PETROL_PLUS":
                    return PETROL_PLUS;
                // Null also ends up here, giving the message with nothing after the colon.
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// All possible values
        /// </summary>
        public static PaymentSystemNames[] VALUES {
            get {
                // The order matches the declarations. Adding a constant means updating both this
                // array and Parse.
                return new PaymentSystemNames[] {
                        BRARATRO_NET,
                        WELDELIX,
                        SBRF,
                        SMART_SALE,
                        TRPOS,
                        BRARATRO_CARD5,
                        BRARATRO_CARD51,
                        UCS,
                        HOIST,
                        LUCKY_TICKET,
                        JETTON,
                        EDELWEISS,
                        EPITOME,
                        PETROL_PLUS};
            }
        }
        
        /// <summary>
        /// The same string that ToString returns.
        /// </summary>
        public string _Value {
            get {
                return this.__value;
            }
        }
        
        /// <summary>
        /// System name
        /// </summary>
        public string Name {
            // The only way to read the camel-case system name; Parse does not accept it.
            get {
                return this.name;
            }
        }
        
        /// <summary>
        /// Returns the constant name, so concatenation or string interpolation shows, for example,
        /// HOIST rather than hoist.
        /// </summary>
        public override string ToString() {
            return this.__value;
        }
    }
}
