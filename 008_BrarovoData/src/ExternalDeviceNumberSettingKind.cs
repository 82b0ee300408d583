/*
 * An enum-like class with exactly three named instances for the kind of a numeric external device
 * setting. Each instance maps its text value to a resource id for its localized name, and the
 * private constructor keeps other code from creating further instances.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ExternalDeviceNumberSettingKind")]
    [EnumClass]
    public class ExternalDeviceNumberSettingKind : LocalizableName<ExternalDeviceNumberSettingKind>
    {
        public static readonly ExternalDeviceNumberSettingKind INTEGER = new ExternalDeviceNumberSettingKind("INTEGER");

        public static readonly ExternalDeviceNumberSettingKind DECIMAL = new ExternalDeviceNumberSettingKind("DECIMAL");

        public static readonly ExternalDeviceNumberSettingKind AMOUNT = new ExternalDeviceNumberSettingKind("AMOUNT");

        private ExternalDeviceNumberSettingKind(string __value)
        {
            this.__value = __value;
            // For example, DECIMAL gets the resource id
            // EXTERNALDEVICENUMBERSETTINGKIND_NAME_DECIMAL.
            this.__nameResId = "EXTERNALDEVICENUMBERSETTINGKIND_NAME_" + __value;
        }

        /// <summary>
        /// Matches the exact, case-sensitive text and returns the shared instance; any other text,
        /// null included, throws ArgumentException.
        /// </summary>
        public static ExternalDeviceNumberSettingKind Parse(string value)
        {
            switch(value) {
            case "INTEGER":
                return INTEGER;
            case "DECIMAL":
                return DECIMAL;
            case "AMOUNT":
                return AMOUNT;
            default:
                throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on each read, so changing the returned array does not affect later
        /// reads.
        /// </summary>
        public static ExternalDeviceNumberSettingKind[] VALUES
        {
            get
            {
                return new ExternalDeviceNumberSettingKind[] {
                    INTEGER, DECIMAL, AMOUNT
                };
            }
        }

        public string _Value { get { return __value; } }

        private readonly string __value;

        private readonly string __nameResId;

        public override string NameResId { get { return __nameResId; } }
    }
}
