using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о сотруднике в работе со временем.
	/// </summary>
	public interface IEmployeeModel : IEntity, IWithId<Guid>, IDisposable
	{
		/// <summary>
		/// В отличие от <see cref="TotalAccountedTime" />, позволяет узнать общее оплачиваемое сотруднику время в соответствии с отображаемыми на клиенте представлениями (<see cref="Attendances" /> и <see cref="Schedule" />).
		/// </summary>
		TimeSpan VisibleTotalAccountedTime { get; }

		/// <summary>
		/// Возвращает общее оплачиваемое время сотрудника во времени.
		/// </summary>
		TimeSpan TotalAccountedTime { get; }

		/// <summary>
		/// Показывает, что <see cref="VisibleTotalAccountedTime" /> учитывает все приходы/уходы сотрудника.
		/// </summary>
		bool IsVisibleTotalAccountedTimeCoversAllAttendances { get; }

		/// <summary>
		/// Имеются приходы/уходы или нарушения смен для отображаемого периода времени.
		/// </summary>
		bool HaveVisibleAttendances { get; }

		/// <summary>
		/// Отражает состояние приходов/уходов сотрудника.
		/// </summary>
		AttendancesState AttendancesState { get; }

		/// <summary>
		/// Интервал времени, для которого отображаются приходы/уходы и смены сотрудника. См. <see cref="IAttendancesTimeIntervalModel" />.
		/// </summary>
		/// <remarks>
		/// Задается с помощью <see cref="SetData(IAttendancesTimeIntervalModel, IEnumerable&lt;EmployeeAttendanceEntry&gt;, IEnumerable&lt;EmployeeScheduleItem&gt;)" />.
		/// </remarks>
		IAttendancesTimeIntervalModel TimeInterval { get; }

		/// <summary>
		/// Показывает, что суммарная продолжительность приходов/уходов превышает максимально допустимую.
		/// </summary>
		bool TotalAttendancesLengthExceedMaxSessionLength { get; }


		/// <summary>
		/// <see cref="IUser" />, связанный с этим сотрудником.
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Имя связанного с этим сотрудником <see cref="IUser" />.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// <see cref="IEmployeePositionModel" />, в котором этот сотрудник работает.
		/// </summary>
		IEmployeePositionModel EmployeePosition { get; }

		/// <summary>
		/// Находится ли должность сотрудника в текущем отделе.
		/// </summary>
		bool FromCurrentDepartment { get; }

		/// <summary>
		/// Приходы/уходы, связанные с этим сотрудником.
		/// </summary>
		/// <remarks>См. <see cref="IAttendanceModel.Effective"/> и <see cref="IAttendanceModel.Confirmed"/> для того, чтобы получить информацию о приходе/уходе сотрудника с разной краткостью.</remarks>
		IReadOnlyObservableCollection<IAttendanceModel> Attendances { get; }

		/// <summary>
		/// Приходы/уходы, попадающие в интервал <see cref="TimeInterval" />.
		/// </summary>
		IReadOnlyObservableCollection<IAttendanceModel> VisibleAttendances { get; }

		/// <summary>
		/// Рабочие смены, с которыми связана работа сотрудника в выбранный интервал см. <see cref="TimeInterval" />.
		/// </summary>
		IReadOnlyObservableCollection<IShiftModel> Schedule { get; }


		/// <summary>
		/// Создает копию этого <see cref="IEmployeeModel" />.
		/// </summary>
		IEmployeeModel CreateCopy();

		/// <summary>
		/// Устанавливает информацию о сотруднике, которую он получил во время процесса заполнения приходов/уходов.
		/// </summary>
		/// <param name="timeIntervalModel">Сформированный на управлении приходами и трудоданными интервал времени. </param>
		/// <param name="attendanceEntries">Приходы/уходы сотрудника.</param>
		/// <param name="scheduleItems">Записи графика работы сотрудника.</param>
		void SetData(IAttendancesTimeIntervalModel timeIntervalModel, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems);

		/// <summary>
		/// Добавляет этому сотруднику приход/уход.
		/// </summary>
		/// <param name="accountedInterval">Данные добавляемого прихода/ухода.</param>
		/// <param name="comment">Введенный пользователем комментарий.</param>
		IAttendanceModel AddAttendance(IAttendanceEditModel accountedInterval, string comment);

		/// <summary>
		/// Удаляет приход/уход из связанных с этим сотрудником.
		/// </summary>
		void DeleteAttendance(IAttendanceModel attendance);
	}
}
