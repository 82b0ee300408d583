using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data {
	/// <summary>
	/// Асинхронный сервис для получения данных рабочих для планирования расписания работы.
	/// </summary>
	public interface IEmployeesPlanningService {
		/// <summary>
		/// Получает отчет по сотрудникам для составления расписания в заданном заведении за период, построенный на основе серверного времени, для дат менее 15 дней после dateFrom
		/// </summary>
		/// <param name="dateFrom">Начальная дата графика</param>
		/// <param name="dateToAvailability">Конечная дата на один день в графике доступного времени работы</param>
		/// <param name="dateToTimeline">Конечная дата на неделю в бригадном плане</param>
		/// <param name="dateToRequirements">Конечная дата на две недели в графиках минимального количества сотрудников</param>
		/// <param name="departments">Коллекция изучаемых заведений</param>
		/// <param name="roles">Коллекция интересующих должностей</param>
		/// <param name="employees">Коллекция интересующих сотрудников</param>
		IServiceMethodCall<EmployeesPlanningReport> GetEmployeesPlanningReport(DateTime? dateFrom, DateTime? dateToAvailability, DateTime? dateToTimeline, DateTime? dateToRequirements, ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees);

		/// <summary>
		/// Сохраняет записи о доступности сотрудников. Добавляет или обновляет записи с указанными Id. Записи для редактирования должны быть с полностью заполнеными полями.
		/// </summary>
		/// <param name="entries">Коллекция записей о доступном для работы времени сотрудников</param>
		IServiceMethodCall<object> SaveOrUpdateEmployeeAvailabilityEntries(ICollection<EmployeeAvailabilityEntry> entries);

		/// <summary>
		/// Текущий сервис для работы с графиком доступности сотрудников. Deprecated.
		/// </summary>
		/// <param name="schedules">Графики доступности сотрудников на неделю</param>
		/// <param name="delete">Графики подлежащие удалению</param>
		IServiceMethodCall<object> SaveOrUpdateEmployeeAvailabilitySchedule(ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete);

		/// <summary>
		/// Сохраняет графики минимального количества требуюемых работников на должности указаных контейн로м. Добавляет или обновляет записи с указанными Id. Записи для редактирования должны быть с полностью заполнеными полями.
		/// </summary>
		/// <param name="items">Графики должностей с минимально необходимым количеством сотрудников</param>
		/// <param name="delete">Графики подлежащие удалению</param>
		IServiceMethodCall<object> SaveOrUpdateRoleRequirementItems(ICollection<RoleRequirementItem> items, ICollection<Guid> delete);

		/// <summary>
		/// Callback form of GetEmployeesPlanningReport; the three end dates bound different
		/// sections of the report separately, and the report is built on server time.
		/// </summary>
		void GetEmployeesPlanningReport(DateTime? dateFrom, DateTime? dateToAvailability, DateTime? dateToTimeline, DateTime? dateToRequirements, ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<EmployeesPlanningReport> resultHandler);

		/// <summary>
		/// Callback form of SaveOrUpdateEmployeeAvailabilityEntries; entries with existing ids are
		/// updated and must be fully filled in, while other entries are added.
		/// </summary>
		void SaveOrUpdateEmployeeAvailabilityEntries(ICollection<EmployeeAvailabilityEntry> entries, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Callback form of SaveOrUpdateEmployeeAvailabilitySchedule, which is marked as
		/// deprecated; the ids in delete name schedules to remove in the same call.
		/// </summary>
		void SaveOrUpdateEmployeeAvailabilitySchedule(ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Callback form of SaveOrUpdateRoleRequirementItems; items are saved or updated, and the
		/// ids in delete name items to remove.
		/// </summary>
		void SaveOrUpdateRoleRequirementItems(ICollection<RoleRequirementItem> items, ICollection<Guid> delete, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Task form of GetEmployeesPlanningReport.
		/// </summary>
		Task<EmployeesPlanningReport> GetEmployeesPlanningReport(DateTime? dateFrom, DateTime? dateToAvailability, DateTime? dateToTimeline, DateTime? dateToRequirements, ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Task form of SaveOrUpdateEmployeeAvailabilityEntries; the object result carries no
		/// meaningful value.
		/// </summary>
		Task<object> SaveOrUpdateEmployeeAvailabilityEntries(ICollection<EmployeeAvailabilityEntry> entries, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Task form of the deprecated SaveOrUpdateEmployeeAvailabilitySchedule.
		/// </summary>
		Task<object> SaveOrUpdateEmployeeAvailabilitySchedule(ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Task form of SaveOrUpdateRoleRequirementItems; the object result carries no meaningful
		/// value.
		/// </summary>
		Task<object> SaveOrUpdateRoleRequirementItems(ICollection<RoleRequirementItem> items, ICollection<Guid> delete, object asyncState, TimeSpan? requestTimeout = null);
	}
}
