/*
 * Multi-binding converter that maps the first bound IAttendanceModel to a short label for its
 * accounting mode. It follows the same decision order as the button-text converter, except that it
 * does not skip open attendances.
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
    /// Преобразователь значений из IAttendanceModel в соответствующие краткие обозначения применённых настроек учёта рабочего времени
    /// </summary>
    internal sealed class AttendanceToSwitchAttendanceStateShortText : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return DependencyProperty.UnsetValue;
            }

            var item = values[0] as IAttendanceModel;

            // Any first value that is not an IAttendanceModel gives UnsetValue, so the binding
            // falls back instead of showing a label.
            if (item == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Unconfirmed wins over every acceptance state, so an unconfirmed item with IsAccepted
            // null still gets the not-confirmed label.
            if (!item.IsConfirmed)
            {
                return AttendanceLocalResources.NotConfirmedShortText;
            }

            // Null acceptance means no mode has been applied yet, so no label is returned.
            if (!item.IsAccepted.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!item.IsAccepted.Value)
            {
                return AttendanceLocalResources.AccountModeNoneShortText;
            }

            // Accepted attendances show the schedule label when the employee position counts
            // attendances by schedule, and the full label otherwise.
            return item.Employee.EmployeePosition.AttendancesAccountedBySchedule
                ? AttendanceLocalResources.AccountModeScheduleShortText
                : AttendanceLocalResources.AccountModeFullShortText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
