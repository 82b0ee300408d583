using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель для доступа к учетным записям рабочего времени сотрудников
	/// </summary>
	public interface IEmployeesAttendancesModel : IDisposable
	{
		/// <summary>
		/// Список моделей учетных записей сотрудников
        /// с их фильтрацией по имени сотрудника
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> Employees { get; }

		/// <summary>
		/// Список моделей учетных записей сотрудников
        /// с дополнительной фильтрацией по должности
        /// и по наличию учетных записей
		/// </summary>
		IReadOnlyObservableCollection<IEmployeeModel> VisibleEmployees { get; }

		/// <summary>
		/// Список моделей должностей в фильтре
        /// без фильтрации по наличию учетных записей
		/// </summary>
		IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositions { get; }
                
		/// <summary>
		/// Список моделей должностей в фильтре с фильтрацией по наличию учетных записей
		/// </summary>
		IReadOnlyObservableCollection<IEmployeePositionModel> EmployeePositionsWithEmployees { get; }

		/// <summary>
		/// Указывает на то, что к выводимым сотрудникам имеют
		/// отношение только сотрудники текущего отдела
		/// </summary>
		bool AllEmployeesFromCurrentDepartment { get; }

		/// <summary>
		/// Модель фильтра сотрудников
		/// </summary>
		IEmployeesFilterModel EmployeesFilter { get; }

		/// <summary>
        /// Модель фильтра по отображаемым должностям
		/// </summary>
		IEmployeesByPositionsFilterModel EmployeesByPositionsFilter { get; }

		/// <summary>
		/// Модель фильтра учетных записей
		/// </summary>
		IAttendancesFilterModel AttendancesFilter { get; }

		/// <summary>
		/// Выбранный интервал дат
		/// </summary>
		IAttendancesTimeIntervalModel TimeInterval { get; }

		/// <summary>
		/// Признак того, что имеется область фильтров
		/// </summary>
		bool ShowFilterArea { get; }

		/// <summary>
		/// Доступность фильтрации по состоянию учетных записей
		/// </summary>
		bool AttendancesFilterEnabled { get; }

		/// <summary>
		/// Задает данные, выводимые в модели учетных записей
		/// </summary>
		/// <param name="timeIntervalModel">Временной интервал, за который выводятся учетные записи</param>
		/// <param name="users">Учитываемые пользователи</param>
		/// <param name="attendanceEntries">Раннее созданные учетные записи сотрудников, начало или конец интервала
		/// которых входит в интервал, определяемый <paramref name="timeIntervalModel"/></param>
		/// <param name="scheduleItems">Смены с соответствующими сотрудниками, начало или конец которых входит в интервал, определяемый
		/// <paramref name="timeIntervalModel"/></param>
		void SetData(IAttendancesTimeIntervalModel timeIntervalModel,
            IEnumerable<IUser> users,
            IEnumerable<EmployeeAttendanceEntry> attendanceEntries, 
            IEnumerable<EmployeeScheduleItem> scheduleItems);

		/// <summary>
		/// Очищает данные в модели учетных записей
		/// </summary>
		/// <param name="timeIntervalModel">Временной интервал, за который выводятся учетные записи</param>
		void SetEmptyData(IAttendancesTimeIntervalModel timeIntervalModel);

		/// <summary>
		/// Очищает выбранные фильтры и устанавливает выбранные значения фильтров
		/// </summary>
		/// <param name="attendancesCriterion">Критерий фильтра по учетным записям</param>
		/// <param name="attendanceStateCriterion">Критерий фильтра по состоянию учетных записей</param>
		void ClearAndSetFilters(EmployeeAttendancesFilterCriterion attendancesCriterion,
			AttendanceStateFilterCriterion attendanceStateCriterion);
	}
}
