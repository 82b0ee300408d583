/*
 * Maps schedule violation types to their localized display names from the attendance resources.
 */
#nullable enable

using System;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    /// <summary>
    /// Расширения для <see cref="ScheduleViolationType"/>.
    /// </summary>
    public static class ScheduleViolationTypeExtensions
    {
        /// <summary>
        /// Возвращает название отображения текущего типа.
        /// </summary>
        /// <param name="scheduleViolationType">Отображаемый тип.</param>
        public static String GetDisplayName(this ScheduleViolationType scheduleViolationType)
        {
            // Only ComingLate, EarlyEnd and Absence have names. Any other value, including an
            // integer cast to the enum, throws ArgumentOutOfRangeException, and a new enum member
            // throws until it gets its own arm.
            return scheduleViolationType switch
                   {
                       ScheduleViolationType.ComingLate => AttendanceLocalResources.ComingLate,
                       ScheduleViolationType.EarlyEnd => AttendanceLocalResources.EarlyEnd,
                       ScheduleViolationType.Absence => AttendanceLocalResources.Absence,
                       _ => throw new ArgumentOutOfRangeException(nameof(scheduleViolationType))
                   };
        }
    }
}
