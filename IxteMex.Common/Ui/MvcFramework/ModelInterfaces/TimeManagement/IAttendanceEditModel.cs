using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель для ввода информации об учетной записи
	/// </summary>
	public interface IAttendanceEditModel : IDisposable
	{
		/// <summary>
		/// Редактируемая учетная запись
		/// </summary>
		IAttendanceModel Attendance { get; }

		/// <summary>
		/// Пользователь-сотрудник, которому принадлежит учетная запись
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Признак требования удалить учетную запись
		/// </summary>
		bool Deleted { get; set; }

		/// <summary>
		/// Комментарий к учетной записи
		/// </summary>
		string Comment { get; set; }

		/// <summary>
		/// Начало интервала, зафиксированного в учетной записи
		/// </summary>
		DateTime Begin { get; set; }

		/// <summary>
		/// Окончание интервала, зафиксированного в учетной записи
		/// </summary>
		DateTime End { get; set; }

		/// <summary>
		/// Продолжительность интервала, зафиксированного в учетной записи
		/// </summary>
		TimeSpan Length { get; set; }
	}
}
