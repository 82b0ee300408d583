namespace Brarovo.Data;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.ServiceStack;

/// <summary>
/// Сервис для работы с отчетами по сотрудникам.
/// </summary>
public interface IEmployeesReportsService
{
	/// <summary>
	/// Получить информацию об окладах и сумме оплат сотрудникам.
	/// </summary>
	/// <param name="users">Сотрудники.</param>
	/// <param name="dateFrom">Дата начала отчетного периода.</param>
	/// <param name="dateTo">Дата окончания отчетного периода.</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<LaborCostsAggregatedInfo> GetEmployeesCost(List<User> users, DateInfo dateFrom, DateInfo dateTo);

	/// <summary>
	/// Дополнительная информация по сотруднику за указанный день(выручка и т.д).
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="interval">Интервал</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<EmployeeTransactionsAggregatedInfo> GetEmployeeTransactionTotalsOnDate(User employee, DateInterval interval);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<Dictionary<User, List<AttendanceInfoForDay>>> GetEmployerAttendanceInfosForRoles(List<Role> roles, DateInterval dateInterval);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням и подразделениям.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="departments">Список подразделений. Если значение не задано - выбирается из всех подразделений.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> GetEmployerAttendanceInfosForRolesByDepartments(List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval);

	/// <summary>
	/// Возвращает информацию о X последних транзакциях сотрудника, с разбивкой по дням; если employee == null, то это система.
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="maxResults">Максимальное число результатов</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<List<EmployeeTransactionInfo>> GetLastUserTransactionsInfo(User employee, int maxResults);

	/// <summary>
	/// Возвращает сотрудников, отработавших в указанный период.
	/// </summary>
	/// <param name="dateFrom">Начало периода запроса (inclusive)</param>
	/// <param name="dateTo">Окончание периода запроса (inclusive)</param>
	/// <returns>Множество сотрудников, отработавших в указанный период.</returns>
	IServiceMethodCall<HashSet<User>> GetUsersWorkedInPeriod(DateInfo dateFrom, DateInfo dateTo);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<PersonalReport> SelectPersonalReport(User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<List<PersonalReportRow>> SelectPersonalReportRows(User user, DateInterval dateInterval);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="showAllEmployees">Показать всех сотрудников (не показывать пустые ЗП)</param>
	/// <returns>Результат выполнения запроса.</returns>
	IServiceMethodCall<SalaryReport> SelectSalaryReportByDepartments(DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees);

	#region Синхронные и асинхронные вызовы

	/// <summary>
	/// Получить информацию об окладах и сумме оплат сотрудникам.
	/// </summary>
	/// <param name="users">Сотрудники.</param>
	/// <param name="dateFrom">Дата начала отчетного периода.</param>
	/// <param name="dateTo">Дата окончания отчетного периода.</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetEmployeesCost(List<User> users, DateInfo dateFrom, DateInfo dateTo, AsyncErrorHandler errorHandler,
		Action<LaborCostsAggregatedInfo> resultHandler);

