/*
 * Defines two fixed values, BY_START_TIME and BY_CLOSE_TIME, as static singletons; no other
 * instance can be created since the constructor is private. Parse maps a stored string back to its
 * instance, VALUES lists both in declaration order, _Value returns the string and NameResId the
 * localization key derived from it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionOperationalDayAdjustmentSetup")]
    public class CafeSessionOperationalDayAdjustmentSetup : LocalizableName<CafeSessionOperationalDayAdjustmentSetup>
    {
        public static readonly CafeSessionOperationalDayAdjustmentSetup BY_START_TIME = new CafeSessionOperationalDayAdjustmentSetup("BY_START_TIME");
        public static readonly CafeSessionOperationalDayAdjustmentSetup BY_CLOSE_TIME = new CafeSessionOperationalDayAdjustmentSetup("BY_CLOSE_TIME");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionOperationalDayAdjustmentSetup(string __value)
        {
            this.__value = __value;
            // E.g. BY_CLOSE_TIME yields
            // CAFESESSIONOPERATIONALDAYADJUSTMENTSETUP_NAME_BY_CLOSE_TIME.
            this.__nameResId = "CAFESESSIONOPERATIONALDAYADJUSTMENTSETUP_NAME_"+__value;
        }

        public static CafeSessionOperationalDayAdjustmentSetup Parse(string value)
        {
            switch (value) {
            case "BY_START_TIME":
                return BY_START_TIME;
            case "BY_CLOSE_TIME":
                return BY_CLOSE_TIME;
            default:
                // Exact, case-sensitive match only; null or any other string throws.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionOperationalDayAdjustmentSetup[] VALUES
        {
            get
            {
                // A new array on each read, so callers can sort or change it without side effects.
                return new CafeSessionOperationalDayAdjustmentSetup[]{BY_START_TIME, BY_CLOSE_TIME};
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
