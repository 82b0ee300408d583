/*
 * Formats a sequence of shift schedule violations as one localized line that names each violation
 * together with its length. Each length is rounded to minutes and shown as hours plus minutes, or
 * as minutes only when the whole hours are zero. The parts are joined with commas inside an outer
 * format, and an empty sequence gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует малоинформативные места строки статуса из аттендансов и нарушений
    ///     в более развёрнутый вид с указанием длины нарушения.
    /// </summary>
    [ValueConversion(typeof(EmployeeAttendancesFilterCriterion), typeof(bool))]
    internal sealed class ShiftScheduleViolationModelsToDetailedStringConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Null yields UnsetValue; any other value must be an IEnumerable of
            // IShiftScheduleViolationModel or the cast throws.
            if (value == null)
                return DependencyProperty.UnsetValue;

            // Select is deferred, so Any and ToArray below each run the projection, though Any
            // stops at the first element.
            var violations = ((IEnumerable<IShiftScheduleViolationModel>) value).Select(GetViolationDisplayString);
            return violations.Any() ? 
                string.Format(AttendanceLocalResources.ViolationsDisplayFormat, string.Join(", ", violations.ToArray())) : 
                string.Empty;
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

        private static string GetViolationDisplayString(IShiftScheduleViolationModel violation)
        {
            var violationLengt = violation.Length.RoundToMinutes();
            // (int)TotalHours truncates and counts past 24, so 1 h 25 min shows hours 1 and
            // minutes 25, and 26 h 10 min shows 26 hours; below one hour the minutes-only format
            // is used, with Math.Max raising a zero minute count to 1.
            return (int) violationLengt.TotalHours != 0 ? 
                string.Format(
                    AttendanceLocalResources.ViolationDisplayFormatHoursMinutes,
                    violation.ViolationType.GetDisplayName(), (int) violationLengt.TotalHours, violationLengt.Minutes) : 
                string.Format(
                    AttendanceLocalResources.ViolationDisplayFormatMinutesOnly,
                    violation.ViolationType.GetDisplayName(), Math.Max(1, violationLengt.Minutes));
        }
    }
}
