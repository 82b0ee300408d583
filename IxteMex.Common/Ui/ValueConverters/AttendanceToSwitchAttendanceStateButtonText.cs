/*
 * Multi-binding converter that chooses the localized text for an attendance's state-switch button.
 * It reads only the first bound value, which must be an IAttendanceModel. It returns UnsetValue
 * whenever no text applies.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Преобразователь значений из IAttendanceModel в соответствующие тексты для кнопок смены статуса аттендаса
    /// </summary>
    internal sealed class AttendanceToSwitchAttendanceStateButtonText : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return DependencyProperty.UnsetValue;
            }

            var item = values[0] as IAttendanceModel;

            // Open attendances get no button text, and neither does a first value that is not an
            // IAttendanceModel.
            if (item == null || item.IsOpen)
            {
                return DependencyProperty.UnsetValue;
            }

            // Confirmation is checked before acceptance, so an unconfirmed item shows NotConfirmed
            // even when IsAccepted is still null.
            if (!item.IsConfirmed)
            {
                return AttendanceLocalResources.NotConfirmed;
            }

            // An undecided acceptance (null) yields no text.
            if (!item.IsAccepted.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!item.IsAccepted.Value)
            {
                return AttendanceLocalResources.AccountModeNone;
            }

            // For an accepted attendance, the employee position's AttendancesAccountedBySchedule
            // flag picks schedule mode over full mode.
            return item.Employee.EmployeePosition.AttendancesAccountedBySchedule
                ? AttendanceLocalResources.AccountModeSchedule
                : AttendanceLocalResources.AccountModeFull;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
