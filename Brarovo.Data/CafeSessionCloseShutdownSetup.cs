/*
 * Defines four fixed values, AWLWAYS_SHUTDOWN, NEVER_SHUTDOWN, SUGGEST_SHUTDOWN and
 * SUGGEST_NOT_SHUTDOWN, as static singletons of a class that cannot be instantiated elsewhere.
 * Parse maps a stored string to its instance, VALUES lists all four in declaration order, _Value
 * returns the string and NameResId the localization key derived from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionCloseShutdownSetup")]
    public class CafeSessionCloseShutdownSetup : LocalizableName<CafeSessionCloseShutdownSetup>
    {
        /// <summary>
        /// Stored and parsed as AWLWAYS_SHUTDOWN, exactly as the field is spelled; other spellings
        /// are rejected by Parse.
        /// </summary>
        public static readonly CafeSessionCloseShutdownSetup AWLWAYS_SHUTDOWN = new CafeSessionCloseShutdownSetup("AWLWAYS_SHUTDOWN");
        public static readonly CafeSessionCloseShutdownSetup NEVER_SHUTDOWN = new CafeSessionCloseShutdownSetup("NEVER_SHUTDOWN");
        public static readonly CafeSessionCloseShutdownSetup SUGGEST_SHUTDOWN = new CafeSessionCloseShutdownSetup("SUGGEST_SHUTDOWN");
        public static readonly CafeSessionCloseShutdownSetup SUGGEST_NOT_SHUTDOWN = new CafeSessionCloseShutdownSetup("SUGGEST_NOT_SHUTDOWN");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionCloseShutdownSetup(string __value)
        {
            this.__value = __value;
            // E.g. NEVER_SHUTDOWN yields CAFESESSIONCLOSESHUTDOWNSETUP_NAME_NEVER_SHUTDOWN.
            this.__nameResId = "CAFESESSIONCLOSESHUTDOWNSETUP_NAME_"+__value;
        }

        public static CafeSessionCloseShutdownSetup Parse(string value)
        {
            switch (value) {
            case "AWLWAYS_SHUTDOWN":
                return AWLWAYS_SHUTDOWN;
            case "NEVER_SHUTDOWN":
                return NEVER_SHUTDOWN;
            case "SUGGEST_SHUTDOWN":
                return SUGGEST_SHUTDOWN;
            case "SUGGEST_NOT_SHUTDOWN":
                return SUGGEST_NOT_SHUTDOWN;
            default:
                // Unknown strings and null throw ArgumentException instead of mapping to a
                // fallback value.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionCloseShutdownSetup[] VALUES
        {
            get
            {
                // A fresh array each time, so edits to it do not leak to other callers.
                return new CafeSessionCloseShutdownSetup[]{AWLWAYS_SHUTDOWN, NEVER_SHUTDOWN, SUGGEST_SHUTDOWN, SUGGEST_NOT_SHUTDOWN};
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
