/*
 * Answers a yes/no question about courier-service rides for a multi-binding. The first value must
 * be boolean true, the second is the owner's id, and an optional third is the id to compare with.
 * The string parameter chooses the test. Every missing, unset or unmatched input gives false, so
 * nothing here throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Convert array of <see cref="Guid">ExternalCourier</see> ids to a bool.
    /// When assigned parameter is "NoRide", checks that external courier has no ride.
    /// When assigned parameter is "OtherEcs" or "ThisEcs",
    /// then checks that external courier has ride presents an defined guid.
    /// </summary>
    public sealed class ExternalCourierRideStateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two values, or a null array, counts as "no" rather than an error.
            if (values == null || values.Length < 2)
            {
                return false;
            }

            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return false;
            }

            // Anything other than a boxed true in the first slot, including false, null or a
            // non-bool, ends the check with false.
            if (!(values[0] is bool isMasterSelected && isMasterSelected))
            {
                return false;
            }

            // A non-Guid second value, such as null, is treated as "no ride owner".
            var ownerEcsId = (values[1] is Guid guid) ? guid : (Guid?)null;

            switch (parameter as string)
            {
                // "NoRide" needs only the first two values and is true exactly when there is no
                // owner id.
                case "NoRide":
                    return !ownerEcsId.HasValue;
                case "OtherEcs":
                    // The comparing tests need a third value; a two-value binding always yields
                    // false for them.
                    if (values.Length < 3 || values[2] == DependencyProperty.UnsetValue)
                    {
                        return false;
                    }
                    if (!(ownerEcsId.HasValue))
                    {
                        return false;
                    }
                    var masterEcsId = (values[2] is Guid ecsId) ? ecsId : (Guid?)null;
                    // With owner A and master B, this returns true only when A != B; a missing
                    // master id gives false, not true.
                    return masterEcsId.HasValue && ownerEcsId.Value != masterEcsId.Value;
                case "ThisEcs":
                    if (values.Length < 3 || values[2] == DependencyProperty.UnsetValue)
                    {
                        return false;
                    }
                    if (!(ownerEcsId.HasValue))
                    {
                        return false;
                    }

                    var otherMasterEcsId = (values[2] is Guid ecsId1) ? ecsId1 : (Guid?) null;
                    // This is the mirror of "OtherEcs": it returns true only when both ids are
                    // present and equal.
                    return otherMasterEcsId.HasValue && ownerEcsId.Value == otherMasterEcsId.Value;
                default:
                    return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
