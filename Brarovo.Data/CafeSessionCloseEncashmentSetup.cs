/*
 * Defines a closed set of three values, COMPLETE, CUSTOM and NONE, each a shared static instance
 * of a class whose constructor is private, so no other instance can exist and values compare by
 * reference. Parse turns a stored string back into one of these instances, VALUES lists them in
 * declaration order, _Value returns the string, and NameResId returns a localization key built
 * from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionCloseEncashmentSetup")]
    public class CafeSessionCloseEncashmentSetup : LocalizableName<CafeSessionCloseEncashmentSetup>
    {
        public static readonly CafeSessionCloseEncashmentSetup COMPLETE = new CafeSessionCloseEncashmentSetup("COMPLETE");
        public static readonly CafeSessionCloseEncashmentSetup CUSTOM = new CafeSessionCloseEncashmentSetup("CUSTOM");
        public static readonly CafeSessionCloseEncashmentSetup NONE = new CafeSessionCloseEncashmentSetup("NONE");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionCloseEncashmentSetup(string __value)
        {
            this.__value = __value;
            // The key joins a fixed prefix and the value, e.g. NONE gives
            // CAFESESSIONCLOSEENCASHMENTSETUP_NAME_NONE.
            this.__nameResId = "CAFESESSIONCLOSEENCASHMENTSETUP_NAME_"+__value;
        }

        public static CafeSessionCloseEncashmentSetup Parse(string value)
        {
            switch (value) {
            case "COMPLETE":
                return COMPLETE;
            case "CUSTOM":
                return CUSTOM;
            case "NONE":
                return NONE;
            default:
                // The match is exact and case-sensitive, so lowercase complete, an empty string or
                // null falls through here and throws.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionCloseEncashmentSetup[] VALUES
        {
            get
            {
                // A new array is built on each read, so a caller that changes it does not affect
                // other callers.
                return new CafeSessionCloseEncashmentSetup[]{COMPLETE, CUSTOM, NONE};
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
