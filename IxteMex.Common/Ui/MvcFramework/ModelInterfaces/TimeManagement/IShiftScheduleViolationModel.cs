using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о нарушении рабочей смены.
	/// </summary>
	public interface IShiftScheduleViolationModel
	{
		/// <summary>
		/// Вид нарушения смены.
		/// </summary>
		ScheduleViolationType ViolationType { get; }

		/// <summary>
		/// Продолжительность нарушения.
		/// </summary>
		TimeSpan Length { get; }
	}

	/// <summary>
	/// Kind of violation counted against a shift.
	/// </summary>
	public enum ScheduleViolationType
	{
		/// <summary>
		/// Опоздание к началу смены.
		/// </summary>
		ComingLate,
		/// <summary>
		/// Преждевременный уход со смены.
		/// </summary>
		EarlyEnd,
		/// <summary>
		/// Отсутствие на смене.
		/// </summary>
		Absence
	}
}
