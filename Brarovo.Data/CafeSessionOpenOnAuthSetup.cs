/*
 * Defines three fixed values, NONE, OFFER and REQUIRE, as static singletons; with the constructor
 * private, these are the only instances and can be compared by reference. Parse returns the
 * instance for a stored string, VALUES lists the three, _Value gives the string and NameResId the
 * localization key built from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionOpenOnAuthSetup")]
    public class CafeSessionOpenOnAuthSetup : LocalizableName<CafeSessionOpenOnAuthSetup>
    {
        public static readonly CafeSessionOpenOnAuthSetup NONE = new CafeSessionOpenOnAuthSetup("NONE");
        public static readonly CafeSessionOpenOnAuthSetup OFFER = new CafeSessionOpenOnAuthSetup("OFFER");
        public static readonly CafeSessionOpenOnAuthSetup REQUIRE = new CafeSessionOpenOnAuthSetup("REQUIRE");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionOpenOnAuthSetup(string __value)
        {
            this.__value = __value;
            // E.g. OFFER yields CAFESESSIONOPENONAUTHSETUP_NAME_OFFER.
            this.__nameResId = "CAFESESSIONOPENONAUTHSETUP_NAME_"+__value;
        }

        public static CafeSessionOpenOnAuthSetup Parse(string value)
        {
            switch (value) {
            case "NONE":
                return NONE;
            case "OFFER":
                return OFFER;
            case "REQUIRE":
                return REQUIRE;
            default:
                // The match is exact and case-sensitive; anything else, null included, throws.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionOpenOnAuthSetup[] VALUES
        {
            get
            {
                // Returned in declaration order as a new array.
                return new CafeSessionOpenOnAuthSetup[]{NONE, OFFER, REQUIRE};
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
