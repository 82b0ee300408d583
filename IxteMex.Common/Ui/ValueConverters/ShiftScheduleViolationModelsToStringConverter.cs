/*
 * Turns a sequence of shift schedule violations into a comma-separated list of their violation
 * type display names, without lengths; an empty sequence gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует малоинформативные места строки статуса из аттендансов и нарушений
    ///     в данные только о самом нарушении без указания её длины.
    /// </summary>
    [ValueConversion(typeof(EmployeeAttendancesFilterCriterion), typeof(bool))]
    internal sealed class ShiftScheduleViolationModelsToStringConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Null yields UnsetValue; a non-null value that is not an IEnumerable of
            // IShiftScheduleViolationModel makes the cast throw.
            if (value == null)
                return DependencyProperty.UnsetValue;

            // Names are not deduplicated, so two violations of the same type show the same name
            // twice, in the order the sequence yields them.
            var violationNames = ((IEnumerable<IShiftScheduleViolationModel>) value)
                .Select(v => v.ViolationType.GetDisplayName()).ToArray();
            return string.Join(", ", violationNames);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
