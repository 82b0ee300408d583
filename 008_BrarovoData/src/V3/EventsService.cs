/*
 * Exposes a set of event-related server operations, each reachable in three styles: as a prepared
 * IServiceMethodCall object, as a callback-driven call with result and error handlers, or as a
 * Task with an async state and an optional request timeout. The constructor builds one
 * RemoteMethodCaller per operation under the shared service name and registers each argument's
 * name and declared type in order. Every public method then packs its parameters into an object
 * array in that same registration order and hands it to the matching caller, so the three
 * overloads of an operation share one caller instance. No other state is kept, and the class does
 * no validation or transformation of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3 {
	/// <summary>
	/// Implements IEventsService purely by delegation: every member is a one-line forward to one of
	/// the readonly callers below, so any behaviour beyond packing arguments belongs to the
	/// callers, not to this class.
	/// </summary>
	internal class EventsService : IEventsService {
		/// <summary>
		/// Passed as the first constructor argument of every caller and paired there with a
		/// per-operation method name.
		/// </summary>
		private const string ServiceName = "EventsService";

		/// <summary>
		/// One caller per operation, created once in the constructor and reused by the
		/// IServiceMethodCall, callback and Task overloads of that operation; because the fields
		/// are readonly, a caller cannot be replaced after construction, so any argument change has
		/// to be made in the constructor.
		/// </summary>
		private readonly RemoteMethodCaller createExportedTo1CEventCaller;
		private readonly RemoteMethodCaller createExportedToKUTZUPEventCaller;
		private readonly RemoteMethodCaller createExportedToStoreHouseEventCaller;
		private readonly RemoteMethodCaller fireGetConnectionCodeCaller;
		private readonly RemoteMethodCaller getBanquetDeliveryDishesReportInfoCaller;
		private readonly RemoteMethodCaller getCloseEventBySessionIdCaller;
		private readonly RemoteMethodCaller getCloseSessionEventsCaller;
		private readonly RemoteMethodCaller getItemSaleEventsCaller;
		private readonly RemoteMethodCaller getItemSaleEventsBySessionsCaller;
		private readonly RemoteMethodCaller getItemSaleEventsBySessionsExtendedCaller;
		private readonly RemoteMethodCaller getItemSaleEventsExtendedCaller;
		private readonly RemoteMethodCaller getOrderEventsCaller;
		/// <summary>
		/// Its result type is the same OrderAndSessionDto as getOrderEventsCaller, but its argument
		/// is a list of session ids rather than order ids.
		/// </summary>
		private readonly RemoteMethodCaller getOrderPaymentAndTransactionsAndPayInOutEventsCaller;
		private readonly RemoteMethodCaller getOrderPaymentEventsCaller;
		/// <summary>
		/// The only caller whose session-id argument is declared as ICollection&lt;Guid&gt; instead
		/// of List&lt;Guid&gt;; its result is a dictionary keyed by Guid.
		/// </summary>
		private readonly RemoteMethodCaller getOrderPaymentTransactionsCaller;
		private readonly RemoteMethodCaller getSessionFullReportCaller;
		private readonly RemoteMethodCaller getUserEventAttributesCaller;
		private readonly RemoteMethodCaller getUserEventGroupsCaller;
		private readonly RemoteMethodCaller getUserEventTypesCaller;
		private readonly RemoteMethodCaller getUserEventsListCaller;
		/// <summary>
		/// The two update callers here, like the three create callers and
		/// fireGetConnectionCodeCaller, lead to methods whose result type is object or a plain
		/// Action, so callers get no typed value back from them.
		/// </summary>
		private readonly RemoteMethodCaller updateEventsJournalPresetsCaller;
		private readonly RemoteMethodCaller updateOrderPaymentTransactionsCaller;

		/// <summary>
		/// Registers, for each caller, argument names and types in the exact order the public
		/// methods later place values in their object arrays; for example,
		/// createExportedToKUTZUPEvent registers success then comment, and every overload passes {
		/// success, comment }. Values are passed only by position, so any change to a registration
		/// has to be matched in all three arrays for that operation.
		/// </summary>
		internal EventsService() {
			createExportedTo1CEventCaller = new RemoteMethodCaller(ServiceName, "createExportedTo1CEvent");
			createExportedTo1CEventCaller.AddArg("path", typeof(string));

			createExportedToKUTZUPEventCaller = new RemoteMethodCaller(ServiceName, "createExportedToKUTZUPEvent");
			// Declared as bool? so null can be sent: a null success boxes to a null reference in
			// the object array, while true or false box to a bool.
			createExportedToKUTZUPEventCaller.AddArg("success", typeof(bool?));
			createExportedToKUTZUPEventCaller.AddArg("comment", typeof(string));

			createExportedToStoreHouseEventCaller = new RemoteMethodCaller(ServiceName, "createExportedToStoreHouseEvent");
			createExportedToStoreHouseEventCaller.AddArg("exportPath", typeof(string));

			fireGetConnectionCodeCaller = new RemoteMethodCaller(ServiceName, "fireGetConnectionCode");
			fireGetConnectionCodeCaller.AddArg("device", typeof(AgentDevice));

			getBanquetDeliveryDishesReportInfoCaller = new RemoteMethodCaller(ServiceName, "getBanquetDeliveryDishesReportInfo");
			getBanquetDeliveryDishesReportInfoCaller.AddArg("orderIds", typeof(List<Guid>));

			getCloseEventBySessionIdCaller = new RemoteMethodCaller(ServiceName, "getCloseEventBySessionId");
			// Nullable Guid, so a null session reaches the array as a null reference rather than
			// as Guid.Empty.
			getCloseEventBySessionIdCaller.AddArg("session", typeof(Guid?));

			getCloseSessionEventsCaller = new RemoteMethodCaller(ServiceName, "getCloseSessionEvents");
			// Both bounds are nullable and either may be passed as null; the four arguments are
			// registered in the order fromDate, toDate, groups, departments.
			getCloseSessionEventsCaller.AddArg("fromDate", typeof(DateTime?));
			getCloseSessionEventsCaller.AddArg("toDate", typeof(DateTime?));
			getCloseSessionEventsCaller.AddArg("groups", typeof(ICollection<Group>));
			getCloseSessionEventsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));

			getItemSaleEventsCaller = new RemoteMethodCaller(ServiceName, "getItemSaleEvents");
			getItemSaleEventsCaller.AddArg("orderIds", typeof(List<Guid>));

			getItemSaleEventsBySessionsCaller = new RemoteMethodCaller(ServiceName, "getItemSaleEventsBySessions");
			getItemSaleEventsBySessionsCaller.AddArg("sessionIds", typeof(List<Guid>));

			getItemSaleEventsBySessionsExtendedCaller = new RemoteMethodCaller(ServiceName, "getItemSaleEventsBySessionsExtended");
			getItemSaleEventsBySessionsExtendedCaller.AddArg("sessionIds", typeof(List<Guid>));
			// A non-nullable bool, unlike the bool? of the KUTZUP caller, so this flag is always
			// sent as a boxed true or false.
			getItemSaleEventsBySessionsExtendedCaller.AddArg("ignoreDeletionStatusForStornedDishes", typeof(bool));

			getItemSaleEventsExtendedCaller = new RemoteMethodCaller(ServiceName, "getItemSaleEventsExtended");
			getItemSaleEventsExtendedCaller.AddArg("orderIds", typeof(List<Guid>));
			getItemSaleEventsExtendedCaller.AddArg("ignoreDeletionStatusForStornedDishes", typeof(bool));

			getOrderEventsCaller = new RemoteMethodCaller(ServiceName, "getOrderEvents");
			getOrderEventsCaller.AddArg("orderIds", typeof(List<Guid>));

			getOrderPaymentAndTransactionsAndPayInOutEventsCaller = new RemoteMethodCaller(ServiceName, "getOrderPaymentAndTransactionsAndPayInOutEvents");
			getOrderPaymentAndTransactionsAndPayInOutEventsCaller.AddArg("sessionIds", typeof(List<Guid>));

			getOrderPaymentEventsCaller = new RemoteMethodCaller(ServiceName, "getOrderPaymentEvents");
			getOrderPaymentEventsCaller.AddArg("sessionIds", typeof(List<Guid>));

			getOrderPaymentTransactionsCaller = new RemoteMethodCaller(ServiceName, "getOrderPaymentTransactions");
			// Registered as ICollection<Guid>, matching the parameter type of
			// GetOrderPaymentTransactions, whereas the other session-id callers use List<Guid>.
			getOrderPaymentTransactionsCaller.AddArg("sessionIds", typeof(ICollection<Guid>));

			getSessionFullReportCaller = new RemoteMethodCaller(ServiceName, "getSessionFullReport");
			getSessionFullReportCaller.AddArg("sessionId", typeof(Guid?));

			// No AddArg calls follow for this caller or the next two, so their methods pass an
			// empty object array.
			getUserEventAttributesCaller = new RemoteMethodCaller(ServiceName, "getUserEventAttributes");

			getUserEventGroupsCaller = new RemoteMethodCaller(ServiceName, "getUserEventGroups");

			getUserEventTypesCaller = new RemoteMethodCaller(ServiceName, "getUserEventTypes");

			getUserEventsListCaller = new RemoteMethodCaller(ServiceName, "getUserEventsList");
			getUserEventsListCaller.AddArg("fromTime", typeof(DateTime?));
			getUserEventsListCaller.AddArg("toTime", typeof(DateTime?));
			// Departments and event types arrive as HashSets, so the values passed can hold no
			// duplicates under each set's equality comparer.
			getUserEventsListCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			getUserEventsListCaller.AddArg("eventTypes", typeof(HashSet<string>));
			getUserEventsListCaller.AddArg("eventSeverity", typeof(UserEventSeverity));
			// fieldValues, a string-keyed dictionary of arbitrary object values, is the sixth and
			// last argument and sits at index 5 of every GetUserEventsList array.
			getUserEventsListCaller.AddArg("fieldValues", typeof(Dictionary<string, object>));

			updateEventsJournalPresetsCaller = new RemoteMethodCaller(ServiceName, "updateEventsJournalPresets");
			// The list holds ByValue<EventsJournalPreset> wrappers rather than presets directly,
			// and is declared with the same type as the UpdateEventsJournalPresets parameter.
			updateEventsJournalPresetsCaller.AddArg("presetsList", typeof(List<ByValue<EventsJournalPreset>>));

			updateOrderPaymentTransactionsCaller = new RemoteMethodCaller(ServiceName, "updateOrderPaymentTransactions");
			// The transactions collection is registered as ICollection<OrderPaymentTransaction>,
			// the same type GetOrderPaymentTransactions returns as its dictionary values.
			updateOrderPaymentTransactionsCaller.AddArg("paymentTransactions", typeof(ICollection<OrderPaymentTransaction>));
		}

		/// <summary>
		/// First of three styles: CreateCall receives only the argument array and returns an
		/// IServiceMethodCall for the operation, taking no handlers or timeout; operations with no
		/// typed result use object as T.
		/// </summary>
		public IServiceMethodCall<object> CreateExportedTo1CEvent(string path) {
			return createExportedTo1CEventCaller.CreateCall<object>(new object[] { path });
		}

		/// <summary>
		/// The nullable success is boxed into the array as it is, so null stays null, and comment
		/// follows it in second position.
		/// </summary>
		public IServiceMethodCall<object> CreateExportedToKUTZUPEvent(bool? success, string comment) {
			return createExportedToKUTZUPEventCaller.CreateCall<object>(new object[] { success, comment });
		}

		public IServiceMethodCall<object> CreateExportedToStoreHouseEvent(string exportPath) {
			return createExportedToStoreHouseEventCaller.CreateCall<object>(new object[] { exportPath });
		}

		public IServiceMethodCall<object> FireGetConnectionCode(AgentDevice device) {
			return fireGetConnectionCodeCaller.CreateCall<object>(new object[] { device });
		}

		public IServiceMethodCall<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds) {
			return getBanquetDeliveryDishesReportInfoCaller.CreateCall<BanquetDeliveryDishesReportInfo>(new object[] { orderIds });
		}

		public IServiceMethodCall<CloseSessionEvent> GetCloseEventBySessionId(Guid? session) {
			return getCloseEventBySessionIdCaller.CreateCall<CloseSessionEvent>(new object[] { session });
		}

		/// <summary>
		/// Collections go into the array by reference as given; this method neither copies nor
		/// checks them, whether null or empty.
		/// </summary>
		public IServiceMethodCall<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments) {
			return getCloseSessionEventsCaller.CreateCall<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments });
		}

		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds) {
			return getItemSaleEventsCaller.CreateCall<List<ItemSaleEvent>>(new object[] { orderIds });
		}

		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds) {
			return getItemSaleEventsBySessionsCaller.CreateCall<List<ItemSaleEvent>>(new object[] { sessionIds });
		}

		/// <summary>
		/// The array holds the List&lt;Guid&gt; (or null) at index 0 and the boxed bool flag at
		/// index 1.
		/// </summary>
		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes) {
			return getItemSaleEventsBySessionsExtendedCaller.CreateCall<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes });
		}

		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes) {
			return getItemSaleEventsExtendedCaller.CreateCall<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes });
		}

		public IServiceMethodCall<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds) {
			return getOrderEventsCaller.CreateCall<OrderAndSessionDto>(new object[] { orderIds });
		}

		public IServiceMethodCall<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds) {
			return getOrderPaymentAndTransactionsAndPayInOutEventsCaller.CreateCall<OrderAndSessionDto>(new object[] { sessionIds });
		}

		public IServiceMethodCall<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds) {
			return getOrderPaymentEventsCaller.CreateCall<List<OrderPaymentEvent>>(new object[] { sessionIds });
		}

		/// <summary>
		/// The result maps each Guid key to a collection of OrderPaymentTransaction; the same
		/// generic argument appears in the CreateCall, CallAsync and Call forms of this operation.
		/// </summary>
		public IServiceMethodCall<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds) {
			return getOrderPaymentTransactionsCaller.CreateCall<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds });
		}

		public IServiceMethodCall<SessionFullReport> GetSessionFullReport(Guid? sessionId) {
			return getSessionFullReportCaller.CreateCall<SessionFullReport>(new object[] { sessionId });
		}

		/// <summary>
		/// Passes an empty array because this caller was given no arguments in the constructor.
		/// </summary>
		public IServiceMethodCall<ICollection<EventAttributeMetadata>> GetUserEventAttributes() {
			return getUserEventAttributesCaller.CreateCall<ICollection<EventAttributeMetadata>>(new object[0]);
		}

		public IServiceMethodCall<ICollection<EventGroupMetadata>> GetUserEventGroups() {
			return getUserEventGroupsCaller.CreateCall<ICollection<EventGroupMetadata>>(new object[0]);
		}

		public IServiceMethodCall<ICollection<EventTypeMetadata>> GetUserEventTypes() {
			return getUserEventTypesCaller.CreateCall<ICollection<EventTypeMetadata>>(new object[0]);
		}

		/// <summary>
		/// Six values in registration order: fromTime, toTime, departments, eventTypes,
		/// eventSeverity, fieldValues.
		/// </summary>
		public IServiceMethodCall<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues) {
			return getUserEventsListCaller.CreateCall<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues });
		}

		/// <summary>
		/// Returns IServiceMethodCall&lt;object&gt;, because this update gives no typed value back
		/// to its caller.
		/// </summary>
		public IServiceMethodCall<object> UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList) {
			return updateEventsJournalPresetsCaller.CreateCall<object>(new object[] { presetsList });
		}

		public IServiceMethodCall<object> UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions) {
			return updateOrderPaymentTransactionsCaller.CreateCall<object>(new object[] { paymentTransactions });
		}

		/// <summary>
		/// Second style: CallAsync receives the same argument array plus the handlers, and this
		/// method returns nothing, so its outcome can reach the caller only through the handlers or
		/// an exception. The handlers are passed on as resultHandler then errorHandler, the reverse
		/// of this method's parameter order, and casting null to IDeserializationContext gives the
		/// null literal a definite type when the call is resolved.
		/// </summary>
		public void CreateExportedTo1CEvent(string path, AsyncErrorHandler errorHandler, Action resultHandler) {
			createExportedTo1CEventCaller.CallAsync(new object[] { path }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Uses the non-generic CallAsync because resultHandler is a plain Action with no result
		/// value; the typed operations below call CallAsync&lt;T&gt; instead.
		/// </summary>
		public void CreateExportedToKUTZUPEvent(bool? success, string comment, AsyncErrorHandler errorHandler, Action resultHandler) {
			createExportedToKUTZUPEventCaller.CallAsync(new object[] { success, comment }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void CreateExportedToStoreHouseEvent(string exportPath, AsyncErrorHandler errorHandler, Action resultHandler) {
			createExportedToStoreHouseEventCaller.CallAsync(new object[] { exportPath }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void FireGetConnectionCode(AgentDevice device, AsyncErrorHandler errorHandler, Action resultHandler) {
			fireGetConnectionCodeCaller.CallAsync(new object[] { device }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Generic CallAsync&lt;T&gt; with T equal to the Action's type argument, so the result
		/// handler receives a BanquetDeliveryDishesReportInfo.
		/// </summary>
		public void GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<BanquetDeliveryDishesReportInfo> resultHandler) {
			getBanquetDeliveryDishesReportInfoCaller.CallAsync<BanquetDeliveryDishesReportInfo>(new object[] { orderIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetCloseEventBySessionId(Guid? session, AsyncErrorHandler errorHandler, Action<CloseSessionEvent> resultHandler) {
			getCloseEventBySessionIdCaller.CallAsync<CloseSessionEvent>(new object[] { session }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Builds the same four-value array as the IServiceMethodCall form, so both routes pass
		/// identical arguments for identical inputs.
		/// </summary>
		public void GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<CloseSessionEvent>> resultHandler) {
			getCloseSessionEventsCaller.CallAsync<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetItemSaleEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler) {
			getItemSaleEventsCaller.CallAsync<List<ItemSaleEvent>>(new object[] { orderIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetItemSaleEventsBySessions(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler) {
			getItemSaleEventsBySessionsCaller.CallAsync<List<ItemSaleEvent>>(new object[] { sessionIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// The flag is boxed into index 1 just as in the IServiceMethodCall and Task forms; only
		/// the handlers differ.
		/// </summary>
		public void GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler) {
			getItemSaleEventsBySessionsExtendedCaller.CallAsync<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler) {
			getItemSaleEventsExtendedCaller.CallAsync<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetOrderEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler) {
			getOrderEventsCaller.CallAsync<OrderAndSessionDto>(new object[] { orderIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler) {
			getOrderPaymentAndTransactionsAndPayInOutEventsCaller.CallAsync<OrderAndSessionDto>(new object[] { sessionIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetOrderPaymentEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<OrderPaymentEvent>> resultHandler) {
			getOrderPaymentEventsCaller.CallAsync<List<OrderPaymentEvent>>(new object[] { sessionIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// The result handler takes the whole dictionary of transactions per Guid in a single
		/// invocation argument.
		/// </summary>
		public void GetOrderPaymentTransactions(ICollection<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> resultHandler) {
			getOrderPaymentTransactionsCaller.CallAsync<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetSessionFullReport(Guid? sessionId, AsyncErrorHandler errorHandler, Action<SessionFullReport> resultHandler) {
			getSessionFullReportCaller.CallAsync<SessionFullReport>(new object[] { sessionId }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Empty argument array, as with the other two metadata operations; only the handlers are
		/// supplied.
		/// </summary>
		public void GetUserEventAttributes(AsyncErrorHandler errorHandler, Action<ICollection<EventAttributeMetadata>> resultHandler) {
			getUserEventAttributesCaller.CallAsync<ICollection<EventAttributeMetadata>>(new object[0], resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetUserEventGroups(AsyncErrorHandler errorHandler, Action<ICollection<EventGroupMetadata>> resultHandler) {
			getUserEventGroupsCaller.CallAsync<ICollection<EventGroupMetadata>>(new object[0], resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void GetUserEventTypes(AsyncErrorHandler errorHandler, Action<ICollection<EventTypeMetadata>> resultHandler) {
			getUserEventTypesCaller.CallAsync<ICollection<EventTypeMetadata>>(new object[0], resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Of the eight parameters, only the first six go into the array; the two handlers are
		/// passed separately after it.
		/// </summary>
		public void GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, AsyncErrorHandler errorHandler, Action<List<UserEvent>> resultHandler) {
			getUserEventsListCaller.CallAsync<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Non-generic CallAsync again, since the update reports completion through a plain Action
		/// with no value.
		/// </summary>
		public void UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList, AsyncErrorHandler errorHandler, Action resultHandler) {
			updateEventsJournalPresetsCaller.CallAsync(new object[] { presetsList }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		public void UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions, AsyncErrorHandler errorHandler, Action resultHandler) {
			updateOrderPaymentTransactionsCaller.CallAsync(new object[] { paymentTransactions }, resultHandler, errorHandler, (IDeserializationContext)null);
		}

		/// <summary>
		/// Third style: Call&lt;T&gt; receives the argument array, the caller-supplied asyncState
		/// and the optional timeout, and its Task is returned directly; this method is not async
		/// and adds no continuation of its own.
		/// </summary>
		public Task<object> CreateExportedTo1CEvent(string path, object asyncState, TimeSpan? requestTimeout = null) {
			return createExportedTo1CEventCaller.Call<object>(new object[] { path }, asyncState, requestTimeout);
		}

		/// <summary>
		/// requestTimeout defaults to null when omitted and is passed through unchanged, and
		/// asyncState may be any object, including null.
		/// </summary>
		public Task<object> CreateExportedToKUTZUPEvent(bool? success, string comment, object asyncState, TimeSpan? requestTimeout = null) {
			return createExportedToKUTZUPEventCaller.Call<object>(new object[] { success, comment }, asyncState, requestTimeout);
		}

		public Task<object> CreateExportedToStoreHouseEvent(string exportPath, object asyncState, TimeSpan? requestTimeout = null) {
			return createExportedToStoreHouseEventCaller.Call<object>(new object[] { exportPath }, asyncState, requestTimeout);
		}

		public Task<object> FireGetConnectionCode(AgentDevice device, object asyncState, TimeSpan? requestTimeout = null) {
			return fireGetConnectionCodeCaller.Call<object>(new object[] { device }, asyncState, requestTimeout);
		}

		public Task<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getBanquetDeliveryDishesReportInfoCaller.Call<BanquetDeliveryDishesReportInfo>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		public Task<CloseSessionEvent> GetCloseEventBySessionId(Guid? session, object asyncState, TimeSpan? requestTimeout = null) {
			return getCloseEventBySessionIdCaller.Call<CloseSessionEvent>(new object[] { session }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task result type List&lt;CloseSessionEvent&gt; matches the CreateCall and CallAsync
		/// forms of the same operation.
		/// </summary>
		public Task<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Group> groups, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null) {
			return getCloseSessionEventsCaller.Call<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments }, asyncState, requestTimeout);
		}

		public Task<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getItemSaleEventsCaller.Call<List<ItemSaleEvent>>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		public Task<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getItemSaleEventsBySessionsCaller.Call<List<ItemSaleEvent>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same two-value array as the other GetItemSaleEventsBySessionsExtended forms, followed by
		/// asyncState and requestTimeout outside the array.
		/// </summary>
		public Task<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null) {
			return getItemSaleEventsBySessionsExtendedCaller.Call<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes }, asyncState, requestTimeout);
		}

		public Task<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null) {
			return getItemSaleEventsExtendedCaller.Call<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes }, asyncState, requestTimeout);
		}

		public Task<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getOrderEventsCaller.Call<OrderAndSessionDto>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		public Task<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getOrderPaymentAndTransactionsAndPayInOutEventsCaller.Call<OrderAndSessionDto>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		public Task<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getOrderPaymentEventsCaller.Call<List<OrderPaymentEvent>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task completes with a Dictionary&lt;Guid,
		/// ICollection&lt;OrderPaymentTransaction&gt;&gt;, the same shape as the other two forms.
		/// </summary>
		public Task<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null) {
			return getOrderPaymentTransactionsCaller.Call<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		public Task<SessionFullReport> GetSessionFullReport(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null) {
			return getSessionFullReportCaller.Call<SessionFullReport>(new object[] { sessionId }, asyncState, requestTimeout);
		}

		/// <summary>
		/// asyncState and requestTimeout are the only parameters, while the argument array stays
		/// empty.
		/// </summary>
		public Task<ICollection<EventAttributeMetadata>> GetUserEventAttributes(object asyncState, TimeSpan? requestTimeout = null) {
			return getUserEventAttributesCaller.Call<ICollection<EventAttributeMetadata>>(new object[0], asyncState, requestTimeout);
		}

		public Task<ICollection<EventGroupMetadata>> GetUserEventGroups(object asyncState, TimeSpan? requestTimeout = null) {
			return getUserEventGroupsCaller.Call<ICollection<EventGroupMetadata>>(new object[0], asyncState, requestTimeout);
		}

		public Task<ICollection<EventTypeMetadata>> GetUserEventTypes(object asyncState, TimeSpan? requestTimeout = null) {
			return getUserEventTypesCaller.Call<ICollection<EventTypeMetadata>>(new object[0], asyncState, requestTimeout);
		}

		/// <summary>
		/// asyncState and requestTimeout follow the six query values in the signature, but only the
		/// six query values go into the array.
		/// </summary>
		public Task<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, object asyncState, TimeSpan? requestTimeout = null) {
			return getUserEventsListCaller.Call<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues }, asyncState, requestTimeout);
		}

		public Task<object> UpdateEventsJournalPresets(List<ByValue<EventsJournalPreset>> presetsList, object asyncState, TimeSpan? requestTimeout = null) {
			return updateEventsJournalPresetsCaller.Call<object>(new object[] { presetsList }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Task&lt;object&gt; for an update with no typed result, consistent with the Task forms of
		/// the create operations and FireGetConnectionCode.
		/// </summary>
		public Task<object> UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions, object asyncState, TimeSpan? requestTimeout = null) {
			return updateOrderPaymentTransactionsCaller.Call<object>(new object[] { paymentTransactions }, asyncState, requestTimeout);
		}
	}
}
