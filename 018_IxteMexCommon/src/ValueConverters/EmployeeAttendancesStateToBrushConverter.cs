/*
 * Maps an employee's attendance state to the theme brush used for its status marker. Only one-way
 * binding is supported, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof (AttendancesState), typeof (Brush))]
    internal sealed class EmployeeAttendancesStateToBrushConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Null or unset input yields UnsetValue, so the direct cast below runs only on a real
            // value.
            if (value == null || Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            var state = (AttendancesState)value;

            switch (state)
            {
                // No attendances and schedule violations both get the empty-status brush, so the
                // two look the same.
                case AttendancesState.NoAttendances:
                case AttendancesState.ScheduleViolations: return ThemeManager.AttendancesView_AttendanceStatus_Empty;
                case AttendancesState.OpenAttendances: return ThemeManager.AttendancesView_AttendanceStatus_Opened;
                case AttendancesState.ClosedAttendances: return ThemeManager.AttendancesView_AttendanceStatus_Closed;
                // A state outside the four listed, such as one cast from an unlisted integer,
                // throws instead of returning a brush.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
