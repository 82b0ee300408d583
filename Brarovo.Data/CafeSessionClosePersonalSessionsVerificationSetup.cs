/*
 * Defines five fixed values, TRANSFER_ALL, CLOSE_ALL, CLOSE_OUT_SHEDULE, MANAGER and
 * EMPLOYEE_ATTENDANCES, as static singletons of a class with a private constructor, so a non-null
 * value of this type is one of these five instances. Parse maps a stored string to its instance,
 * VALUES lists all five, _Value returns the string and NameResId the localization key made from
 * it.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CafeSessionClosePersonalSessionsVerificationSetup")]
    public class CafeSessionClosePersonalSessionsVerificationSetup : LocalizableName<CafeSessionClosePersonalSessionsVerificationSetup>
    {
        public static readonly CafeSessionClosePersonalSessionsVerificationSetup TRANSFER_ALL = new CafeSessionClosePersonalSessionsVerificationSetup("TRANSFER_ALL");
        public static readonly CafeSessionClosePersonalSessionsVerificationSetup CLOSE_ALL = new CafeSessionClosePersonalSessionsVerificationSetup("CLOSE_ALL");
        /// <summary>
        /// The stored string is the field name exactly as spelled, CLOSE_OUT_SHEDULE, and Parse
        /// accepts only that spelling.
        /// </summary>
        public static readonly CafeSessionClosePersonalSessionsVerificationSetup CLOSE_OUT_SHEDULE = new CafeSessionClosePersonalSessionsVerificationSetup("CLOSE_OUT_SHEDULE");
        public static readonly CafeSessionClosePersonalSessionsVerificationSetup MANAGER = new CafeSessionClosePersonalSessionsVerificationSetup("MANAGER");
        public static readonly CafeSessionClosePersonalSessionsVerificationSetup EMPLOYEE_ATTENDANCES = new CafeSessionClosePersonalSessionsVerificationSetup("EMPLOYEE_ATTENDANCES");

        private readonly string __value;
        private readonly string __nameResId;

        private CafeSessionClosePersonalSessionsVerificationSetup(string __value)
        {
            this.__value = __value;
            // E.g. EMPLOYEE_ATTENDANCES yields
            // CAFESESSIONCLOSEPERSONALSESSIONSVERIFICATIONSETUP_NAME_EMPLOYEE_ATTENDANCES.
            this.__nameResId = "CAFESESSIONCLOSEPERSONALSESSIONSVERIFICATIONSETUP_NAME_"+__value;
        }

        public static CafeSessionClosePersonalSessionsVerificationSetup Parse(string value)
        {
            switch (value) {
            case "TRANSFER_ALL":
                return TRANSFER_ALL;
            case "CLOSE_ALL":
                return CLOSE_ALL;
            case "CLOSE_OUT_SHEDULE":
                return CLOSE_OUT_SHEDULE;
            case "MANAGER":
                return MANAGER;
            case "EMPLOYEE_ATTENDANCES":
                return EMPLOYEE_ATTENDANCES;
            default:
                // String comparison in the switch is ordinal and case-sensitive; null and unknown
                // strings both end here with ArgumentException.
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CafeSessionClosePersonalSessionsVerificationSetup[] VALUES
        {
            get
            {
                // Order matches the field declarations, and a new array is returned each time, so
                // callers may modify it without touching the shared instances' set.
                return new CafeSessionClosePersonalSessionsVerificationSetup[]{TRANSFER_ALL, CLOSE_ALL, CLOSE_OUT_SHEDULE, MANAGER, EMPLOYEE_ATTENDANCES};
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
