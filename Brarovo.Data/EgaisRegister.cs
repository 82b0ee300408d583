/*
 * Defines two fixed register constants, STORE and SHOP, in an enum-like class that gives each a
 * localized name key through LocalizableName. Parse maps the exact name to the shared instance and
 * throws ArgumentException for anything else, including null. VALUES returns a new two-element
 * array on each call.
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
    [DataClass("EgaisRegister")]
    [EnumClass]
    public class EgaisRegister : LocalizableName<EgaisRegister>
    {
        public static readonly EgaisRegister STORE = new EgaisRegister("STORE");

        public static readonly EgaisRegister SHOP = new EgaisRegister("SHOP");

        public static EgaisRegister Parse(String value) {
            switch (value) {
                case "STORE":
                    return STORE;
                case "SHOP":
                    return SHOP;
            default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static EgaisRegister[] VALUES {
            get 
            {
                // The order here, STORE then SHOP, is the order callers iterating VALUES will see.
                return new EgaisRegister[ ]{STORE, SHOP};
            }
        }

        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Builds the key by prefixing the name; for example, SHOP gives 'EGAISREGISTER_NAME_SHOP'.
        /// </summary>
        private EgaisRegister(string __value) {
            this.__value = __value;
            this.__nameResId = "EGAISREGISTER_NAME_" + __value;
        }


        public string _Value {
            get { return __value; }
        }

        /// <summary>
        /// Hands the constructor-built key to the LocalizableName base.
        /// </summary>
        public override String NameResId {
            get { return __nameResId; }
        }
    }
}
