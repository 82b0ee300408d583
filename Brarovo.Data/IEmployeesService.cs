using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Contract for staff attendance, shift schedules, absence and shift types, penalties and
    /// bonuses, pay schemes, advances, deposits, balances, salary accrual, roles, medical check
    /// types and salary settings. Each operation comes in three overloads that share one name and
    /// the same leading parameters. The first returns an IServiceMethodCall for deferred execution.
    /// The second returns void and reports through an AsyncErrorHandler and a result Action. The
    /// third returns a Task and takes an asyncState plus an optional requestTimeout.
    /// </summary>
    public interface IEmployeesService
    {
        /// <summary>
        /// Создать запись о посещаемости сотрудников
        /// </summary>
        /// <param name="attendanceEntry">Запись о посещаемости сотрудников для создания</param>
        IServiceMethodCall<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry);

        /// <summary>
        /// Создать запись о посещаемости сотрудников
        /// </summary>        
        /// <param name="attendanceEntry">Запись о посещаемости сотрудников для создания</param>
        /// <param name="errorHandler">Обработчик ошибки. Может принимать значения null</param>
        /// <param name="resultHandler">Обработчик результата. Может принимать значения null</param>
        void AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Создать запись о посещаемости сотрудников
        /// </summary>        
        /// <param name="attendanceEntry">Запись о посещаемости сотрудников для создания</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту</param>
        Task<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Изменить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="id">Ид записи</param>
        /// <param name="attendanceTypeId">Тип посещения</param>
        /// <param name="dateFrom">Время входа</param>
        /// <param name="dateTo">Время выхода</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="department">Заведение</param>
        /// <param name="role">Роль</param>
        /// <param name="confirmedManually">Признак ручного создания</param>
        IServiceMethodCall<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually);

        /// <summary>
        /// Изменить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="id">Ид записи</param>
        /// <param name="attendanceTypeId">Тип посещения</param>
        /// <param name="dateFrom">Время входа</param>
        /// <param name="dateTo">Время выхода</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="department">Заведение</param>
        /// <param name="role">Роль</param>
        /// <param name="confirmedManually">Признак ручного создания</param>
        /// <param name="errorHandler">Обработчик ошибки. Может принимать значения null</param>
        /// <param name="resultHandler">Обработчик результата. Может принимать значения null</param>
        void UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, AsyncErrorHandler errorHandler, Action<EmployeeAttendanceEntry> resultHandler);

        /// <summary>
        /// Изменить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="id">Ид записи</param>
        /// <param name="attendanceTypeId">Тип посещения</param>
        /// <param name="dateFrom">Время входа</param>
        /// <param name="dateTo">Время выхода</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="department">Заведение</param>
        /// <param name="role">Роль</param>
        /// <param name="confirmedManually">Признак ручного создания</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="attendanceEntryId">Ид записи о посещаемости</param>
        IServiceMethodCall<object> DeleteAttendanceEntry(Guid? attendanceEntryId);

        /// <summary>
        /// Удалить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="attendanceEntryId">Ид записи о посещаемости</param>
        /// <param name="errorHandler">Обработчик ошибки. Может принимать значения null</param>
        /// <param name="resultHandler">Обработчик результата. Может принимать значения null</param>
        void DeleteAttendanceEntry(Guid? attendanceEntryId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить запись о посещаемости сотрудников
        /// </summary>
        /// <param name="attendanceEntryId">Ид записи о посещаемости</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteAttendanceEntry(Guid? attendanceEntryId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="includeAll">Включить записи пришедших/не пришедших
        /// (true - вернет все записи всех сотрудников за время периода, false - только для тех, кто пришел).</param>
        IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll);

        /// <summary>
        /// The department's employee schedule items between the two dates.
        /// </summary>
        IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetScheduleItemsForDepartment(DepartmentEntity department, DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="includeAll">Включить записи пришедших/не пришедших
        /// (true - вернет все записи всех сотрудников за время периода, false - только для тех, кто пришел).</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="includeAll">Включить записи пришедших/не пришедших (true - вернет все записи всех сотрудников за время периода, false - только для тех, кто пришел).</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени и пользователя
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени и пользователя
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени и пользователя
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler);

        /// <summary>
        /// Возвращает все записи о посещаемости для интервала времени
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает записи о посещаемости сотрудника, даты которых пересекаются с указанным периодом.
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee);

        /// <summary>
        /// Возвращает записи о посещаемости сотрудника, даты которых пересекаются с указанным периодом.
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler);

        /// <summary>
        /// Возвращает записи о посещаемости сотрудника, даты которых пересекаются с указанным периодом.
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать или изменить плановые посещения заведения сотрудниками
        /// </summary>
        /// <param name="items">Элементы расписания</param> 
        IServiceMethodCall<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items);

        /// <summary>
        /// Создать или изменить плановые посещения заведения сотрудниками
        /// </summary>
        /// <param name="items">Элементы расписания</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Создать или изменить плановые посещения заведения сотрудниками
        /// </summary>
        /// <param name="items">Элементы расписания</param> 
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Изменить плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <returns>Созданный запрос</returns>
        IServiceMethodCall<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <returns>Созданный запрос</returns>
        IServiceMethodCall<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника по типу смены
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="scheduleDate">Дата расписания</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <returns>Созданный запрос</returns>
        IServiceMethodCall<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate,
            DepartmentEntity department, bool createAttendance);

        /// <summary>
        /// Изменить плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance,
            AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler);

        /// <summary>
        /// Изменить плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance,
            object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance,
            AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="dateFrom">Начало периода</param>
        /// <param name="dateTo">Конец периода</param>
        /// <param name="role">Роль выполняющая работу</param>
        /// <param name="nonPaidMinutes">Неоплачиваемые минуты</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom,
            DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance,
            object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника по типу смены
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="scheduleDate">Дата расписания</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate,
            DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler
            , Action<EmployeeScheduleItem> resultHandler);

        /// <summary>
        /// Создать плановое посещение заведения для сотрудника по типу смены
        /// </summary>
        /// <param name="itemId">Ид элемента расписания</param>
        /// <param name="type">Тип смены</param>
        /// <param name="user">Сотрудник</param>
        /// <param name="scheduleDate">Дата расписания</param>
        /// <param name="department">Заведение</param>
        /// <param name="createAttendance">Создать запись посещаемости автоматически</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate,
            DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить запись о посещении заведения для сотрудника по расписанию периода дат
        /// </summary>        
        /// <param name="id">Id Записи о посещении запланированного расписания которую нужно удалить</param>
        IServiceMethodCall<object> DeleteScheduleItem(Guid? id);

        /// <summary>
        /// Удалить запись о посещении заведения для сотрудника по расписанию периода дат
        /// </summary>
        /// <param name="id">Id Записи о посещении запланированного расписания которую нужно удалить</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeleteScheduleItem(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить запись о посещении заведения для сотрудника по расписанию периода дат
        /// </summary>
        /// <param name="id">Id Записи о посещении запланированного расписания которую нужно удалить</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteScheduleItem(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить записи о посещении заведения для сотрудников по расписанию
        /// </summary>        
        /// <param name="delete">Id записей о посещении запланированного расписания, которые нужно удалить</param>
        IServiceMethodCall<object> DeleteScheduleItems(ICollection<Guid> delete);

        /// <summary>
        /// Удалить записи о посещении заведения для сотрудников по расписанию
        /// </summary>        
        /// <param name="delete">Id записей о посещении запланированного расписания, которые нужно удалить</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeleteScheduleItems(ICollection<Guid> delete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить записи о посещении заведения для сотрудников по расписанию
        /// </summary>        
        /// <param name="delete">Id записей о посещении запланированного расписания, которые нужно удалить</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteScheduleItems(ICollection<Guid> delete, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудника за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник для выборки</param>
        IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудника за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник для выборки</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудника за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employee">Сотрудник для выборки</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employees">Сотрудники для выборки</param>
        IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employees">Сотрудники для выборки</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler);

        /// <summary>
        /// Возвращает все запланированные посещения сотрудников за период дат
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="employees">Сотрудники для выборки</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Пересчитать все записи о посещаемости в актуальное состояние по указанной дате до указанной даты
        /// по указанному сотруднику
        /// </summary>
        /// <param name="dateFrom">Дата начала перерасчета</param>
        /// <param name="dateTo">Дата окончания перерасчета</param>
        /// <param name="user">Пользователь, для которого происходит перерасчет</param>
        IServiceMethodCall<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user);

        /// <summary>
        /// Пересчитать все записи о посещаемости в актуальное состояние по указанной дате до указанной даты
        /// по указанному сотруднику
        /// </summary>
        /// <param name="dateFrom">Дата начала перерасчета</param>
        /// <param name="dateTo">Дата окончания перерасчета</param>
        /// <param name="user">Пользователь, для которого происходит перерасчет</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Возвращает балансы всех пользователей на указанную дату
        /// </summary>
        /// <param name="dateAt">Дата, для которой нужно найти балансы</param>
        /// <param name="account">Аккаунт, для которого производится поиск операций</param>        
        IServiceMethodCall<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account);        

        /// <summary>
        /// Пересчитать все записи о посещаемости в актуальное состояние по указанной дате до указанной даты
        /// по указанному сотруднику
        /// </summary>
        /// <param name="dateFrom">Дата начала перерасчета</param>
        /// <param name="dateTo">Дата окончания перерасчета</param>
        /// <param name="user">Пользователь, для которого происходит перерасчет</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает балансы всех пользователей на указанную дату
        /// </summary>
        /// <param name="dateAt">Дата, для которой нужно найти балансы</param>
        /// <param name="account">Аккаунт, для которого производится поиск операций</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Возвращает балансы всех пользователей на указанную дату
        /// </summary>
        /// <param name="dateAt">Дата, для которой нужно найти балансы</param>
        /// <param name="account">Аккаунт, для которого производится поиск операций</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void SelectAllUsersBalances(DateTime? dateAt, Account account, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler);

        /// <summary>
        /// Возвращает тип посещения по умолчанию для сотрудника за указанный период.
        /// </summary>
        /// <param name="dateFrom">Начало периода.</param>
        /// <param name="dateTo">Конец периода.</param>
        /// <param name="employee">Сотрудник</param>
        IServiceMethodCall<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee);

        /// <summary>
        /// Возвращает тип посещения по умолчанию для сотрудника за указанный период.
        /// </summary>
        /// <param name="dateFrom">Начало периода.</param>
        /// <param name="dateTo">Конец периода.</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee
            , AsyncErrorHandler errorHandler, Action<AttendanceType> resultHandler);

        /// <summary>
        /// Возвращает тип посещения по умолчанию для сотрудника за указанный период.
        /// </summary>
        /// <param name="dateFrom">Начало периода.</param>
        /// <param name="dateTo">Конец периода.</param>
        /// <param name="employee">Сотрудник</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать тип причины отсутствия
        /// </summary>
        /// <param name="removalType">Создаваемый тип причины отсутствия</param>
        IServiceMethodCall<object> AddAttendanceType(ByValue<AttendanceType> removalType);

        /// <summary>
        /// Cоздать тип причины отсутствия
        /// </summary>       
        /// <param name="removalType">Создаваемый тип причины отсутствия</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddAttendanceType(ByValue<AttendanceType> removalType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Cоздать тип причины отсутствия
        /// </summary>       
        /// <param name="removalType">Создаваемый тип причины отсутствия</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> AddAttendanceType(ByValue<AttendanceType> removalType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Редактировать тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Редактируемый тип причины отсутствия</param>
        IServiceMethodCall<object> UpdateAttendanceType(ByValue<AttendanceType> attendanceType);

        /// <summary>
        /// Редактировать тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Редактируемый тип причины отсутствия</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateAttendanceType(ByValue<AttendanceType> attendanceType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Редактировать тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Редактируемый тип причины отсутствия</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdateAttendanceType(ByValue<AttendanceType> attendanceType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить/Восстановить тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Удаляемый/Восстанавливаемый тип причины отсутствия</param>
        /// <param name="delete">Должна ли быть удалена</param>
        IServiceMethodCall<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete);

        /// <summary>
        /// Удалить/Восстановить тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Удаляемый/Восстанавливаемый тип причины отсутствия</param>
        /// <param name="delete">Должна ли быть удалена</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeleteAttendanceType(AttendanceType attendanceType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить/Восстановить тип причины отсутствия
        /// </summary>
        /// <param name="attendanceType">Удаляемый/Восстанавливаемый тип причины отсутствия</param>
        /// <param name="delete">Должна ли быть удалена</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Getting penalty or bonus transactions for user
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="dateFrom">Date</param>
        /// <param name="dateTo">Date</param>
        IServiceMethodCall<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types);

        /// <summary>
        /// Getting penalty or bonus transactions for user
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="dateFrom">Date</param>
        /// <param name="dateTo">Date</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, AsyncErrorHandler errorHandler, Action<List<PenaltyOrBonusInfo>> resultHandler);

        /// <summary>
        /// Getting penalty or bonus transactions for user
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="dateFrom">Date</param>
        /// <param name="dateTo">Date</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Add Penalty or Bonus transaction for list of users
        /// </summary>        
        /// <param name="userPays">Dictionary of users and their sums</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        IServiceMethodCall<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date,
            PenaltyOrBonusType type, string comment, DepartmentEntity department);

        /// <summary>
        /// Add Penalty or Bonus transaction for list of users
        /// </summary>        
        /// <param name="userPays">Dictionary of users and their sums</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date,
            PenaltyOrBonusType type, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Add Penalty or Bonus transaction for list of users
        /// </summary>        
        /// <param name="userPays">Dictionary of users and their sums</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date,
            PenaltyOrBonusType type, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Add Penalty or Bonus transaction
        /// </summary>        
        /// <param name="user">User</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="sum">Sum of transaction</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        IServiceMethodCall<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date,
            PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department);

        /// <summary>
        /// Add Penalty or Bonus transaction
        /// </summary>        
        /// <param name="user">User</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="sum">Sum of transaction</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddPenaltyOrBonusTransaction(User user, DateInfo date,
            PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler);

        /// <summary>
        /// Add Penalty or Bonus transaction
        /// </summary>        
        /// <param name="user">User</param>
        /// <param name="date">Date for transactions</param>
        /// <param name="type">Type - penalty or bonus</param>
        /// <param name="sum">Sum of transaction</param>
        /// <param name="comment">Comment</param>
        /// <param name="department">Department</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date,
            PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Update Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>
        /// <param name="sum">Sum</param>
        /// <param name="comment">Comment</param>
        IServiceMethodCall<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department);

        /// <summary>
        /// Update Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>
        /// <param name="sum">Sum</param>
        /// <param name="comment">Comment</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler);

        /// <summary>
        /// Update Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>
        /// <param name="sum">Sum</param>
        /// <param name="comment">Comment</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Cancel Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>        
        IServiceMethodCall<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment);

        /// <summary>
        /// Cancel Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>        
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void CancelPenaltyOrBonusTransaction(Guid? id, string comment, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler);

        /// <summary>
        /// Cancel Penalty or Bonus transaction
        /// </summary>        
        /// <param name="id">Id of transaction</param>
        /// <param name="comment">Comment</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Creates a new Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to create</param>
        IServiceMethodCall<object> AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType);

        /// <summary>
        /// Creates a new Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to create</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Creates a new Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to create</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Update Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to update</param>
        IServiceMethodCall<object> UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType);

        /// <summary>
        /// Update Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to update</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Update Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to update</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Delete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to delete</param>
        IServiceMethodCall<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType);

        /// <summary>
        /// Delete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to delete</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Delete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to delete</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Undelete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to undelete</param>
        IServiceMethodCall<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType);

        /// <summary>
        /// Undelete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to undelete</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Undelete Penalty or Bonus type
        /// </summary>
        /// <param name="penaltyOrBonusType">Penalty or Bonus type to undelete</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Getting payment strategies for list users
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="users">Users</param>
        IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users);

        /// <summary>
        /// Getting payment strategies for list users
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="users">Users</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetPaymentStrategies(DateTime? date, ICollection<User> users, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler);

        /// <summary>
        /// Getting payment strategies for list users
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="users">Users</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Set payment strategies
        /// </summary>
        /// <param name="strategies">Strategies</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void SetPaymentStrategies(List<PaymentStrategy> strategies, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Set payment strategies
        /// </summary>
        /// <param name="strategies">Strategies</param>
        IServiceMethodCall<object> SetPaymentStrategies(List<PaymentStrategy> strategies);

        /// <summary>
        /// Set payment strategies
        /// </summary>
        /// <param name="strategies">Strategies</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> SetPaymentStrategies(List<PaymentStrategy> strategies, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Getting payment strategies history for employee
        /// </summary>
        /// <param name="user">Employee</param>
        IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user);

        /// <summary>
        /// Getting payment strategies history for employee
        /// </summary>
        /// <param name="user">Employee</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetPaymentStrategiesHistory(Guid? user, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler);

        /// <summary>
        /// Getting payment strategies history for employee
        /// </summary>
        /// <param name="user">Employee</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Get payment strategies for users
        /// </summary>
        /// <param name="department">Department</param>
        /// <param name="date">Date</param>
        IServiceMethodCall<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department);

        /// <summary>
        /// Get payment strategies for users
        /// </summary>
        /// <param name="department">Department</param>
        /// <param name="date">Date</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<User, PaymentStrategy>> resultHandler);

        /// <summary>
        /// Get payment strategies for users
        /// </summary>
        /// <param name="department">Department</param>
        /// <param name="date">Date</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Creates advance for list of users
        /// </summary>
        /// <param name="userAdvances">User advances</param>
        /// <param name="date">Date</param>
        /// <param name="account">Account</param>
        /// <param name="counteragent">Counteragent</param>
        /// <param name="department">Department</param>
        /// <param name="comment">Comment</param>
        /// <param name="cashFlowCategory">Cash flow category</param>
        /// <param name="payrollId">Payroll document id</param>
        IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(
            Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent,
            DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId);

        /// <summary>
        /// Creates advance for list of users
        /// </summary>
        /// <param name="userAdvances">User advances</param>
        /// <param name="date">Date</param>
        /// <param name="account">Account</param>
        /// <param name="counteragent">Counteragent</param>
        /// <param name="department">Department</param>
        /// <param name="comment">Comment</param>
        /// <param name="cashFlowCategory">Cash flow category</param>
        /// <param name="payrollId">Payroll document id</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date,
            Account account, User counteragent, DepartmentEntity department, string comment,
            CashFlowCategory cashFlowCategory, Guid? payrollId, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler);

        /// <summary>
        /// Creates advance for list of users
        /// </summary>
        /// <param name="userAdvances">User advances</param>
        /// <param name="date">Date</param>
        /// <param name="account">Account</param>
        /// <param name="counteragent">Counteragent</param>
        /// <param name="department">Department</param>
        /// <param name="comment">Comment</param>
        /// <param name="cashFlowCategory">Cash flow category</param>
        /// <param name="payrollId">Payroll document id</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, 
            Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId,
            object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Grouped update of payment strategies
        /// </summary>
        /// <param name="employees">Target employees</param>
        /// <param name="dateFrom">Date of payment strategy</param>
        /// <param name="strategyItemsToSave">New payment strategy values</param>
        /// <param name="excludedRoles">Roles to exclude</param>
        IServiceMethodCall<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles);

        /// <summary>
        /// Grouped update of payment strategies
        /// </summary>
        /// <param name="employees">Target employees</param>
        /// <param name="dateFrom">Date of payment strategy</param>
        /// <param name="strategyItemsToSave">New payment strategy values</param>
        /// <param name="excludedRoles">Roles to exclude</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Grouped update of payment strategies
        /// </summary>
        /// <param name="employees">Target employees</param>
        /// <param name="dateFrom">Date of payment strategy</param>
        /// <param name="strategyItemsToSave">New payment strategy values</param>
        /// <param name="excludedRoles">Roles to exclude</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, 
            object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Получить список депозитов сотрудников
        /// </summary>
        /// <param name="date">Дата</param>
        /// <param name="users">Сотрудники</param>
        IServiceMethodCall<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users);

        /// <summary>
        /// Получить список депозитов сотрудников
        /// </summary>
        /// <param name="date">Дата</param>
        /// <param name="users">Сотрудники</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void GetDepositsForUsers(DateTime? date, HashSet<User> users, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler);

        /// <summary>
        /// Получить список депозитов сотрудников
        /// </summary>
        /// <param name="date">Дата</param>
        /// <param name="users">Сотрудники</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Начислить зарплату сотрудникам департамента
        /// </summary>
        /// <param name="userPays">Суммы начислений по сотрудникам</param>
        /// <param name="date">Дата начисления зарплаты</param>
        /// <param name="department">Департамент, для которого генерируется документ</param>
        IServiceMethodCall<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays,

            DateTime? date, DepartmentEntity department);        
        /// <summary>
        /// Начислить зарплату сотрудникам департамента
        /// </summary>
        /// <param name="userPays">Суммы начислений по сотрудникам</param>
        /// <param name="date">Дата начисления зарплаты</param>
        /// <param name="department">Департамент, для которого генерируется документ</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void PostSalaryForListEmployees(Dictionary<User, decimal> userPays,

            DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Начислить зарплату сотрудникам департамента
        /// </summary>
        /// <param name="userPays">Суммы начислений по сотрудникам</param>
        /// <param name="date">Дата начисления зарплаты</param>
        /// <param name="department">Департамент, для которого генерируется документ</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays,

            DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Создаваемый тип медицинской проверки</param>
        IServiceMethodCall<object> CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity);

        /// <summary>
        /// Создать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Создаваемый тип медицинской проверки</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Создать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Создаваемый тип медицинской проверки</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Редактировать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Редактируемый тип медицинской проверки</param>
        IServiceMethodCall<object> UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity);

        /// <summary>
        /// Редактировать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Редактируемый тип медицинской проверки</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Редактировать тип медицинской проверки
        /// </summary>
        /// <param name="entity">Редактируемый тип медицинской проверки</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить/Восстановить тип медицинской проверки
        /// </summary>
        /// <param name="entity">Удаляемый/Восстанавливаемый тип медицинской проверки</param>
        /// <param name="deleted">Должна ли быть удалена</param>
        IServiceMethodCall<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted);

        /// <summary>
        /// Удалить/Восстановить тип медицинской проверки
        /// </summary>
        /// <param name="entity">Удаляемый/Восстанавливаемый тип медицинской проверки</param>
        /// <param name="deleted">Должна ли быть удалена</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить/Восстановить тип медицинской проверки
        /// </summary>
        /// <param name="entity">Удаляемый/Восстанавливаемый тип медицинской проверки</param>
        /// <param name="deleted">Должна ли быть удалена</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать новую роль
        /// </summary>
        /// <param name="role">Создаваемая роль</param>
        IServiceMethodCall<Role> AddRole(ByValue<Role> role);

        /// <summary>
        /// Cоздать новую роль
        /// </summary>       
        /// <param name="role">Создаваемая роль</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddRole(ByValue<Role> role, AsyncErrorHandler errorHandler, Action<Role> resultHandler);

        /// <summary>
        /// Cоздать новую роль
        /// </summary>       
        /// <param name="role">Создаваемая роль</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<Role> AddRole(ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Редактировать роль
        /// </summary>
        /// <param name="role">Редактируемая роль</param>
        IServiceMethodCall<object> UpdateRole(ByValue<Role> role);

        /// <summary>
        /// Редактировать роль
        /// </summary>
        /// <param name="role">Редактируемая роль</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateRole(ByValue<Role> role, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Редактировать роль
        /// </summary>
        /// <param name="role">Редактируемая роль</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdateRole(ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить роль
        /// </summary>
        /// <param name="role">Удаляемая роль</param>
        IServiceMethodCall<object> DeleteRole(Role role);

        /// <summary>
        /// Удалить роль
        /// </summary>
        /// <param name="role">Удаляемая роль</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить роль
        /// </summary>
        /// <param name="role">Удаляемая роль</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Изменить настройки зарплаты
        /// </summary>
        /// <param name="settings">Настройки зарплаты</param>
        IServiceMethodCall<object> UpdateSalarySettings(ByValue<SalarySettings> settings);

        /// <summary>
        /// Изменить настройки зарплаты
        /// </summary>
        /// <param name="settings">Настройки зарплаты</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateSalarySettings(ByValue<SalarySettings> settings, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Изменить настройки зарплаты
        /// </summary>
        /// <param name="settings">Настройки зарплаты</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdateSalarySettings(ByValue<SalarySettings> settings, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Создать тип время смены
        /// </summary>       
        /// <param name="product">Создаваемый тип время смены</param>
        IServiceMethodCall<ScheduleType> AddSessionTimetable(ByValue<ScheduleType> product);

        /// <summary>
        /// Создать тип время смены
        /// </summary>       
        /// <param name="product">Создаваемый тип время смены</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void AddSessionTimetable(ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action<ScheduleType> resultHandler);
        /// <summary>
        /// Создать тип время смены
        /// </summary>       
        /// <param name="product">Создаваемый тип время смены</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<ScheduleType> AddSessionTimetable(ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Редактировать тип время смены
        /// </summary>
        /// <param name="product">Редактируемый тип время смены</param>
        IServiceMethodCall<object> UpdateSessionTimetable(ByValue<ScheduleType> product);

        /// <summary>
        /// Редактировать тип время смены
        /// </summary>
        /// <param name="product">Редактируемый тип время смены</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UpdateSessionTimetable(ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Редактировать тип время смены
        /// </summary>
        /// <param name="product">Редактируемый тип время смены</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UpdateSessionTimetable(ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удалить тип время смены
        /// </summary>
        /// <param name="timetable">Удаляемый тип время смены</param>
        IServiceMethodCall<object> DeleteSessionTimetable(ScheduleType timetable);

        /// <summary>
        /// Удалить тип время смены
        /// </summary>
        /// <param name="timetable">Удаляемый тип время смены</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void DeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Удалить тип время смены
        /// </summary>
        /// <param name="timetable">Удаляемый тип время смены</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> DeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Восстановить тип время смены
        /// </summary>
        /// <param name="timetable">Восстанавливаемый тип время смены</param>
        IServiceMethodCall<object> UndeleteSessionTimetable(ScheduleType timetable);

        /// <summary>
        /// Восстановить тип время смены
        /// </summary>
        /// <param name="timetable">Восстанавливаемый тип время смены</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UndeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Восстановить тип время смены
        /// </summary>
        /// <param name="timetable">Восстанавливаемый тип время смены</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UndeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Undelete role
        /// </summary>
        /// <param name="role">Role to undelete</param>
        IServiceMethodCall<object> UndeleteRole(Role role);

        /// <summary>
        /// Undelete role
        /// </summary>
        /// <param name="role">Role to undelete</param>
        /// <param name="errorHandler">Обработчик ошибки. Может быть пустым</param>
        /// <param name="resultHandler">Обработчик результата. Может быть пустым</param>
        void UndeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Undelete role
        /// </summary>
        /// <param name="role">Role to undelete</param>
        /// <param name="asyncState">Ід запиту</param>
        /// <param name="requestTimeout">Таймаут для запиту. Может принимать значения null</param>
        Task<object> UndeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null);
    }
}
