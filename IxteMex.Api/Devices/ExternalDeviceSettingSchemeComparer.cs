/*
 * Compares two device setting definitions by their shape rather than their values: same runtime
 * type, Name and Label, then the limits specific to that type. The constructor is private, so
 * Instance is the only object of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    internal sealed class ExternalDeviceSettingSchemeComparer : IEqualityComparer<ExternalDeviceSetting>
    {
		public static IEqualityComparer<ExternalDeviceSetting> Instance { get; } = new ExternalDeviceSettingSchemeComparer();

		private ExternalDeviceSettingSchemeComparer() {}

        public bool Equals(ExternalDeviceSetting x, ExternalDeviceSetting y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Checked before the switch so each case can cast y to the type of x without failing.
            if (x.GetType() != y.GetType())
                return false;

            if (x.Name != y.Name)
                return false;

            if (x.Label != y.Label)
                return false;

            switch (x)
            {
                case ExternalDeviceBooleanSetting _: // все ExternalDeviceBooleanSetting равны
                    return true;

                case ExternalDeviceNumberSetting xNumber:
                    {
                        var yNumber = (ExternalDeviceNumberSetting)y;

                        return
                            xNumber.SettingKind == yNumber.SettingKind &&
                            xNumber.MaxValue == yNumber.MaxValue &&
                            xNumber.MinValue == yNumber.MinValue;
                    }

                case ExternalDeviceStringSetting xString:
                    {
                        var yString = (ExternalDeviceStringSetting)y;

                        return xString.MaxLength == yString.MaxLength;
                    }

                case ExternalDeviceCustomEnumSetting xEnum:
                    {
                        var yEnum = (ExternalDeviceCustomEnumSetting)y;

                        if (xEnum.IsList != yEnum.IsList)
                            return false;

                        var xValues = xEnum.Values;
                        var yValues = yEnum.Values;

                        // Lists that are the same reference, or both null, count as equal; a
                        // single null counts as different.
                        if (ReferenceEquals(xValues, yValues))
                            return true;

                        if (xValues == null || yValues == null)
                            return false;

                        if (xValues.Count != yValues.Count)
                            return false;

                        // Entries are compared by position, so [A, B] and [B, A] differ; the count
                        // check above makes Zip cover every entry.
                        return xValues.Zip(yValues, (xValue, yValue) => xValue.Name == yValue.Name && xValue.Label == yValue.Label)
                            .All(isEqual => isEqual);
                    }

                default:
                    // A setting type not handled above throws ArgumentOutOfRangeException instead
                    // of returning false.
                    throw new ArgumentOutOfRangeException(nameof(x));
            }
        }

        public int GetHashCode(ExternalDeviceSetting obj)
        {
            // Hashes Name only, which agrees with Equals because equal settings have equal names;
            // a null Name hashes to 0.
            return obj.Name?.GetHashCode() ?? 0;
        }
    }
}
