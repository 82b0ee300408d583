/*
 * Defines two fixed values, REQUIRED and NOT_REQUIRED, as static singletons; the private
 * constructor keeps the set at two. Parse maps a stored string to its instance, VALUES lists both,
 * _Value returns the string and NameResId a localization key built from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionCloseRecalculationSetup")]
    public class CafeSessionCloseRecalculationSetup : LocalizableName<CafeSessionCloseRecalculationSetup>
    {
        public static readonly CafeSessionCloseRecalculationSetup REQUIRED = new CafeSessionCloseRecalculationSetup("REQUIRED");
        public static readonly CafeSessionCloseRecalculationSetup NOT_REQUIRED = new CafeSessionCloseRecalculationSetup("NOT_REQUIRED");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionCloseRecalculationSetup(string __value)
        {
            this.__value = __value;
            // E.g. REQUIRED yields CAFESESSIONCLOSERECALCULATIONSETUP_NAME_REQUIRED.
            this.__nameResId = "CAFESESSIONCLOSERECALCULATIONSETUP_NAME_"+__value;
        }

        public static CafeSessionCloseRecalculationSetup Parse(string value)
        {
            switch (value) {
            case "REQUIRED":
                return REQUIRED;
            case "NOT_REQUIRED":
                return NOT_REQUIRED;
            default:
                // Case matters: required in lowercase, an empty string or null all throw.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionCloseRecalculationSetup[] VALUES
        {
            get
            {
                // A new two-element array on each read, in declaration order.
                return new CafeSessionCloseRecalculationSetup[]{REQUIRED, NOT_REQUIRED};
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
