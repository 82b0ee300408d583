#pragma warning disable 108, 162, 219, 414, 649, 693, 1591, 1998
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo;
using System.Reactive.Linq;
using Brarovo.Framework.Data.WPF;
using Brarovo.WPF;
using NodaTime;


namespace Brarovo.Data {
    ///<summary>Методы для работы с меню</summary>
internal  class MenuService : IMenuService {
      /// <summary>
      /// One caller per remote method; each is built once in the constructor and shared by the
      /// deferred, callback and task overloads, so the argument list registered here is the single
      /// source for all three forms.
      /// </summary>
      private readonly RemoteMethodCaller createMenuChangeDocumentsCaller;
      private readonly RemoteMethodCaller getMenuOrdersCaller;
      private readonly RemoteMethodCaller getMenuTemplateCaller;
      private readonly RemoteMethodCaller getMenuTemplatesCaller;
      private readonly RemoteMethodCaller isLimitMenuRightsByDepartmentsCaller;
      private readonly RemoteMethodCaller saveOrUpdateMenuTemplateCaller;
      private readonly RemoteMethodCaller setMenuTemplateDeletedCaller;
     /// <summary>
     /// Each AddArg registers a named, typed argument in call order; the object arrays passed by
     /// every overload below must list values in exactly this order and count, or values reach the
     /// server under the wrong names.
     /// </summary>
     internal  MenuService() {
        // The first constructor argument is the remote service name, shared by every caller in
        // this class; the second is the remote method name, so renaming either breaks the call on
        // the server side.
        createMenuChangeDocumentsCaller = new RemoteMethodCaller("menu", "createMenuChangeDocuments");
        createMenuChangeDocumentsCaller.AddArg("templateId", typeof(System.Nullable<System.Guid>));
        createMenuChangeDocumentsCaller.AddArg("departmentIds", typeof(ICollection<System.Guid>));
        createMenuChangeDocumentsCaller.AddArg("beginDate", typeof(System.Nullable<System.DateTime>));
        createMenuChangeDocumentsCaller.AddArg("endDate", typeof(System.Nullable<System.DateTime>));
        // The flag is passed as a plain Boolean, so it is always sent; when true the server
        // removes earlier menu versions physically, which the summary below marks as irreversible.
        createMenuChangeDocumentsCaller.AddArg("deletePreviousMenu", typeof(System.Boolean));
        getMenuOrdersCaller = new RemoteMethodCaller("menu", "getMenuOrders");
        // The server accepts several menu-change document kinds in this list, as the parameter
        // documentation below enumerates.
        getMenuOrdersCaller.AddArg("changed", typeof(ICollection<MenuChangeField>));
        getMenuOrdersCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
        // The category may be null; per the documentation below, null or a deleted category limits
        // the result to new items only.
        getMenuOrdersCaller.AddArg("category", typeof(ClientPriceCategory));
        getMenuTemplateCaller = new RemoteMethodCaller("menu", "getMenuTemplate");
        getMenuTemplateCaller.AddArg("templateId", typeof(System.Nullable<System.Guid>));
        getMenuTemplatesCaller = new RemoteMethodCaller("menu", "getMenuTemplates");
        getMenuTemplatesCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
        getMenuTemplatesCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
        // No AddArg follows, so every overload passes an empty argument array for this call.
        isLimitMenuRightsByDepartmentsCaller = new RemoteMethodCaller("menu", "isLimitMenuRightsByDepartments");
        saveOrUpdateMenuTemplateCaller = new RemoteMethodCaller("menu", "saveOrUpdateMenuTemplate");
        // The template is wrapped in ByValue, so callers must wrap the template before passing it
        // to any SaveOrUpdateMenuTemplate overload.
        saveOrUpdateMenuTemplateCaller.AddArg("menuTemplate", typeof(ByValue<MenuTemplate>));
        setMenuTemplateDeletedCaller = new RemoteMethodCaller("menu", "setMenuTemplateDeleted");
        setMenuTemplateDeletedCaller.AddArg("templateId", typeof(System.Nullable<System.Guid>));
        setMenuTemplateDeletedCaller.AddArg("deleted", typeof(System.Boolean));
      }
      ///<summary>Формирует пачку документов в соответствии с указанным шаблоном меню</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="departmentIds">Идентификаторы подразделений</param>
      ///<param name="beginDate">Начальная дата периода действия меню, включительно</param>
      ///<param name="endDate">Конечная дата периода действия меню, включительно или null, если одна из формируемых версий (или шаблонов в ней) бесконечная</param>
      ///<param name="deletePreviousMenu">Флаг необходимости физического удаления всех версий меню, предшествующих формируемой (необратимо!)</param>
      public IServiceMethodCall<object> CreateMenuChangeDocuments(
      System.Nullable<System.Guid> templateId, 
      ICollection<System.Guid> departmentIds, 
      System.Nullable<System.DateTime> beginDate, 
      System.Nullable<System.DateTime> endDate, 
      System.Boolean deletePreviousMenu) {
        // Deferred form: the call is created but not sent here; the returned IServiceMethodCall
        // decides when and how it runs.
        return createMenuChangeDocumentsCaller.CreateCall<object>(new object[]{templateId, departmentIds, beginDate, endDate, deletePreviousMenu});
      }
      ///<summary>Возвращает заказы по ТТК в соответствии с изменениями, внесёнными документами изменения меню на указанную дату</summary>
      ///<param name="changed">Список с идентификаторами измененных документов. Возможные типы документов:MenuChange, LimitedMenuChange, MenuRevoke, MenuRevokeForOrderBlank</param>
      ///<param name="date">Бизнес-день, за который необходимо получить документы</param>
      ///<param name="category">Категория цен, которая была в ТТК перед проведением документа изменения меню, то есть должна быть deprecated-категорией, чтобы включить заказы продуктов, удаляемых изменением меню. Если category == null или category.HasBeenDeleted == true, то берутся только новые позиции без появившихся в результате изменений цен</param>
      public IServiceMethodCall<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(
      ICollection<MenuChangeField> changed, 
      System.Nullable<System.DateTime> date, 
      ClientPriceCategory category) {
        // The result maps each order to its items; callers should expect a dictionary keyed by
        // MenuOrder, not a flat list.
        return getMenuOrdersCaller.CreateCall<Dictionary<MenuOrder, ICollection<MenuOrderItem>>>(new object[]{changed, date, category});
      }
      ///<summary>Получить шаблон меню</summary>
      ///<param name="templateId">Идентификатор</param>
      public IServiceMethodCall<MenuTemplate> GetMenuTemplate(
      System.Nullable<System.Guid> templateId) {
        return getMenuTemplateCaller.CreateCall<MenuTemplate>(new object[]{templateId});
      }
      ///<summary>Получить список шаблонов меню</summary>
      ///<param name="dateFrom">От какой даты, null - отсутствует нижняя граница</param>
      ///<param name="dateTo">До какой даты, null - отсутствует верхняя граница</param>
      public IServiceMethodCall<List<MenuTemplate>> GetMenuTemplates(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo) {
        return getMenuTemplatesCaller.CreateCall<List<MenuTemplate>>(new object[]{dateFrom, dateTo});
      }
      ///<summary>Проверить, сконфигурирован ли текущий пользователь на работу с ограниченным в правах меню.</summary>
      public IServiceMethodCall<System.Boolean> IsLimitMenuRightsByDepartments() {
        // An empty argument array matches the zero arguments registered in the constructor.
        return isLimitMenuRightsByDepartmentsCaller.CreateCall<System.Boolean>(new object[]{});
      }
      ///<summary>Сохранить или обновить шаблон меню</summary>
      ///<param name="menuTemplate">Шаблон меню для сохранения или обновления</param>
      public IServiceMethodCall<object> SaveOrUpdateMenuTemplate(
      ByValue<MenuTemplate> menuTemplate) {
        return saveOrUpdateMenuTemplateCaller.CreateCall<object>(new object[]{menuTemplate});
      }
      ///<summary>Пометить шаблон как "удалённый" или восстановить "удалённый" шаблон</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="deleted">Значение, которое следует установить (true == удалить, false == восстановить)</param>
      public IServiceMethodCall<object> SetMenuTemplateDeleted(
      System.Nullable<System.Guid> templateId, 
      System.Boolean deleted) {
        return setMenuTemplateDeletedCaller.CreateCall<object>(new object[]{templateId, deleted});
      }

