/*
 * Defines five fixed transport-type constants. Each holds three strings: the constant name ('T'
 * plus the code), a numeric code and a text code, along with a localized name key. Parse accepts
 * only the constant name, so 'T413' resolves while '413' or 'car' throws ArgumentException. No
 * method here maps Code or EgaisCode back to an instance.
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
    [DataClass("EgaisTransportType")]
    [EnumClass]
    public class EgaisTransportType : LocalizableName<EgaisTransportType>
    {
        /// <summary>
        /// Arguments are the name, the code and the EgaisCode. The name is 'T' followed by the
        /// code, so T412 has code '412' and EgaisCode 'railway'.
        /// </summary>
        public static readonly EgaisTransportType T410 = new EgaisTransportType("T410", "410", "aircraft");

        public static readonly EgaisTransportType T411 = new EgaisTransportType("T411", "411", "ship");

        public static readonly EgaisTransportType T412 = new EgaisTransportType("T412", "412", "railway");

        public static readonly EgaisTransportType T413 = new EgaisTransportType("T413", "413", "car");

        /// <summary>
        /// The codes jump from 413 to 419, so there are five constants, not a continuous run. Code
        /// that loops over numbers instead of VALUES would meet gaps.
        /// </summary>
        public static readonly EgaisTransportType T419 = new EgaisTransportType("T419", "419", "other");

        public static EgaisTransportType Parse(String value) {
            switch (value) {
                case "T410":
                    return T410;
                case "T411":
                    return T411;
                case "T412":
                    return T412;
                case "T413":
                    return T413;
                case "T419":
                    return T419;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new array in declaration order, T410 through T419.
        /// </summary>
        public static EgaisTransportType[] VALUES {
            get 
            {
                return new EgaisTransportType[ ]{T410, T411, T412, T413, T419};
            }
        }

        private readonly string code;
        private readonly string egaisCode;
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The name key uses the constant name, not either code; for example, T410 gives
        /// 'EGAISTRANSPORTTYPE_NAME_T410'.
        /// </summary>
        private EgaisTransportType(string __value, string code, string egaisCode) {
            this.__value = __value;
            this.__nameResId = "EGAISTRANSPORTTYPE_NAME_" + __value;
            this.code = code;
            this.egaisCode = egaisCode;
        }


        public string _Value {
            get { return __value; }
        }

        public override String NameResId {
            get { return __nameResId; }
        }

        /// <summary>
        /// Code and EgaisCode are stored independently, and neither is derived from the other or
        /// from _Value.
        /// </summary>
        public string Code {
            get { return code; }
        }
        public string EgaisCode {
            get { return egaisCode; }
        }
    }
}
