/*
 * Defines three fixed values, NONE, OFFER and REQUIRE, as static singletons of their own class,
 * distinct from the like-named values in CafeSessionOpenOnAuthSetup and never equal to them. Parse
 * maps a stored string to its instance, VALUES lists the three, _Value returns the string and
 * NameResId a localization key made from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionOpenPayInSetup")]
    public class CafeSessionOpenPayInSetup : LocalizableName<CafeSessionOpenPayInSetup>
    {
        public static readonly CafeSessionOpenPayInSetup NONE = new CafeSessionOpenPayInSetup("NONE");
        public static readonly CafeSessionOpenPayInSetup OFFER = new CafeSessionOpenPayInSetup("OFFER");
        public static readonly CafeSessionOpenPayInSetup REQUIRE = new CafeSessionOpenPayInSetup("REQUIRE");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionOpenPayInSetup(string __value)
        {
            this.__value = __value;
            // The prefix keeps keys apart from CafeSessionOpenOnAuthSetup: REQUIRE here yields
            // CAFESESSIONOPENPAYINSETUP_NAME_REQUIRE.
            this.__nameResId = "CAFESESSIONOPENPAYINSETUP_NAME_"+__value;
        }

        public static CafeSessionOpenPayInSetup Parse(string value)
        {
            switch (value) {
            case "NONE":
                return NONE;
            case "OFFER":
                return OFFER;
            case "REQUIRE":
                return REQUIRE;
            default:
                // Strings outside the three exact values, or null, throw ArgumentException.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionOpenPayInSetup[] VALUES
        {
            get
            {
                // A new array on each read, in declaration order.
                return new CafeSessionOpenPayInSetup[]{NONE, OFFER, REQUIRE};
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
