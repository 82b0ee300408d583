/*
 * Defines four fixed organization-type constants in an enum-like class deriving from
 * LocalizableName. Each constant carries only its name and a resource key built from that name.
 * Parse turns a name into the matching shared instance, and VALUES lists all four in declaration
 * order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Localization.SideSpecific;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisOrganizationType")]
    [EnumClass]
    public class EgaisOrganizationType : LocalizableName<EgaisOrganizationType>
    {
        public static readonly EgaisOrganizationType UL = new EgaisOrganizationType("UL");

        public static readonly EgaisOrganizationType FL = new EgaisOrganizationType("FL");

        public static readonly EgaisOrganizationType FO = new EgaisOrganizationType("FO");

        public static readonly EgaisOrganizationType TS = new EgaisOrganizationType("TS");

        /// <summary>
        /// Exact, case-sensitive match, so 'ul' or null throws ArgumentException. Outside input can
        /// therefore only ever resolve to one of the four shared instances.
        /// </summary>
        public static EgaisOrganizationType Parse(String value) {
            switch (value) {
                case "UL":
                    return UL;
                case "FL":
                    return FL;
                case "FO":
                    return FO;
                case "TS":
                    return TS;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a fresh four-element array on each call, so callers cannot alter the set through
        /// it.
        /// </summary>
        public static EgaisOrganizationType[] VALUES {
            get 
            {
                return new EgaisOrganizationType[ ]{UL, FL, FO, TS};
            }
        }

        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The key is the prefix plus the name; for example, TS gives
        /// 'EGAISORGANIZATIONTYPE_NAME_TS'.
        /// </summary>
        private EgaisOrganizationType(string __value) {
            this.__value = __value;
            this.__nameResId = "EGAISORGANIZATIONTYPE_NAME_" + __value;
        }


        public string _Value {
            get { return __value; }
        }

        /// <summary>
        /// Returns the key built in the constructor to the LocalizableName base.
        /// </summary>
        public override String NameResId {
            get { return __nameResId; }
        }

    }
}
