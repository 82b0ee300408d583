/*
 * Declares the client contract for recording export and connection events and for reading sales,
 * payment, session-close and user-journal events. It also saves journal presets and payment
 * transactions. Every operation appears in three matching blocks: a deferred IServiceMethodCall, a
 * callback form taking AsyncErrorHandler and a result Action, and a Task form taking asyncState
 * and an optional requestTimeout. Operations without a result use object as the call and Task type
 * and a parameterless Action as the callback, and any change to an operation must be made in all
 * three blocks with the same leading parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	public interface IEventsService {

        /// <summary>
        /// The three Create...Event methods send an export path, or an outcome flag with a comment,
        /// and get no data back.
        /// </summary>
        IServiceMethodCall<object> CreateExportedTo1CEvent(string path);

        /// <summary>
        /// success is a nullable bool, so a caller can send true, false or no value.
        /// </summary>
        IServiceMethodCall<object> CreateExportedToKUTZUPEvent(bool? success, string comment);

        IServiceMethodCall<object> CreateExportedToStoreHouseEvent(string exportPath);

        IServiceMethodCall<object> FireGetConnectionCode(AgentDevice device);

        /// <summary>
        /// Keyed by order ids, like GetItemSaleEvents and GetOrderEvents, while the BySessions and
        /// payment queries take session ids. Both are List&lt;Guid&gt;, so passing the wrong kind
        /// of id list still compiles.
        /// </summary>
        IServiceMethodCall<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds);

        /// <summary>
        /// Takes one nullable session id and returns a single event, while GetCloseSessionEvents
        /// returns a list filtered by dates, groups and departments.
        /// </summary>
        IServiceMethodCall<CloseSessionEvent> GetCloseEventBySessionId(Guid? session);

        /// <summary>
        /// Both date bounds are nullable. Departments come as an ICollection here, but
        /// GetUserEventsList takes them as a HashSet.
        /// </summary>
        IServiceMethodCall<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments);

        IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds);

        IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds);

        /// <summary>
        /// The Extended variants add one bool after the same id list; the plain variants send no
        /// such flag.
        /// </summary>
        IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes);

        IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes);

        /// <summary>
        /// GetOrderEvents and GetOrderPaymentAndTransactionsAndPayInOutEvents share the
        /// OrderAndSessionDto result but differ in key: the first takes order ids, the second
        /// session ids.
        /// </summary>
        IServiceMethodCall<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds);

        IServiceMethodCall<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds);

        IServiceMethodCall<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds);

        /// <summary>
        /// The only query here that takes an ICollection&lt;Guid&gt; rather than a List. It returns
        /// a Dictionary keyed by Guid, with a collection of transactions as each value.
        /// </summary>
        IServiceMethodCall<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds);

        IServiceMethodCall<SessionFullReport> GetSessionFullReport(Guid? sessionId);

        IServiceMethodCall<ICollection<EventAttributeMetadata>> GetUserEventAttributes();

        IServiceMethodCall<ICollection<EventGroupMetadata>> GetUserEventGroups();

        IServiceMethodCall<ICollection<EventTypeMetadata>> GetUserEventTypes();

        /// <summary>
        /// Has the widest filter set: nullable time bounds, sets of departments and event-type
        /// strings, a severity, and a map from field name to value. The map holds object values, so
        /// their types are not checked by the signature.
        /// </summary>
        IServiceMethodCall<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues);

        /// <summary>
        /// Presets are sent wrapped in ByValue, while UpdateOrderPaymentTransactions sends its
        /// transactions unwrapped; neither returns data.
        /// </summary>
        IServiceMethodCall<object> UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList);

        IServiceMethodCall<object> UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions);

        /// <summary>
        /// Callback forms return void, so the outcome reaches the caller only through the two
        /// handlers passed last.
        /// </summary>
        void CreateExportedTo1CEvent(string path, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateExportedToKUTZUPEvent(bool? success, string comment, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateExportedToStoreHouseEvent(string exportPath, AsyncErrorHandler errorHandler, Action resultHandler);

        void FireGetConnectionCode(AgentDevice device, AsyncErrorHandler errorHandler, Action resultHandler);

        void GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<BanquetDeliveryDishesReportInfo> resultHandler);

        void GetCloseEventBySessionId(Guid? session, AsyncErrorHandler errorHandler, Action<CloseSessionEvent> resultHandler);

        void GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<CloseSessionEvent>> resultHandler);

        void GetItemSaleEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler);

        void GetItemSaleEventsBySessions(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler);

        void GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler);

        void GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler);

        void GetOrderEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler);

        void GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler);

        void GetOrderPaymentEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<OrderPaymentEvent>> resultHandler);

        void GetOrderPaymentTransactions(ICollection<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> resultHandler);

        void GetSessionFullReport(Guid? sessionId, AsyncErrorHandler errorHandler, Action<SessionFullReport> resultHandler);

        void GetUserEventAttributes(AsyncErrorHandler errorHandler, Action<ICollection<EventAttributeMetadata>> resultHandler);

        void GetUserEventGroups(AsyncErrorHandler errorHandler, Action<ICollection<EventGroupMetadata>> resultHandler);

        void GetUserEventTypes(AsyncErrorHandler errorHandler, Action<ICollection<EventTypeMetadata>> resultHandler);

        void GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, AsyncErrorHandler errorHandler, Action<List<UserEvent>> resultHandler);

        void UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Task forms add asyncState after the operation's own arguments. Because asyncState is
        /// required, CreateExportedTo1CEvent(path, state) resolves to this form, while
        /// CreateExportedTo1CEvent(path) picks the deferred call object.
        /// </summary>
        Task<object> CreateExportedTo1CEvent(string path, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> CreateExportedToKUTZUPEvent(bool? success, string comment, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> CreateExportedToStoreHouseEvent(string exportPath, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> FireGetConnectionCode(AgentDevice device, object asyncState, TimeSpan? requestTimeout = null);
        Task<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<CloseSessionEvent> GetCloseEventBySessionId(Guid? session, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null);
        Task<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<SessionFullReport> GetSessionFullReport(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<EventAttributeMetadata>> GetUserEventAttributes(object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<EventGroupMetadata>> GetUserEventGroups(object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<EventTypeMetadata>> GetUserEventTypes(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Takes eight parameters: the six filters of GetUserEventsList, then asyncState, then the
        /// optional timeout.
        /// </summary>
        Task<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions, object asyncState, TimeSpan? requestTimeout = null);
    }
}
