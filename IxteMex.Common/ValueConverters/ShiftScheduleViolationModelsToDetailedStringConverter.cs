/*
 * Joins an array of shift schedule violations into one localized line. Each violation becomes its
 * display name plus its length rounded to minutes. The length is shown as hours and minutes once
 * it reaches an hour, and as minutes alone otherwise. The parts are joined with commas inside an
 * outer format. An empty array gives an empty string, null gives UnsetValue, and conversion runs
 * one way only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.MVCFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(EmployeeAttendancesFilterCriterion), typeof(bool))]
    internal sealed class ShiftScheduleViolationModelsToDetailedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value==null)
            {
                return DependencyProperty.UnsetValue;
            }
            // The value must be an array of this interface type or the cast throws. The Select is
            // lazy, so Any and ToArray each enumerate it and the first violation is formatted
            // twice.
            var violationStrings = ((IShiftScheduleViolationModel[])value).Select(GetViolationDisplayString);
            if (!violationStrings.Any())
            {
                return string.Empty;
            }
            else
            {
                return string.Format(AttendanceLocalResources.ViolationsDisplayFormat, string.Join(", ", violationStrings.ToArray()));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string GetViolationDisplayString(IShiftScheduleViolationModel violation)
        {
            // Rounding happens once, up front, so the branch test and both formats use the same
            // rounded length.
            var roundedLength = violation.Length.RoundToMinutes();
            // TotalHours is used rather than Hours here, so a length of 24h10m, whose Hours is 0,
            // still goes through this branch.
            if ((int)roundedLength.TotalHours!=0)
            {
                return string.Format(AttendanceLocalResources.ViolationDisplayFormatHoursMinutes, violation.ViolationType.GetDisplayName(), (int)roundedLength.TotalHours, roundedLength.Minutes);
            }
            // Math.Max keeps a short violation visible: a length whose minutes round to 0 is shown
            // as 1 minute.
            return string.Format(AttendanceLocalResources.ViolationDisplayFormatMinutesOnly, violation.ViolationType.GetDisplayName(), Math.Max(1,roundedLength.Minutes));
        }
    }
}
