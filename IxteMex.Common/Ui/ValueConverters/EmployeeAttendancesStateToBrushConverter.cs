/*
 * Turns an attendance state into one of the theme's status brushes, for one-way WPF bindings. A
 * null or unset input yields UnsetValue so the binding falls back, and a state with no mapping
 * throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(AttendancesState), typeof(System.Windows.Media.Brush))]
    internal sealed class EmployeeAttendancesStateToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Checking before the cast matters: unboxing null to the enum would throw, while
            // UnsetValue tells the binding to use its FallbackValue.
            if (value == null || Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            switch ((AttendancesState) value)
            {
                // Schedule violations deliberately fall through and share the empty-status brush
                // with days that have no attendances.
                case AttendancesState.NoAttendances:
                case AttendancesState.ScheduleViolations:
                    return ThemeManager.AttendancesView_AttendanceStatus_Empty;
                case AttendancesState.OpenAttendances:
                    return ThemeManager.AttendancesView_AttendanceStatus_Opened;
                case AttendancesState.ClosedAttendances:
                    return ThemeManager.AttendancesView_AttendanceStatus_Closed;
                default:
                    // Any enum value not listed here throws, so adding a state requires adding a
                    // case.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
