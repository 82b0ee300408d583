/*
 * Defines two fixed ownership constants. Each pairs an internal name with a separate code string
 * and a localized name key. Parse works on the internal name only, so 'IS_CHANGE' resolves but
 * 'IsChange' throws ArgumentException. EgaisCode exposes the second form, and no method here maps
 * that form back to an instance.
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
    [DataClass("EgaisTransportOwnership")]
    [EnumClass]
    public class EgaisTransportOwnership : LocalizableName<EgaisTransportOwnership>
    {
        /// <summary>
        /// Arguments are the name, then the code; for example, IS_CHANGE carries the code
        /// 'IsChange'.
        /// </summary>
        public static readonly EgaisTransportOwnership IS_CHANGE = new EgaisTransportOwnership("IS_CHANGE", "IsChange");

        public static readonly EgaisTransportOwnership NOT_CHANGE = new EgaisTransportOwnership("NOT_CHANGE", "NotChange");

        public static EgaisTransportOwnership Parse(String value) {
            switch (value) {
                case "IS_CHANGE":
                    return IS_CHANGE;
                case "NOT_CHANGE":
                    return NOT_CHANGE;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array on each read, listing both constants in declaration order.
        /// </summary>
        public static EgaisTransportOwnership[] VALUES {
            get 
            {
                return new EgaisTransportOwnership[ ]{IS_CHANGE, NOT_CHANGE};
            }
        }

        /// <summary>
        /// Kept apart from __value, because the two strings differ in form, as in 'NOT_CHANGE'
        /// versus 'NotChange'.
        /// </summary>
        private readonly string egaisCode;
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The name key is the prefix plus the internal name, for example
        /// 'EGAISTRANSPORTOWNERSHIP_NAME_IS_CHANGE', and does not depend on egaisCode.
        /// </summary>
        private EgaisTransportOwnership(string __value, string egaisCode) {
            this.__value = __value;
            this.__nameResId = "EGAISTRANSPORTOWNERSHIP_NAME_" + __value;
            this.egaisCode = egaisCode;
        }


        public string _Value {
            get { return __value; }
        }

        public override String NameResId {
            get { return __nameResId; }
        }

        public string EgaisCode {
            get { return egaisCode; }
        }
    }
}
