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
    /// <summary>
    /// Client stubs for the consolidated order remote service; each method comes in deferred,
    /// callback and task forms over one shared caller.
    /// </summary>
    internal  class ConsolidatedOrderService : IConsolidatedOrderService {
      private readonly RemoteMethodCaller getConsolidatedOrderLinkedDocumentsIdsCaller;
      private readonly RemoteMethodCaller saveConsolidatedOrderDocumentCaller;
      private readonly RemoteMethodCaller selectConsolidatedOrderCaller;
      private readonly RemoteMethodCaller selectConsolidatedOrderFieldsCaller;
      private readonly RemoteMethodCaller selectIntegratedOrdersCaller;
     /// <summary>
     /// Argument order registered here must match the object arrays below; date and departmentTo
     /// come first in three of the calls.
     /// </summary>
     internal  ConsolidatedOrderService() {
        getConsolidatedOrderLinkedDocumentsIdsCaller = new RemoteMethodCaller("consolidatedOrder", "getConsolidatedOrderLinkedDocumentsIds");
        getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
        getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("departmentTo", typeof(DepartmentEntity));
        getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("orderBlankId", typeof(System.Nullable<System.Guid>));
        // The two Boolean filters are always sent; includeDeleted adds deleted documents and
        // processedOnly restricts the result by processed status.
        getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("includeDeleted", typeof(System.Boolean));
        getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("processedOnly", typeof(System.Boolean));
        saveConsolidatedOrderDocumentCaller = new RemoteMethodCaller("consolidatedOrder", "saveConsolidatedOrderDocument");
        saveConsolidatedOrderDocumentCaller.AddArg("document", typeof(ConsolidatedOrderDocument));
        // Per the documentation below, deleteOnly removes the document only for the replacing role
        // and has no effect on an ordinary document.
        saveConsolidatedOrderDocumentCaller.AddArg("deleteOnly", typeof(System.Boolean));
        selectConsolidatedOrderCaller = new RemoteMethodCaller("consolidatedOrder", "selectConsolidatedOrder");
        selectConsolidatedOrderCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
        selectConsolidatedOrderCaller.AddArg("departmentTo", typeof(DepartmentEntity));
        selectConsolidatedOrderFieldsCaller = new RemoteMethodCaller("consolidatedOrder", "selectConsolidatedOrderFields");
        selectConsolidatedOrderFieldsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
        selectConsolidatedOrderFieldsCaller.AddArg("departmentTo", typeof(DepartmentEntity));
        // orderBlankId is nullable, so a null value is sent when no order blank filter applies.
        selectConsolidatedOrderFieldsCaller.AddArg("orderBlankId", typeof(System.Nullable<System.Guid>));
        selectIntegratedOrdersCaller = new RemoteMethodCaller("consolidatedOrder", "selectIntegratedOrders");
        selectIntegratedOrdersCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
        selectIntegratedOrdersCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
        // Unlike the other calls, this one takes a date range plus settings for building the
        // consolidated order.
        selectIntegratedOrdersCaller.AddArg("dateSettings", typeof(BusinessDateSettings));
      }
      ///<summary>Выбрать идентификаторы документов, сгруппированные по типам</summary>
      ///<param name="date">Бизнес-день, за который осуществляется выборка документов</param>
      ///<param name="departmentTo">Подразделение, для которого осуществляется выборка документов</param>
      ///<param name="orderBlankId">Идентификатор типового заказа, отсекающий по типовым заказам</param>
      ///<param name="includeDeleted">Флаг необходимости включения удалённых документов</param>
      ///<param name="processedOnly">Признак обработанности документа</param>
      public IServiceMethodCall<Dictionary<DocumentType, List<System.Guid>>> GetConsolidatedOrderLinkedDocumentsIds(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId, 
      System.Boolean includeDeleted, 
      System.Boolean processedOnly) {
        // The result groups document identifiers by DocumentType, so one dictionary entry holds
        // every id of that type.
        return getConsolidatedOrderLinkedDocumentsIdsCaller.CreateCall<Dictionary<DocumentType, List<System.Guid>>>(new object[]{date, departmentTo, orderBlankId, includeDeleted, processedOnly});
      }
      ///<summary>Сохранить/Удалить документ в БРО</summary>
      ///<param name="document">Документ</param>
      ///<param name="deleteOnly">Флаг необходимости удаления документа из БРО (только для роли "Замещает ИФ"). Не влияет на обработку обычного документа</param>
      public IServiceMethodCall<object> SaveConsolidatedOrderDocument(
      ConsolidatedOrderDocument document, 
      System.Boolean deleteOnly) {
        // The result type is object, since the server returns no value for a save; callers only
        // wait for completion or an error.
        return saveConsolidatedOrderDocumentCaller.CreateCall<object>(new object[]{document, deleteOnly});
      }
      ///<summary>Выбор сводных заказов</summary>
      ///<param name="date">Сводный заказ какой даты выбирать</param>
      ///<param name="departmentTo">Сводный заказ какого подразделения выбирать</param>
      public IServiceMethodCall<ConsolidatedOrderDocument> SelectConsolidatedOrder(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo) {
        return selectConsolidatedOrderCaller.CreateCall<ConsolidatedOrderDocument>(new object[]{date, departmentTo});
      }
      ///<summary>Получить информацию строках сводного заказа</summary>
      ///<param name="date">Дата сводного заказа</param>
      ///<param name="departmentTo">Департамент на который оформлен сводный заказ</param>
      ///<param name="orderBlankId">Типовой заказ, в разрезе которого оформлялись строки</param>
      public IServiceMethodCall<List<ConsolidatedOrderField>> SelectConsolidatedOrderFields(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId) {
        return selectConsolidatedOrderFieldsCaller.CreateCall<List<ConsolidatedOrderField>>(new object[]{date, departmentTo, orderBlankId});
      }
      ///<summary>Запрос интегрированных заказов за период</summary>
      ///<param name="dateFrom">Начало периода</param>
      ///<param name="dateTo">Конец периода</param>
      ///<param name="dateSettings">Настройки составления сводного заказа</param>
      public IServiceMethodCall<List<IntegratedProductionOrder>> SelectIntegratedOrders(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo, 
      BusinessDateSettings dateSettings) {
        return selectIntegratedOrdersCaller.CreateCall<List<IntegratedProductionOrder>>(new object[]{dateFrom, dateTo, dateSettings});
      }

      ///<summary>Выбрать идентификаторы документов, сгруппированные по типам</summary>
      ///<param name="date">Бизнес-день, за который осуществляется выборка документов</param>
      ///<param name="departmentTo">Подразделение, для которого осуществляется выборка документов</param>
      ///<param name="orderBlankId">Идентификатор типового заказа, отсекающий по типовым заказам</param>
      ///<param name="includeDeleted">Флаг необходимости включения удалённых документов</param>
      ///<param name="processedOnly">Признак обработанности документа</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetConsolidatedOrderLinkedDocumentsIds(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId, 
      System.Boolean includeDeleted, 
      System.Boolean processedOnly, 
      AsyncErrorHandler errorHandler, 
      Action<Dictionary<DocumentType, List<System.Guid>>> resultHandler
      ) {
        getConsolidatedOrderLinkedDocumentsIdsCaller.CallAsync(new object[]{date, departmentTo, orderBlankId, includeDeleted, processedOnly}, resultHandler, errorHandler);
      }
      ///<summary>Сохранить/Удалить документ в БРО</summary>
      ///<param name="document">Документ</param>
      ///<param name="deleteOnly">Флаг необходимости удаления документа из БРО (только для роли "Замещает ИФ"). Не влияет на обработку обычного документа</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SaveConsolidatedOrderDocument(
      ConsolidatedOrderDocument document, 
      System.Boolean deleteOnly, 
      AsyncErrorHandler errorHandler, 
      Action resultHandler
      ) {
        // The callback form uses a parameterless Action because the save returns no data.
        saveConsolidatedOrderDocumentCaller.CallAsync(new object[]{document, deleteOnly}, resultHandler, errorHandler);
      }
      ///<summary>Выбор сводных заказов</summary>
      ///<param name="date">Сводный заказ какой даты выбирать</param>
      ///<param name="departmentTo">Сводный заказ какого подразделения выбирать</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SelectConsolidatedOrder(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      AsyncErrorHandler errorHandler, 
      Action<ConsolidatedOrderDocument> resultHandler
      ) {
        selectConsolidatedOrderCaller.CallAsync(new object[]{date, departmentTo}, resultHandler, errorHandler);
      }
      ///<summary>Получить информацию строках сводного заказа</summary>
      ///<param name="date">Дата сводного заказа</param>
      ///<param name="departmentTo">Департамент на который оформлен сводный заказ</param>
      ///<param name="orderBlankId">Типовой заказ, в разрезе которого оформлялись строки</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SelectConsolidatedOrderFields(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId, 
      AsyncErrorHandler errorHandler, 
      Action<List<ConsolidatedOrderField>> resultHandler
      ) {
        selectConsolidatedOrderFieldsCaller.CallAsync(new object[]{date, departmentTo, orderBlankId}, resultHandler, errorHandler);
      }
      ///<summary>Запрос интегрированных заказов за период</summary>
      ///<param name="dateFrom">Начало периода</param>
      ///<param name="dateTo">Конец периода</param>
      ///<param name="dateSettings">Настройки составления сводного заказа</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void SelectIntegratedOrders(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo, 
      BusinessDateSettings dateSettings, 
      AsyncErrorHandler errorHandler, 
      Action<List<IntegratedProductionOrder>> resultHandler
      ) {
        selectIntegratedOrdersCaller.CallAsync(new object[]{dateFrom, dateTo, dateSettings}, resultHandler, errorHandler);
      }

      ///<summary>Выбрать идентификаторы документов, сгруппированные по типам</summary>
      ///<param name="date">Бизнес-день, за который осуществляется выборка документов</param>
      ///<param name="departmentTo">Подразделение, для которого осуществляется выборка документов</param>
      ///<param name="orderBlankId">Идентификатор типового заказа, отсекающий по типовым заказам</param>
      ///<param name="includeDeleted">Флаг необходимости включения удалённых документов</param>
      ///<param name="processedOnly">Признак обработанности документа</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<Dictionary<DocumentType, List<System.Guid>>> GetConsolidatedOrderLinkedDocumentsIds(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId, 
      System.Boolean includeDeleted, 
      System.Boolean processedOnly, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        // Task form; a null requestTimeout means no internal timeout, and asyncState is passed
        // through with the call.
        return getConsolidatedOrderLinkedDocumentsIdsCaller.Call<Dictionary<DocumentType, List<System.Guid>>>(new object[]{date, departmentTo, orderBlankId, includeDeleted, processedOnly}, asyncState, requestTimeout);
      }
      ///<summary>Сохранить/Удалить документ в БРО</summary>
      ///<param name="document">Документ</param>
      ///<param name="deleteOnly">Флаг необходимости удаления документа из БРО (только для роли "Замещает ИФ"). Не влияет на обработку обычного документа</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<object> SaveConsolidatedOrderDocument(
      ConsolidatedOrderDocument document, 
      System.Boolean deleteOnly, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return saveConsolidatedOrderDocumentCaller.Call<object>(new object[]{document, deleteOnly}, asyncState, requestTimeout);
      }
      ///<summary>Выбор сводных заказов</summary>
      ///<param name="date">Сводный заказ какой даты выбирать</param>
      ///<param name="departmentTo">Сводный заказ какого подразделения выбирать</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<ConsolidatedOrderDocument> SelectConsolidatedOrder(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return selectConsolidatedOrderCaller.Call<ConsolidatedOrderDocument>(new object[]{date, departmentTo}, asyncState, requestTimeout);
      }
      ///<summary>Получить информацию строках сводного заказа</summary>
      ///<param name="date">Дата сводного заказа</param>
      ///<param name="departmentTo">Департамент на который оформлен сводный заказ</param>
      ///<param name="orderBlankId">Типовой заказ, в разрезе которого оформлялись строки</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<List<ConsolidatedOrderField>> SelectConsolidatedOrderFields(
      System.Nullable<System.DateTime> date, 
      DepartmentEntity departmentTo, 
      System.Nullable<System.Guid> orderBlankId, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return selectConsolidatedOrderFieldsCaller.Call<List<ConsolidatedOrderField>>(new object[]{date, departmentTo, orderBlankId}, asyncState, requestTimeout);
      }
      ///<summary>Запрос интегрированных заказов за период</summary>
      ///<param name="dateFrom">Начало периода</param>
      ///<param name="dateTo">Конец периода</param>
      ///<param name="dateSettings">Настройки составления сводного заказа</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<List<IntegratedProductionOrder>> SelectIntegratedOrders(
      System.Nullable<System.DateTime> dateFrom, 
      System.Nullable<System.DateTime> dateTo, 
      BusinessDateSettings dateSettings, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return selectIntegratedOrdersCaller.Call<List<IntegratedProductionOrder>>(new object[]{dateFrom, dateTo, dateSettings}, asyncState, requestTimeout);
      }
    }
}
