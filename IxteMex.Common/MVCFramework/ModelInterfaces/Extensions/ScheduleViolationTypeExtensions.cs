/*
 * Maps a schedule violation type to its localized display name from AttendanceLocalResources. A
 * value outside the three handled cases, such as an undefined integer cast to the enum, throws
 * ArgumentOutOfRangeException.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
	public static class ScheduleViolationTypeExtensions
	{
		public static string GetDisplayName(this ScheduleViolationType scheduleViolationType)
		{
			switch (scheduleViolationType)
			{
				case ScheduleViolationType.ComingLate:
					return AttendanceLocalResources.ComingLate;
				case ScheduleViolationType.EarlyEnd:
					return AttendanceLocalResources.EarlyEnd;
				case ScheduleViolationType.Absence:
					return AttendanceLocalResources.Absence;

				default:
					throw new ArgumentOutOfRangeException(nameof(scheduleViolationType));
			}
		}
	}
}
