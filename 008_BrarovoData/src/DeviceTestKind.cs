/*
 * Uses the same fixed-instance enum pattern for device test kinds, adding a localizable name. Each
 * constant derives a resource id from its value and exposes it through the NameResId override of
 * LocalizableName.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
    [DataClass("DeviceTestKind")]
    [EnumClass]
    public class DeviceTestKind : LocalizableName<DeviceTestKind>
    {
        public static readonly DeviceTestKind DEFAULT =
            new DeviceTestKind("DEFAULT");

        public static readonly DeviceTestKind PRINT_RECTANGLE_CALIBRATION =
            new DeviceTestKind("PRINT_RECTANGLE_CALIBRATION");

        private readonly string _value;
        private readonly string nameResId;

        private DeviceTestKind(string _value)
        {
            this._value = _value;
            // For example, PRINT_RECTANGLE_CALIBRATION yields
            // "DEVICETESTKIND_NAME_PRINT_RECTANGLE_CALIBRATION", so changing a constant's value
            // also changes the id it resolves to.
            nameResId = "DEVICETESTKIND_NAME_" + _value;
        }

        public static DeviceTestKind Parse(string value)
        {
            // Unknown, differently cased or null text falls to default and throws
            // ArgumentException.
            switch (value)
            {
                case "DEFAULT":
                    return DEFAULT;
                case "PRINT_RECTANGLE_CALIBRATION":
                    return PRINT_RECTANGLE_CALIBRATION;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeviceTestKind[] VALUES {
            get {
                // Builds a new array on each call, listing the constants in declaration order.
                return new[] {
                    DEFAULT,
                    PRINT_RECTANGLE_CALIBRATION
                };
            }
        }

        public string _Value {
            get {
                return _value;
            }
        }

        public override string NameResId {
            get {
                return nameResId;
            }
        }
    }
}
