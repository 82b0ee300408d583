/*
 * Turns an array of shift schedule violation models into one display string for WPF bindings by
 * joining the display names of their violation types with commas. The conversion is one-way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.MVCFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Lists violation type names separated by commas. An empty array gives an empty string.
    /// </summary>
    [ValueConversion(typeof(EmployeeAttendancesFilterCriterion), typeof(bool))]
    internal sealed class ShiftScheduleViolationModelsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value==null)
            {
                // Null yields UnsetValue rather than text, so the binding falls back to its
                // fallback value.
                return DependencyProperty.UnsetValue;
            }

            // Any non-null value must be a violation model array, or the cast throws. Two
            // violations give "NameA, NameB".
            var parts = ((IShiftScheduleViolationModel[]) value).Select(v => v.ViolationType.GetDisplayName()).ToArray();
            return string.Join(", ", parts);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Editing the text can't be mapped back to violations.
            throw new NotSupportedException();
        }
    }
}
