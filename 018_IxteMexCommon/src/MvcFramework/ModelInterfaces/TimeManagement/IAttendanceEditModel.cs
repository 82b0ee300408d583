using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет модель для редактирования <see cref="IAttendanceModel"/>.
	/// </summary>
	public interface IAttendanceEditModel
	{
		/// <summary>
		/// Fields being edited; they are copied into Attendance only when the change is applied.
		/// </summary>
		string Comment { get; set; }

		DateTime Begin { get; set; }

		DateTime End { get; set; }

		/// <summary>
		/// Begin, End and Length are all settable, so changing one may change the others.
		/// </summary>
		TimeSpan Length { get; set; }

		IAttendanceModel Attendance { get; }

		IUser User { get; }

		/// <summary>
		/// Показывает, что этот приход/уход удален.
		/// </summary>
		bool Deleted { get; set; }
	}
}
