/*
 * Defines three fixed values, DONT_CHECK, CHECK_PREVIOUS_OPER_DAY and CHECK_CURRENT_OPER_DAY, as
 * static singletons that no outside code can add to because the constructor is private. Parse
 * converts a stored string back into the same instance, so a parsed value equals its field by
 * reference; VALUES lists the three, _Value yields the string and NameResId the localization key.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionClosePromisedDeliveryTimeSetup")]
    public class CafeSessionClosePromisedDeliveryTimeSetup : LocalizableName<CafeSessionClosePromisedDeliveryTimeSetup>
    {
        public static readonly CafeSessionClosePromisedDeliveryTimeSetup DONT_CHECK = new CafeSessionClosePromisedDeliveryTimeSetup("DONT_CHECK");
        public static readonly CafeSessionClosePromisedDeliveryTimeSetup CHECK_PREVIOUS_OPER_DAY = new CafeSessionClosePromisedDeliveryTimeSetup("CHECK_PREVIOUS_OPER_DAY");
        public static readonly CafeSessionClosePromisedDeliveryTimeSetup CHECK_CURRENT_OPER_DAY = new CafeSessionClosePromisedDeliveryTimeSetup("CHECK_CURRENT_OPER_DAY");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionClosePromisedDeliveryTimeSetup(string __value)
        {
            this.__value = __value;
            // E.g. DONT_CHECK yields CAFESESSIONCLOSEPROMISEDDELIVERYTIMESETUP_NAME_DONT_CHECK.
            this.__nameResId = "CAFESESSIONCLOSEPROMISEDDELIVERYTIMESETUP_NAME_"+__value;
        }

        public static CafeSessionClosePromisedDeliveryTimeSetup Parse(string value)
        {
            switch (value) {
            case "DONT_CHECK":
                return DONT_CHECK;
            case "CHECK_PREVIOUS_OPER_DAY":
                return CHECK_PREVIOUS_OPER_DAY;
            case "CHECK_CURRENT_OPER_DAY":
                return CHECK_CURRENT_OPER_DAY;
            default:
                // Any string other than the three above, null included, throws rather than
                // returning a default value.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionClosePromisedDeliveryTimeSetup[] VALUES
        {
            get
            {
                // Built anew on each call in declaration order, so callers may change the array
                // freely.
                return new CafeSessionClosePromisedDeliveryTimeSetup[]{DONT_CHECK, CHECK_PREVIOUS_OPER_DAY, CHECK_CURRENT_OPER_DAY};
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
