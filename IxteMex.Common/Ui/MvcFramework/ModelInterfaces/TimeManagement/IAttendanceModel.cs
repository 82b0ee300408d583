using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель учетной записи
	/// </summary>
	public interface IAttendanceModel : IEntity, IDisposable
	{
		/// <summary>
		/// Временной интервал в представлении сотрудника
		/// </summary>
		ITimeIntervalModel Effective { get; }

		/// <summary>
		/// Временной интервал в представлении управляющего
		/// </summary>
		ITimeIntervalModel Confirmed { get; }

		/// <summary>
		/// Признак открытой учетной записи
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Признак наличия подтверждения управляющим
		/// </summary>
		bool IsConfirmed { get; }

		/// <summary>
		/// Решение управляющего
		/// </summary>
		bool? IsAccepted { get; }

		/// <summary>
		/// Признак попадания в серую зону
		/// </summary>
		bool IsInGrayZone { get; }

		/// <summary>
		/// Признак несоответствия между исходными и подтвержденными данными
		/// </summary>
		bool IsConfirmedModified { get; }

		/// <summary>
		/// Признак ручного ввода учетной записи
		/// </summary>
		bool IsHandMade { get; }

		/// <summary>
		/// Учтенная продолжительность рабочей смены
		/// </summary>
		TimeSpan AccountedTime { get; set; }

		/// <summary>
		/// Проверка условия, что продолжительность учетной записи превышает допустимое значение.
		/// </summary>
		bool LengthExceedMaxAttendanceLength { get; }

		/// <summary>
		/// Точка продаж 
		/// </summary>
		DepartmentEntity Department { get; }

		/// <summary>
		/// Тип учетной записи
		/// </summary>
		/// <remarks>
		/// Идентификатор типа учетной записи, указанный в CREATED_WITH_ATTENDANCE_TYPE.
		/// </remarks>
		Guid? AttendanceTypeId { get; }

		/// <summary>
		/// Комментарий к учетной записи
		/// </summary>
		string Comment { get; set; }

		/// <summary>
		/// Сотрудник, которому принадлежит эта учетная запись
		/// </summary>
		IEmployeeModel Employee { get; }

		/// <summary>
		/// Должность, с которой был вызов учетной записи.
		/// </summary>
		IRole Role { get; }

		/// <summary>
		/// Возможность редактировать учетную запись
		/// </summary>
		bool IsEditable { get; }

		/// <summary>
		/// Подтвердить информацию в учетной записи и назначить ей степень "Действительная"
		/// </summary>
		void Accept();

		/// <summary>
		/// Подтвердить информацию в учетной записи и назначить ей степень "Недействительная"
		/// </summary>
		void DontAccept();
	}
}