	/// <summary>
	/// Получить информацию об окладах и сумме оплат сотрудникам.
	/// </summary>
	/// <param name="users">Сотрудники.</param>
	/// <param name="dateFrom">Дата начала отчетного периода.</param>
	/// <param name="dateTo">Дата окончания отчетного периода.</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<LaborCostsAggregatedInfo> GetEmployeesCost(List<User> users, DateInfo dateFrom, DateInfo dateTo, Object asyncState,
		TimeSpan? requestTimeout = null);

	/// <summary>
	/// Дополнительная информация по сотруднику за указанный день(выручка и т.д).
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="interval">Интервал</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetEmployeeTransactionTotalsOnDate(User employee, DateInterval interval, AsyncErrorHandler errorHandler, Action<EmployeeTransactionsAggregatedInfo> resultHandler);

	/// <summary>
	/// Дополнительная информация по сотруднику за указанный день(выручка и т.д).
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="interval">Интервал</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<EmployeeTransactionsAggregatedInfo> GetEmployeeTransactionTotalsOnDate(User employee, DateInterval interval, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetEmployerAttendanceInfosForRoles(List<Role> roles, DateInterval dateInterval, AsyncErrorHandler errorHandler, Action<Dictionary<User, List<AttendanceInfoForDay>>> resultHandler);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<Dictionary<User, List<AttendanceInfoForDay>>> GetEmployerAttendanceInfosForRoles(List<Role> roles, DateInterval dateInterval, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням и подразделениям.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="departments">Список подразделений. Если значение не задано - выбирается из всех подразделений.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetEmployerAttendanceInfosForRolesByDepartments(List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> resultHandler);

	/// <summary>
	/// Информация о присутствии сотрудников за указанный период, с разбивкой по дням и подразделениям.
	/// </summary>
	/// <param name="roles">Роли сотрудников.</param>
	/// <param name="departments">Список подразделений. Если значение не задано - выбирается из всех подразделений.</param>
	/// <param name="dateInterval">Интервал подсчета.</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> GetEmployerAttendanceInfosForRolesByDepartments(List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Возвращает информацию о X последних транзакциях сотрудника, с разбивкой по дням; если employee == null, то это система.
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="maxResults">Максимальное число результатов</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetLastUserTransactionsInfo(User employee, int maxResults, AsyncErrorHandler errorHandler, Action<List<EmployeeTransactionInfo>> resultHandler);

	/// <summary>
	/// Возвращает информацию о X последних транзакциях сотрудника, с разбивкой по дням; если employee == null, то это система.
	/// </summary>
	/// <param name="employee">Сотрудник</param>
	/// <param name="maxResults">Максимальное число результатов</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<List<EmployeeTransactionInfo>> GetLastUserTransactionsInfo(User employee, int maxResults, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Возвращает сотрудников, отработавших в указанный период.
	/// </summary>
	/// <param name="dateFrom">Начало периода запроса (inclusive)</param>
	/// <param name="dateTo">Окончание периода запроса (inclusive)</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void GetUsersWorkedInPeriod(DateInfo dateFrom, DateInfo dateTo, AsyncErrorHandler errorHandler,
		Action<HashSet<User>> resultHandler);

	/// <summary>
	/// Возвращает сотрудников, отработавших в указанный период.
	/// </summary>
	/// <param name="dateFrom">Начало периода запроса (inclusive)</param>
	/// <param name="dateTo">Окончание периода запроса (inclusive)</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<HashSet<User>> GetUsersWorkedInPeriod(DateInfo dateFrom, DateInfo dateTo, Object asyncState,
		TimeSpan? requestTimeout = null);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void SelectPersonalReport(User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<PersonalReport> resultHandler);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<PersonalReport> SelectPersonalReport(User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void SelectPersonalReportRows(User user, DateInterval dateInterval, AsyncErrorHandler errorHandler, Action<List<PersonalReportRow>> resultHandler);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="user">Сотрудник.</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<List<PersonalReportRow>> SelectPersonalReportRows(User user, DateInterval dateInterval, Object asyncState, TimeSpan? requestTimeout = null);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="showAllEmployees">Показать всех сотрудников (не показывать пустые ЗП)</param>
	/// <param name="errorHandler">Обработчик ошибок, возникших при выполнении асинхронного запроса</param>
	/// <param name="resultHandler">Обработчик результата запроса</param>
	void SelectSalaryReportByDepartments(DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees, AsyncErrorHandler errorHandler, Action<SalaryReport> resultHandler);

	/// <summary>
	/// Информация о присутствии и продажах сотрудника за указанный период, с разбивкой по дням.
	/// </summary>
	/// <param name="showAllEmployees">Показать всех сотрудников (не показывать пустые ЗП)</param>
	/// <param name="asyncState">Объект состояния (пользовательские данные)</param>
	/// <param name="requestTimeout">Таймаут выполнения запроса</param>
	Task<SalaryReport> SelectSalaryReportByDepartments(DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees, Object asyncState, TimeSpan? requestTimeout = null);

	#endregion
}
