using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс веб-сервиса, который отвечает за функционал, связанный с меню и его шаблонами.
    /// </summary>
    public interface IMenuService
    {
        /// <summary>
        /// Создание накладных изменения цены блюдам по шаблону.
        /// </summary>
        /// <param name="templateId">Ид шаблона, по которому заполняется накладная</param>
        /// <param name="departmentIds">Ид подразделений, для которых создаются накладные</param>
        /// <param name="beginDate">Дата начала действия меню</param>
        /// <param name="endDate">Дата окончания действия меню</param>
        /// <param name="deletePreviousMenu">Удалять ли предыдущее меню</param>
        IServiceMethodCall<object> CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu);

        /// <summary>
        /// Метод для получения данных по накладным меню.
        /// </summary>
        /// <param name="changed">Поля, перечисленные в [<see cref="MenuChangeField"/>], которые редактируются при смене накладных для уже имеющихся накладных</param>
        /// <param name="date">Дата первой накладной</param>
        /// <param name="category">Для какой категории клиента работает меню. Идет на замену isInternetOrder</param>
        IServiceMethodCall<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(ICollection<MenuChangeField> changed, System.Nullable<DateTime> date, ClientPriceCategory category);

        /// <summary>
        /// Метод для получения шаблона меню по Id.
        /// </summary>
        /// <param name="templateId">Ид шаблона меню</param>
        IServiceMethodCall<MenuTemplate> GetMenuTemplate(Guid? templateId);

        /// <summary>
        /// Метод для получения шаблонов меню, действующих в период от/до.
        /// </summary>
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        IServiceMethodCall<List<MenuTemplate>> GetMenuTemplates(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo);

        /// <summary>
        /// Метод для проверки включения настройки ограничения прав на меню по подразделениям.
        /// </summary>
        IServiceMethodCall<System.Boolean> IsLimitMenuRightsByDepartments();

        /// <summary>
        /// Метод для сохранения/обновления шаблона меню.
        /// </summary>
        /// <param name="menuTemplate">Обновляемый шаблон меню</param>
        IServiceMethodCall<object> SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate);

        /// <summary>
        /// Метод для установки шаблона меню в статус deleted/undeleted.
        /// </summary>
        /// <param name="templateId">Ид шаблона меню</param>
        /// <param name="deleted">Флаг: поставить/снять deleted с шаблона</param>
        IServiceMethodCall<object> SetMenuTemplateDeleted(Guid? templateId, bool deleted);

        /// <summary>
        /// Создание накладных изменения цены блюдам. Методом пользуются для того, чтобы авторизованный в front пользователь
        /// создал и провел накладную изменения цен номенклатуре по некоторому шаблону.
        /// Тот же метод что и <see cref="CreateMenuChangeDocuments(System.Nullable{Guid} templateId, ICollection{Guid} departmentIds, System.Nullable{DateTime} beginDate, System.Nullable{DateTime} endDate, bool deletePreviousMenu)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="CreateMenuChangeDocuments(System.Nullable{Guid} templateId, ICollection{Guid} departmentIds, System.Nullable{DateTime} beginDate, System.Nullable{DateTime} endDate, bool deletePreviousMenu)"/>
        /// </summary>         
        /// <param name="templateId">Ид шаблона, по которому заполняется накладная</param>
        /// <param name="departmentIds">Ид подразделений, для которых создаются накладные</param>
        /// <param name="beginDate">Дата начала действия меню</param>
        /// <param name="endDate">Дата окончания действия меню</param>
        /// <param name="deletePreviousMenu">Удалять ли предыдущее меню</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Метод для получения данных по накладным меню. Тот же метод что и <see cref="GetMenuOrders(ICollection{MenuChangeField} changed, System.Nullable{DateTime} date, ClientPriceCategory category)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="GetMenuOrders(ICollection{MenuChangeField} changed, System.Nullable{DateTime} date, ClientPriceCategory category)"/>
        /// </summary>        
        /// <param name="changed">Поля, перечисленные в [<see cref="MenuChangeField"/>], которые редактируются при смене накладных для уже имеющихся накладных</param>
        /// <param name="date">Дата первой накладной</param>
        /// <param name="category">Для какой категории клиента работает меню. Идет на замену isInternetOrder</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void GetMenuOrders(ICollection<MenuChangeField> changed, System.Nullable<DateTime> date, ClientPriceCategory category, AsyncErrorHandler errorHandler, System.Action<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> resultHandler);

        /// <summary>
        /// Метод для получения шаблона меню по Id. Тот же метод что и <see cref="GetMenuTemplate(Guid? templateId)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="GetMenuTemplate(Guid? templateId)"/>
        /// </summary>        
        /// <param name="templateId">Ид шаблона меню</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void GetMenuTemplate(Guid? templateId, AsyncErrorHandler errorHandler, System.Action<MenuTemplate> resultHandler);

        /// <summary>
        /// Метод для получения шаблонов меню, действующих в период от/до. Тот же метод что и <see cref="GetMenuTemplates(System.Nullable{DateTime} dateFrom, System.Nullable{DateTime} dateTo)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="GetMenuTemplates(System.Nullable{DateTime} dateFrom, System.Nullable{DateTime} dateTo)"/>
        /// </summary>        
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void GetMenuTemplates(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<List<MenuTemplate>> resultHandler);

        /// <summary>
        /// Метод для проверки включения настройки ограничения на только подразделения в уже целевый магазин. Тот же метод что и <see cref="IsLimitMenuRightsByDepartments()"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="IsLimitMenuRightsByDepartments()"/>
        /// </summary>        
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void IsLimitMenuRightsByDepartments(AsyncErrorHandler errorHandler, System.Action<System.Boolean> resultHandler);

        /// <summary>
        /// Метод для сохранения/обновления шаблона меню. Тот же метод что и <see cref="SaveOrUpdateMenuTemplate(ByValue{MenuTemplate} menuTemplate)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="SaveOrUpdateMenuTemplate(ByValue{MenuTemplate} menuTemplate)"/>
        /// </summary>        
        /// <param name="menuTemplate">Обновляемый шаблон меню</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Метод для установки шаблона меню в статус deleted/undeleted. Тот же метод что и <see cref="SetMenuTemplateDeleted(Guid? templateId, bool deleted)"/>,
        /// но исполняется асинхронно. Для часто повторяющихся событий рекомендуется использовать <see cref="SetMenuTemplateDeleted(Guid? templateId, bool deleted)"/>
        /// </summary>        
        /// <param name="templateId">Ид шаблона меню</param>
        /// <param name="deleted">Флаг: поставить/снять deleted с шаблона</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void SetMenuTemplateDeleted(Guid? templateId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Создание накладных изменения цены блюдам. Методом пользуются для того, чтобы авторизованный в front пользователь
        /// создал и провел накладную изменения цен номенклатуре по некоторому шаблону.
        /// Тот же метод что и <see cref="CreateMenuChangeDocuments(Guid? templateId, ICollection{Guid} departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>         
        /// <param name="templateId">Ид шаблона, по которому заполняется накладная</param>
        /// <param name="departmentIds">Ид подразделений, для которых создаются накладные</param>
        /// <param name="beginDate">Дата начала действия меню</param>
        /// <param name="endDate">Дата окончания действия меню</param>
        /// <param name="deletePreviousMenu">Удалять ли предыдущее меню</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> CreateMenuChangeDocuments(Guid? templateId, ICollection<Guid> departmentIds, DateTime? beginDate, DateTime? endDate, bool deletePreviousMenu, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для получения данных по накладным меню. Тот же метод что и <see cref="GetMenuOrders(ICollection{MenuChangeField} changed, System.Nullable{DateTime} date, ClientPriceCategory category, AsyncErrorHandler errorHandler, System.Action{Dictionary{MenuOrder}} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="changed">Поля, перечисленные в [<see cref="MenuChangeField"/>], которые редактируются при смене накладных для уже имеющихся накладных</param>
        /// <param name="date">Дата первой накладной</param>
        /// <param name="category">Для какой категории клиента работает меню. Идет на замену isInternetOrder</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(ICollection<MenuChangeField> changed, System.Nullable<DateTime> date, ClientPriceCategory category, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для получения шаблона меню по Id. Тот же метод что и <see cref="GetMenuTemplate(Guid? templateId, AsyncErrorHandler errorHandler, System.Action{MenuTemplate} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="templateId">Ид шаблона меню</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<MenuTemplate> GetMenuTemplate(Guid? templateId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для получения шаблонов меню, действующих в период от/до. Тот же метод что и <see cref="GetMenuTemplates(System.Nullable{DateTime} dateFrom, System.Nullable{DateTime} dateTo, AsyncErrorHandler errorHandler, System.Action{List{MenuTemplate}} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="dateFrom">Дата начала периода</param>
        /// <param name="dateTo">Дата конца периода</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<List<MenuTemplate>> GetMenuTemplates(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для проверки включения настройки ограничения на только подразделения в уже целевый магазин. Тот же метод что и <see cref="IsLimitMenuRightsByDepartments(AsyncErrorHandler errorHandler, System.Action{bool} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<System.Boolean> IsLimitMenuRightsByDepartments(object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для сохранения/обновления шаблона меню. Тот же метод что и <see cref="SaveOrUpdateMenuTemplate(ByValue{MenuTemplate} menuTemplate, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="menuTemplate">Обновляемый шаблон меню</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> SaveOrUpdateMenuTemplate(ByValue<MenuTemplate> menuTemplate, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Метод для установки шаблона меню в статус deleted/undeleted. Тот же метод что и <see cref="SetMenuTemplateDeleted(Guid? templateId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="templateId">Ид шаблона меню</param>
        /// <param name="deleted">Флаг: поставить/снять deleted с шаблона</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> SetMenuTemplateDeleted(Guid? templateId, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }
}
