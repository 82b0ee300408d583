using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Модель для доступа к данным об учетных записях и сменах сотрудника,
    /// а также к информации о ролях, указанных у сотрудника
    /// </summary>
	public interface IEmployeeModel : IEntity, IDisposable
    {
		/// <summary>
		/// Пользователь
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Имя пользователя
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Должность пользователя
		/// </summary>
		IEmployeePositionModel EmployeePosition { get; }

		/// <summary>
		/// Сотрудник текущего отдела
		/// </summary>
		bool FromCurrentDepartment { get; }

		/// <summary>
		/// Учетные записи сотрудника
		/// </summary>
		IReadOnlyObservableCollection<IAttendanceModel> Attendances { get; }

		/// <summary>
		/// Отфильтрованные видимые учетные записи сотрудника
		/// </summary>
		IReadOnlyObservableCollection<IAttendanceModel> VisibleAttendances { get; }

		/// <summary>
		/// Смены сотрудника
		/// </summary>
		IReadOnlyObservableCollection<IShiftModel> Schedule { get; }

		/// <summary>
		/// Создает копию модели сотрудника с копиями данных.
		/// </summary>
		IEmployeeModel CreateCopy();

		/// <summary>
		/// Задает данные, выводимые в модели сотрудника
		/// </summary>
		/// <param name="timeIntervalModel">Временной интервал, за который выводятся учетные записи</param>
		/// <param name="attendanceEntries">Раннее созданные учетные записи сотрудника, начало или конец интервала
		/// которых входит в интервал, определяемый <paramref name="timeIntervalModel"/></param>
		/// <param name="scheduleItems">Смены, начало или конец которых входит в интервал, определяемый
		/// <paramref name="timeIntervalModel"/></param>
		void SetData(IAttendancesTimeIntervalModel timeIntervalModel,
			         System.Collections.Generic.IEnumerable<EmployeeAttendanceEntry> attendanceEntries, 
			         System.Collections.Generic.IEnumerable<EmployeeScheduleItem> scheduleItems);

		/// <summary>
		/// Добавляет запись информации об отработанном интервале
		/// </summary>
		/// <param name="accountedInterval">Запись об интервале, который учтен при расчете отработанного времени</param>
		/// <param name="comment">Комментарий</param>
		IAttendanceModel AddAttendance(IAttendanceEditModel accountedInterval, string comment);

		/// <summary>
		/// Удаляет из модели учетную запись и удаляет её из БД.
		/// </summary>
		/// <param name="attendance">Учетная запись, которую нужно удалить</param>
		void DeleteAttendance(IAttendanceModel attendance);

		/// <summary>
		/// Итоговое отработанное время
        /// по отфильтрованным учетным записям
		/// </summary>
		TimeSpan VisibleTotalAccountedTime { get; }

		/// <summary>
		/// Итоговое отработанное время
        /// по всем учетным записям
		/// </summary>
		TimeSpan TotalAccountedTime { get; }

		/// <summary>
		/// Признак того, что все учетные записи
		/// попадают под фильтр
		/// </summary>
		bool IsVisibleTotalAccountedTimeCoversAllAttendances { get; }

		/// <summary>
		/// Признак наличия видимых учетных записей
		/// </summary>
		bool HaveVisibleAttendances { get; }

		/// <summary>
		/// Состояние учетных записей сотрудника
		/// в модели
		/// </summary>
		AttendancesState AttendancesState { get; }

		/// <summary>
		/// Выбранный интервал дат
		/// </summary>
		IAttendancesTimeIntervalModel TimeInterval { get; }

		/// <summary>
		/// Превышает ли общее время учетных записей максимально
		/// допустимое время смены. Если хотя одно условие выполняется,
		/// то должно показываться предупреждающее сообщение.
		/// </summary>
		bool TotalAttendancesLengthExceedMaxSessionLength { get; }
    }
}
