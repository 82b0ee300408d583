/*
 * An enum-like class with three fixed instances, INTEGER, DECIMAL and AMOUNT. The private
 * constructor keeps any other instance from being made, so instances can be compared by reference.
 * Each instance builds its localisation resource id by appending its value to a fixed prefix.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [DataClass(RpcId="ExternalDeviceNumberSettingKind")]
    [EnumClass]
    public class ExternalDeviceNumberSettingKind : LocalizableName<ExternalDeviceNumberSettingKind>
    {
        public static readonly ExternalDeviceNumberSettingKind INTEGER = new ExternalDeviceNumberSettingKind("INTEGER");
        public static readonly ExternalDeviceNumberSettingKind DECIMAL = new ExternalDeviceNumberSettingKind("DECIMAL");
        public static readonly ExternalDeviceNumberSettingKind AMOUNT = new ExternalDeviceNumberSettingKind("AMOUNT");

        private readonly string __value;
        private readonly string __nameResId;

        private ExternalDeviceNumberSettingKind(string __value)
        {
            this.__value = __value;
            // For example, AMOUNT gets EXTERNALDEVICENUMBERSETTINGKIND_NAME_AMOUNT.
            this.__nameResId = "EXTERNALDEVICENUMBERSETTINGKIND_NAME_" + __value;
        }

        /// <summary>
        /// Matches exactly and case-sensitively, and any other string, null included, throws
        /// ArgumentException.
        /// </summary>
        public static ExternalDeviceNumberSettingKind Parse(string value)
        {
            switch (value)
            {
            case "INTEGER": return INTEGER;
            case "DECIMAL": return DECIMAL;
            case "AMOUNT": return AMOUNT;
            default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new array on each read, so a caller may change it without affecting others.
        /// </summary>
        public static ExternalDeviceNumberSettingKind[] VALUES
        {
            get { return new ExternalDeviceNumberSettingKind[] {INTEGER, DECIMAL, AMOUNT}; }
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
