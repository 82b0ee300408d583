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
    ///<summary>Предоставляет данные прайс-листа для синхронизации</summary>
  internal  class PriceListUpdateService : IPriceListUpdateService {
      /// <summary>
      /// Two of these callers register identical argument lists; the Flushed variant differs only
      /// in the remote method it targets.
      /// </summary>
      private readonly RemoteMethodCaller getPriceListUpdateCaller;
      private readonly RemoteMethodCaller getPriceListUpdateByKnownRevisionsCaller;
      private readonly RemoteMethodCaller getPriceListUpdateFlushedCaller;
     /// <summary>
     /// The argument order registered here must match the object arrays in every overload below,
     /// including the position of the three HashSet arguments.
     /// </summary>
     internal  PriceListUpdateService() {
        getPriceListUpdateCaller = new RemoteMethodCaller("priceLists", "getPriceListUpdate");
        // The revision is a non-nullable Int32, so a value is always sent; the sync assumes the
        // database does not change during synchronisation, per the documentation below.
        getPriceListUpdateCaller.AddArg("knownRevision", typeof(System.Int32));
        getPriceListUpdateCaller.AddArg("knownDay", typeof(System.Nullable<System.DateTime>));
        getPriceListUpdateCaller.AddArg("targetDay", typeof(System.Nullable<System.DateTime>));
        getPriceListUpdateCaller.AddArg("includeNextPrices", typeof(System.Boolean));
        // Per the documentation below, an empty departments set means all departments are
        // returned, not none.
        getPriceListUpdateCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
        getPriceListUpdateCaller.AddArg("products", typeof(HashSet<Product>));
        // Schedules are passed as identifiers only and, per the documentation below, do not affect
        // prices of the last date.
        getPriceListUpdateCaller.AddArg("schedules", typeof(HashSet<System.Guid>));
        getPriceListUpdateByKnownRevisionsCaller = new RemoteMethodCaller("priceLists", "getPriceListUpdateByKnownRevisions");
        // Revisions are keyed by date, so each date can carry its own known revision; duplicate
        // dates cannot occur in a Dictionary.
        getPriceListUpdateByKnownRevisionsCaller.AddArg("knownRevisionsByDates", typeof(Dictionary<System.DateTime, System.Int32>));
        getPriceListUpdateByKnownRevisionsCaller.AddArg("knownDepartments", typeof(HashSet<DepartmentEntity>));
        // This call registers the same seven arguments as getPriceListUpdate, so the two argument
        // lists must be changed together.
        getPriceListUpdateFlushedCaller = new RemoteMethodCaller("priceLists", "getPriceListUpdateFlushed");
        getPriceListUpdateFlushedCaller.AddArg("knownRevision", typeof(System.Int32));
        getPriceListUpdateFlushedCaller.AddArg("knownDay", typeof(System.Nullable<System.DateTime>));
        getPriceListUpdateFlushedCaller.AddArg("targetDay", typeof(System.Nullable<System.DateTime>));
        getPriceListUpdateFlushedCaller.AddArg("includeNextPrices", typeof(System.Boolean));
        getPriceListUpdateFlushedCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
        getPriceListUpdateFlushedCaller.AddArg("products", typeof(HashSet<Product>));
        getPriceListUpdateFlushedCaller.AddArg("schedules", typeof(HashSet<System.Guid>));
      }
      ///<summary>Метод получения обновлений прайс-листов с переданной версии</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>
      public IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdate(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules) {
        // Deferred form: the call is only created here and not sent.
        return getPriceListUpdateCaller.CreateCall<PriceListUpdateDto>(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules});
      }
      ///<summary>Получает обновления прайс-листов с указанными известными версиями. Нужна для независимого обновления списка подразделений в брони.</summary>
      ///<param name="knownRevisionsByDates">известные версии прайс-листов с указанными датами</param>
      ///<param name="knownDepartments">подразделения, кэшированные на сервисе</param>
      public IServiceMethodCall<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(
      Dictionary<System.DateTime, System.Int32> knownRevisionsByDates, 
      HashSet<DepartmentEntity> knownDepartments) {
        // Returns a list with one update per entry rather than a single update, unlike the other
        // two methods.
        return getPriceListUpdateByKnownRevisionsCaller.CreateCall<List<PriceListUpdateDto>>(new object[]{knownRevisionsByDates, knownDepartments});
      }
      ///<summary>Метод получения обновлений прайс-листов с переданной версии, при котором обязательно возвращается хотя бы первая порция прайс-листов даже в случае пустых обновлений</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>
      public IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdateFlushed(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules) {
        // Per its summary, this variant returns at least the first batch of price lists even when
        // there are no updates.
        return getPriceListUpdateFlushedCaller.CreateCall<PriceListUpdateDto>(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules});
      }

      ///<summary>Метод получения обновлений прайс-листов с переданной версии</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetPriceListUpdate(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules, 
      AsyncErrorHandler errorHandler, 
      Action<PriceListUpdateDto> resultHandler
      ) {
        // The callback form delivers the result only through resultHandler; failures go to
        // errorHandler.
        getPriceListUpdateCaller.CallAsync(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules}, resultHandler, errorHandler);
      }
      ///<summary>Получает обновления прайс-листов с указанными известными версиями. Нужна для независимого обновления списка подразделений в брони.</summary>
      ///<param name="knownRevisionsByDates">известные версии прайс-листов с указанными датами</param>
      ///<param name="knownDepartments">подразделения, кэшированные на сервисе</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetPriceListUpdateByKnownRevisions(
      Dictionary<System.DateTime, System.Int32> knownRevisionsByDates, 
      HashSet<DepartmentEntity> knownDepartments, 
      AsyncErrorHandler errorHandler, 
      Action<List<PriceListUpdateDto>> resultHandler
      ) {
        getPriceListUpdateByKnownRevisionsCaller.CallAsync(new object[]{knownRevisionsByDates, knownDepartments}, resultHandler, errorHandler);
      }
      ///<summary>Метод получения обновлений прайс-листов с переданной версии, при котором обязательно возвращается хотя бы первая порция прайс-листов даже в случае пустых обновлений</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void GetPriceListUpdateFlushed(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules, 
      AsyncErrorHandler errorHandler, 
      Action<PriceListUpdateDto> resultHandler
      ) {
        getPriceListUpdateFlushedCaller.CallAsync(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules}, resultHandler, errorHandler);
      }

      ///<summary>Метод получения обновлений прайс-листов с переданной версии</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<PriceListUpdateDto> GetPriceListUpdate(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        // Task form: a null requestTimeout sends the request with no internal timeout.
        return getPriceListUpdateCaller.Call<PriceListUpdateDto>(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules}, asyncState, requestTimeout);
      }
      ///<summary>Получает обновления прайс-листов с указанными известными версиями. Нужна для независимого обновления списка подразделений в брони.</summary>
      ///<param name="knownRevisionsByDates">известные версии прайс-листов с указанными датами</param>
      ///<param name="knownDepartments">подразделения, кэшированные на сервисе</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(
      Dictionary<System.DateTime, System.Int32> knownRevisionsByDates, 
      HashSet<DepartmentEntity> knownDepartments, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return getPriceListUpdateByKnownRevisionsCaller.Call<List<PriceListUpdateDto>>(new object[]{knownRevisionsByDates, knownDepartments}, asyncState, requestTimeout);
      }
      ///<summary>Метод получения обновлений прайс-листов с переданной версии, при котором обязательно возвращается хотя бы первая порция прайс-листов даже в случае пустых обновлений</summary>
      ///<param name="knownRevision">Наибольшая из известных версий базы. Подразумевается, что в процессе синхронизации изменений базы не происходит, в противном случае могут получиться ошибки обновления данных</param>
      ///<param name="knownDay">Прайс-лист, до которого клиенту доступны обновления, или null, если все обновления прошли</param>
      ///<param name="targetDay">Прайс-лист, выбранный для обновления</param>
      ///<param name="includeNextPrices">Указывает, следует ли обновлять цены следующих дат</param>
      ///<param name="departments">Список импортируемых броням подразделений. Если список пуст, то отдаем все</param>
      ///<param name="products">Продукты, для которых необходимо обновить цены</param>
      ///<param name="schedules">Графики доставки, для которых нужно обновить цены. Не влияют на цены последней даты</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<PriceListUpdateDto> GetPriceListUpdateFlushed(
      System.Int32 knownRevision, 
      System.Nullable<System.DateTime> knownDay, 
      System.Nullable<System.DateTime> targetDay, 
      System.Boolean includeNextPrices, 
      HashSet<DepartmentEntity> departments, 
      HashSet<Product> products, 
      HashSet<System.Guid> schedules, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        return getPriceListUpdateFlushedCaller.Call<PriceListUpdateDto>(new object[]{knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules}, asyncState, requestTimeout);
      }
    }
}
