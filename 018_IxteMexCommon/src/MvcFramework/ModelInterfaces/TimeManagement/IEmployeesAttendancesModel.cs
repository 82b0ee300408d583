using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о приходах и уходах, а также другие процессы, связанные с управлением временем.
	/// </summary>
	public interface IEmployeesAttendancesModel : IDisposable
	{
		/// <summary>
		/// Сотрудники, создаваемые этим управлением времени.
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> Employees { get; }

		/// <summary>
		/// Сотрудники, предоставляемые как <see cref="Employees" />, отфильтрованные фильтром <see cref="EmployeesFilter" />, а также фильтром <see cref="EmployeesByPositionsFilter" />.
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> VisibleEmployees { get; }

		/// <summary>
		/// Должности, у которых по одной модели должности для каждой должности сотрудника. Список обновляется вместе со списком сотрудников, образуемых этим управлением времени.
		/// </summary>
		IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositions { get; }

		/// <summary>
		/// Должности, с которыми связан хотя бы один сотрудник. Список обновляется вместе со списком сотрудников, образуемых этим управлением времени.
		/// </summary>
		IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositionsWithEmployees { get; }
		
		/// <summary>
		/// Возвращает, относятся ли все сотрудники <see cref="Employees" /> к текущему отделу.
		/// </summary>
		bool AllEmployeesFromCurrentDepartment { get; }

		/// <summary>
		/// Предоставляет фильтр для выборки сотрудников.
		/// </summary>
		IEmployeesFilterModel EmployeesFilter { get; }

		/// <summary>
		/// Предоставляет фильтр сотрудников по должностям.
		/// </summary>
		IEmployeesByPositionsFilterModel EmployeesByPositionsFilter { get; }

		/// <summary>
		/// Возвращает фильтр для выборки приходов и уходов.
		/// </summary>
		IAttendancesFilterModel AttendancesFilter { get; }

		/// <summary>
		/// Выбранный интервал времени.
		/// </summary>
		IAttendancesTimeIntervalModel TimeInterval { get; }

		/// <summary>
		/// Указывает необходимо показывать фильтры представлений
		/// </summary>
		bool ShowFilterArea { get; }

		/// <summary>
		/// Указывает, включен ли фильтр приходов/уходов
		/// </summary>
		bool AttendancesFilterEnabled { get; }

		/// <summary>
		/// Устанавливает сотрудников и их данные.
		/// </summary>
		/// <param name="timeIntervalModel">Сформированный на управлении приходами и трудоданными интервал времени.</param>
		/// <param name="users">Сотрудники существующего отдела ресторана.</param>
		/// <param name="attendanceEntries">Приходы/уходы сотрудников.</param>
		/// <param name="scheduleItems">Записи графика работы сотрудников.</param>
		void SetData(IAttendancesTimeIntervalModel timeIntervalModel, IEnumerable<IUser> users, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems);

		/// <summary>
		/// Устанавливает заданный интервал времени без данных о приходах/уходах и графике работы.
		/// </summary>
		void SetEmptyData(IAttendancesTimeIntervalModel timeIntervalModel);

		/// <summary>
		/// Обновляет состояние модуля фильтра для дальнейшего расчета показываемых сотрудников.
		/// </summary>
		/// <param name="attendancesCriterion">Критерии состояний прихода/ухода, по которым выбираются сотрудники</param>
		/// <param name="attendanceStateCriterion">Критерий состояния прихода/ухода</param>
		void ClearAndSetFilters(EmployeeAttendancesFilterCriterion attendancesCriterion, AttendanceStateFilterCriterion attendanceStateCriterion);
	}
}