      ///<summary>Формирует пачку документов в соответствии с указанным шаблоном меню</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="departmentIds">Идентификаторы подразделений</param>
      ///<param name="beginDate">Начальная дата периода действия меню, включительно</param>
      ///<param name="endDate">Конечная дата периода действия меню, включительно или null, если одна из формируемых версий (или шаблонов в ней) бесконечная</param>
      ///<param name="deletePreviousMenu">Флаг необходимости физического удаления всех версий меню, предшествующих формируемой (необратимо!)</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void CreateMenuChangeDocuments(
      System.Nullable<System.Guid> templateId, 
      ICollection<System.Guid> departmentIds, 
      System.Nullable<System.DateTime> beginDate, 
      System.Nullable<System.DateTime> endDate, 
      System.Boolean deletePreviousMenu, 
      AsyncErrorHandler errorHandler, 
      Action resultHandler
      ) {
        // The callback form returns nothing; results and errors arrive only through resultHandler
        // and errorHandler, and the methods with no return value use a parameterless Action.
        createMenuChangeDocumentsCaller.CallAsync(new object[]{templateId, departmentIds, beginDate, endDate, deletePreviousMenu}, resultHandler, errorHandler);
      }
      ///<summary>Возвращает заказы по ТТК в соответствии с изменениями, внесёнными документами изменения меню на указанную дату</summary>
      ///<param name="changed">Список с идентификаторами измененных документов. Возможные типы документов:MenuChange, LimitedMenuChange, MenuRevoke, MenuRevokeForOrderBlank</param>
      ///<param name="date">Бизнес-день, за который необходимо получить документы</param>
      ///<param name="category">Категория цен, которая была в ТТК перед проведением документа изменения меню, то есть должна быть deprecated-категорией, чтобы включить заказы продуктов, удаляемых изменением меню. Если category == null или category.HasBeenDeleted == true, то берутся только новые позиции без появившихся в результате изменений цен</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetMenuOrders(
      ICollection<MenuChangeField> changed, 
      System.Nullable<System.DateTime> date, 
      ClientPriceCategory category, 
      AsyncErrorHandler errorHandler, 
      Action<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> resultHandler
      ) {
        getMenuOrdersCaller.CallAsync(new object[]{changed, date, category}, resultHandler, errorHandler);
      }
      ///<summary>Получить шаблон меню</summary>
      ///<param name="templateId">Идентификатор</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetMenuTemplate(
      System.Nullable<System.Guid> templateId, 
      AsyncErrorHandler errorHandler, 
      Action<MenuTemplate> resultHandler
      ) {
        getMenuTemplateCaller.CallAsync(new object[]{templateId}, resultHandler, errorHandler);
      }
      ///<summary>Получить список шаблонов меню</summary>
      ///<param name="dateFrom">От какой даты, null - отсутствует нижняя граница</param>
      ///<param name="dateTo">До какой даты, null - отсутствует верхняя граница</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetMenuTemplates(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo, 
      AsyncErrorHandler errorHandler, 
      Action<List<MenuTemplate>> resultHandler
      ) {
        getMenuTemplatesCaller.CallAsync(new object[]{dateFrom, dateTo}, resultHandler, errorHandler);
      }
      ///<summary>Проверить, сконфигурирован ли текущий пользователь на работу с ограниченным в правах меню.</summary>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void IsLimitMenuRightsByDepartments(
      AsyncErrorHandler errorHandler, 
      Action<System.Boolean> resultHandler
      ) {
        isLimitMenuRightsByDepartmentsCaller.CallAsync(new object[]{}, resultHandler, errorHandler);
      }
      ///<summary>Сохранить или обновить шаблон меню</summary>
      ///<param name="menuTemplate">Шаблон меню для сохранения или обновления</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SaveOrUpdateMenuTemplate(
      ByValue<MenuTemplate> menuTemplate, 
      AsyncErrorHandler errorHandler, 
      Action resultHandler
      ) {
        saveOrUpdateMenuTemplateCaller.CallAsync(new object[]{menuTemplate}, resultHandler, errorHandler);
      }
      ///<summary>Пометить шаблон как "удалённый" или восстановить "удалённый" шаблон</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="deleted">Значение, которое следует установить (true == удалить, false == восстановить)</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SetMenuTemplateDeleted(
      System.Nullable<System.Guid> templateId, 
      System.Boolean deleted, 
      AsyncErrorHandler errorHandler, 
      Action resultHandler
      ) {
        setMenuTemplateDeletedCaller.CallAsync(new object[]{templateId, deleted}, resultHandler, errorHandler);
      }

      ///<summary>Формирует пачку документов в соответствии с указанным шаблоном меню</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="departmentIds">Идентификаторы подразделений</param>
      ///<param name="beginDate">Начальная дата периода действия меню, включительно</param>
      ///<param name="endDate">Конечная дата периода действия меню, включительно или null, если одна из формируемых версий (или шаблонов в ней) бесконечная</param>
      ///<param name="deletePreviousMenu">Флаг необходимости физического удаления всех версий меню, предшествующих формируемой (необратимо!)</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<object> CreateMenuChangeDocuments(
      System.Nullable<System.Guid> templateId, 
      ICollection<System.Guid> departmentIds, 
      System.Nullable<System.DateTime> beginDate, 
      System.Nullable<System.DateTime> endDate, 
      System.Boolean deletePreviousMenu, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        // Task form: asyncState is passed through with the call, and a null requestTimeout means
        // the request has no internal timeout.
        return createMenuChangeDocumentsCaller.Call<object>(new object[]{templateId, departmentIds, beginDate, endDate, deletePreviousMenu}, asyncState, requestTimeout);
      }
      ///<summary>Возвращает заказы по ТТК в соответствии с изменениями, внесёнными документами изменения меню на указанную дату</summary>
      ///<param name="changed">Список с идентификаторами измененных документов. Возможные типы документов:MenuChange, LimitedMenuChange, MenuRevoke, MenuRevokeForOrderBlank</param>
      ///<param name="date">Бизнес-день, за который необходимо получить документы</param>
      ///<param name="category">Категория цен, которая была в ТТК перед проведением документа изменения меню, то есть должна быть deprecated-категорией, чтобы включить заказы продуктов, удаляемых изменением меню. Если category == null или category.HasBeenDeleted == true, то берутся только новые позиции без появившихся в результате изменений цен</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<Dictionary<MenuOrder, ICollection<MenuOrderItem>>> GetMenuOrders(
      ICollection<MenuChangeField> changed, 
      System.Nullable<System.DateTime> date, 
      ClientPriceCategory category, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return getMenuOrdersCaller.Call<Dictionary<MenuOrder, ICollection<MenuOrderItem>>>(new object[]{changed, date, category}, asyncState, requestTimeout);
      }
      ///<summary>Получить шаблон меню</summary>
      ///<param name="templateId">Идентификатор</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<MenuTemplate> GetMenuTemplate(
      System.Nullable<System.Guid> templateId, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return getMenuTemplateCaller.Call<MenuTemplate>(new object[]{templateId}, asyncState, requestTimeout);
      }
      ///<summary>Получить список шаблонов меню</summary>
      ///<param name="dateFrom">От какой даты, null - отсутствует нижняя граница</param>
      ///<param name="dateTo">До какой даты, null - отсутствует верхняя граница</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<List<MenuTemplate>> GetMenuTemplates(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return getMenuTemplatesCaller.Call<List<MenuTemplate>>(new object[]{dateFrom, dateTo}, asyncState, requestTimeout);
      }
      ///<summary>Проверить, сконфигурирован ли текущий пользователь на работу с ограниченным в правах меню.</summary>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<System.Boolean> IsLimitMenuRightsByDepartments(
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return isLimitMenuRightsByDepartmentsCaller.Call<System.Boolean>(new object[]{}, asyncState, requestTimeout);
      }
      ///<summary>Сохранить или обновить шаблон меню</summary>
      ///<param name="menuTemplate">Шаблон меню для сохранения или обновления</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<object> SaveOrUpdateMenuTemplate(
      ByValue<MenuTemplate> menuTemplate, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return saveOrUpdateMenuTemplateCaller.Call<object>(new object[]{menuTemplate}, asyncState, requestTimeout);
      }
      ///<summary>Пометить шаблон как "удалённый" или восстановить "удалённый" шаблон</summary>
      ///<param name="templateId">Идентификатор шаблона меню</param>
      ///<param name="deleted">Значение, которое следует установить (true == удалить, false == восстановить)</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<object> SetMenuTemplateDeleted(
      System.Nullable<System.Guid> templateId, 
      System.Boolean deleted, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return setMenuTemplateDeletedCaller.Call<object>(new object[]{templateId, deleted}, asyncState, requestTimeout);
      }
    }
}
