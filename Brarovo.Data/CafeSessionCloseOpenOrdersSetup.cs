/*
 * Defines a fixed set of three values, TRANSFER_ALL, CLOSE_ALL and MANAGER, held as static
 * singletons; the private constructor keeps the set closed. Parse maps a stored string to the
 * matching instance, VALUES returns all three in declaration order, _Value returns the string, and
 * NameResId gives the localization key derived from that string.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionCloseOpenOrdersSetup")]
    public class CafeSessionCloseOpenOrdersSetup : LocalizableName<CafeSessionCloseOpenOrdersSetup>
    {
        public static readonly CafeSessionCloseOpenOrdersSetup TRANSFER_ALL = new CafeSessionCloseOpenOrdersSetup("TRANSFER_ALL");
        public static readonly CafeSessionCloseOpenOrdersSetup CLOSE_ALL = new CafeSessionCloseOpenOrdersSetup("CLOSE_ALL");
        public static readonly CafeSessionCloseOpenOrdersSetup MANAGER = new CafeSessionCloseOpenOrdersSetup("MANAGER");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionCloseOpenOrdersSetup(string __value)
        {
            this.__value = __value;
            // E.g. MANAGER yields CAFESESSIONCLOSEOPENORDERSSETUP_NAME_MANAGER.
            this.__nameResId = "CAFESESSIONCLOSEOPENORDERSSETUP_NAME_"+__value;
        }

        public static CafeSessionCloseOpenOrdersSetup Parse(string value)
        {
            switch (value) {
            case "TRANSFER_ALL":
                return TRANSFER_ALL;
            case "CLOSE_ALL":
                return CLOSE_ALL;
            case "MANAGER":
                return MANAGER;
            default:
                // Only the three exact strings above are accepted; anything else, including an
                // empty string or null, throws.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionCloseOpenOrdersSetup[] VALUES
        {
            get
            {
                // A fresh array is built on every read, so changing it never alters the set seen
                // by other callers.
                return new CafeSessionCloseOpenOrdersSetup[]{TRANSFER_ALL, CLOSE_ALL, MANAGER};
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
