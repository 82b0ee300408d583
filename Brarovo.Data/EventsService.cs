namespace Brarovo.Data
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Every public method only packs its parameters into an object array, in the order the
	/// constructor declared them, and hands the array to the caller for that method. No arguments
	/// are checked and no results are changed here, so null, empty or out-of-range values reach the
	/// remote side exactly as given.
	/// </summary>
	internal class EventsService : IEventsService
	{
		/// <summary>
		/// One caller per remote method is built once in the constructor and then shared by the
		/// call-object, callback and task overloads of that method. The three forms therefore
		/// cannot declare different argument lists for the same remote method.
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
		private readonly RemoteMethodCaller getOrderPaymentAndTransactionsAndPayInOutEventsCaller;
		private readonly RemoteMethodCaller getOrderPaymentEventsCaller;
		private readonly RemoteMethodCaller getOrderPaymentTransactionsCaller;
		private readonly RemoteMethodCaller getSessionFullReportCaller;
		private readonly RemoteMethodCaller getUserEventAttributesCaller;
		private readonly RemoteMethodCaller getUserEventGroupsCaller;
		private readonly RemoteMethodCaller getUserEventTypesCaller;
		private readonly RemoteMethodCaller getUserEventsListCaller;
		private readonly RemoteMethodCaller updateEventsJournalPresetsCaller;
		private readonly RemoteMethodCaller updateOrderPaymentTransactionsCaller;


		/// <summary>
		/// Each caller is bound to the "events" service and one remote method name, and its AddArg
		/// calls fix the argument names, types and positions that every later call on it must
		/// follow. Reordering or retyping an AddArg here without changing the matching object
		/// arrays below, in all three call styles, makes the positional arguments disagree with
		/// what was declared.
		/// </summary>
		internal EventsService()
		{
			this.createExportedTo1CEventCaller = new RemoteMethodCaller("events", "createExportedTo1CEvent");
			this.createExportedTo1CEventCaller.AddArg("path", typeof(string));

			this.createExportedToKUTZUPEventCaller = new RemoteMethodCaller("events", "createExportedToKUTZUPEvent");
			// success is a nullable bool, so null is a third state besides true and false and is
			// sent as null. The comment string is also sent unchanged, whether it is null or
			// empty.
			this.createExportedToKUTZUPEventCaller.AddArg("success", typeof(bool?));
			this.createExportedToKUTZUPEventCaller.AddArg("comment", typeof(string));

			this.createExportedToStoreHouseEventCaller = new RemoteMethodCaller("events", "createExportedToStoreHouseEvent");
			this.createExportedToStoreHouseEventCaller.AddArg("exportPath", typeof(string));

			this.fireGetConnectionCodeCaller = new RemoteMethodCaller("events", "fireGetConnectionCode");
			// device is the only argument and is sent as an AgentDevice object.
			this.fireGetConnectionCodeCaller.AddArg("device", typeof(AgentDevice));

			this.getBanquetDeliveryDishesReportInfoCaller = new RemoteMethodCaller("events", "getBanquetDeliveryDishesReportInfo");
			this.getBanquetDeliveryDishesReportInfoCaller.AddArg("orderIds", typeof(List<Guid>));

			this.getCloseEventBySessionIdCaller = new RemoteMethodCaller("events", "getCloseEventBySessionId");
			// The session id is a nullable Guid. A call made without a value puts null in the
			// argument array instead of Guid.Empty.
			this.getCloseEventBySessionIdCaller.AddArg("session", typeof(Guid?));

			this.getCloseSessionEventsCaller = new RemoteMethodCaller("events", "getCloseSessionEvents");
			// Both date bounds are nullable, so either one can be left open and is then sent as
			// null.
			this.getCloseSessionEventsCaller.AddArg("fromDate", typeof(DateTime?));
			this.getCloseSessionEventsCaller.AddArg("toDate", typeof(DateTime?));
			this.getCloseSessionEventsCaller.AddArg("groups", typeof(ICollection<Group>));
			this.getCloseSessionEventsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));

			this.getItemSaleEventsCaller = new RemoteMethodCaller("events", "getItemSaleEvents");
			this.getItemSaleEventsCaller.AddArg("orderIds", typeof(List<Guid>));

			this.getItemSaleEventsBySessionsCaller = new RemoteMethodCaller("events", "getItemSaleEventsBySessions");
			this.getItemSaleEventsBySessionsCaller.AddArg("sessionIds", typeof(List<Guid>));

			this.getItemSaleEventsBySessionsExtendedCaller = new RemoteMethodCaller("events", "getItemSaleEventsBySessionsExtended");
			this.getItemSaleEventsBySessionsExtendedCaller.AddArg("sessionIds", typeof(List<Guid>));
			// Unlike the nullable arguments elsewhere, this flag is a plain bool, so it always
			// carries an explicit true or false. It is boxed into the argument array when a call
			// is made.
			this.getItemSaleEventsBySessionsExtendedCaller.AddArg("ignoreDeletionStatusForStornedDishes", typeof(bool));

			this.getItemSaleEventsExtendedCaller = new RemoteMethodCaller("events", "getItemSaleEventsExtended");
			this.getItemSaleEventsExtendedCaller.AddArg("orderIds", typeof(List<Guid>));
			this.getItemSaleEventsExtendedCaller.AddArg("ignoreDeletionStatusForStornedDishes", typeof(bool));

			this.getOrderEventsCaller = new RemoteMethodCaller("events", "getOrderEvents");
			this.getOrderEventsCaller.AddArg("orderIds", typeof(List<Guid>));

			this.getOrderPaymentAndTransactionsAndPayInOutEventsCaller = new RemoteMethodCaller("events", "getOrderPaymentAndTransactionsAndPayInOutEvents");
			this.getOrderPaymentAndTransactionsAndPayInOutEventsCaller.AddArg("sessionIds", typeof(List<Guid>));

			this.getOrderPaymentEventsCaller = new RemoteMethodCaller("events", "getOrderPaymentEvents");
			this.getOrderPaymentEventsCaller.AddArg("sessionIds", typeof(List<Guid>));

			this.getOrderPaymentTransactionsCaller = new RemoteMethodCaller("events", "getOrderPaymentTransactions");
			// This is the only session-id argument declared as ICollection<Guid> rather than
			// List<Guid>. The public overloads of GetOrderPaymentTransactions accept any
			// collection to match it, so a HashSet or an array can be passed here.
			this.getOrderPaymentTransactionsCaller.AddArg("sessionIds", typeof(ICollection<Guid>));

			this.getSessionFullReportCaller = new RemoteMethodCaller("events", "getSessionFullReport");
			this.getSessionFullReportCaller.AddArg("sessionId", typeof(Guid?));

			// The three metadata methods declare no arguments. Their calls always pass an empty
			// object array so that the count matches this declaration.
			this.getUserEventAttributesCaller = new RemoteMethodCaller("events", "getUserEventAttributes");

			this.getUserEventGroupsCaller = new RemoteMethodCaller("events", "getUserEventGroups");

			this.getUserEventTypesCaller = new RemoteMethodCaller("events", "getUserEventTypes");

			this.getUserEventsListCaller = new RemoteMethodCaller("events", "getUserEventsList");
			this.getUserEventsListCaller.AddArg("fromTime", typeof(DateTime?));
			this.getUserEventsListCaller.AddArg("toTime", typeof(DateTime?));
			// Departments and event types are declared as HashSet, not List, so a duplicate entry
			// cannot be passed for either filter. The DepartmentEntity set dedupes by whatever
			// equality that type defines.
			this.getUserEventsListCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			this.getUserEventsListCaller.AddArg("eventTypes", typeof(HashSet<string>));
			// Severity is a non-nullable enum, unlike the nullable time bounds around it, so a
			// value is always sent and this argument is never null. If none is chosen explicitly,
			// the default enum value is sent.
			this.getUserEventsListCaller.AddArg("eventSeverity", typeof(UserEventSeverity));
			// fieldValues is declared with object values, so whatever the caller stores under each
			// key is passed as is. This proxy places no limit on the key names or on the value
			// types.
			this.getUserEventsListCaller.AddArg("fieldValues", typeof(Dictionary<string, object>));

			this.updateEventsJournalPresetsCaller = new RemoteMethodCaller("events", "updateEventsJournalPresets");
			// The declared type is spelled with full namespaces and must stay identical to the
			// presetsList parameter type of every UpdateEventsJournalPresets overload. Each
			// element is wrapped in ByValue.
			this.updateEventsJournalPresetsCaller.AddArg("presetsList", typeof(List<Brarovo.Framework.Data.ByValue<Brarovo.Data.EventsJournalPreset>>));

			this.updateOrderPaymentTransactionsCaller = new RemoteMethodCaller("events", "updateOrderPaymentTransactions");
			this.updateOrderPaymentTransactionsCaller.AddArg("paymentTransactions", typeof(ICollection<OrderPaymentTransaction>));
		}

				/// <summary>
		/// Creable a service call object which calls the method CreateExportedTo1CEvent (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> CreateExportedTo1CEvent(string path)
		{
			// CreateCall only builds a call object from the arguments. Nothing in this method
			// sends the request.
			return this.createExportedTo1CEventCaller.CreateCall<object>(new object[] { path });
		}

		/// <summary>
		/// Creable a service call object which calls the method CreateExportedToKUTZUPEvent (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> CreateExportedToKUTZUPEvent(bool? success, string comment)
		{
			return this.createExportedToKUTZUPEventCaller.CreateCall<object>(new object[] { success, comment });
		}

		/// <summary>
		/// Creable a service call object which calls the method CreateExportedToStoreHouseEvent (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> CreateExportedToStoreHouseEvent(string exportPath)
		{
			return this.createExportedToStoreHouseEventCaller.CreateCall<object>(new object[] { exportPath });
		}

		/// <summary>
		/// Creable a service call object which calls the method FireGetConnectionCode (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> FireGetConnectionCode(AgentDevice device)
		{
			return this.fireGetConnectionCodeCaller.CreateCall<object>(new object[] { device });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetBanquetDeliveryDishesReportInfo (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds)
		{
			return this.getBanquetDeliveryDishesReportInfoCaller.CreateCall<BanquetDeliveryDishesReportInfo>(new object[] { orderIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetCloseEventBySessionId (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<CloseSessionEvent> GetCloseEventBySessionId(Guid? session)
		{
			return this.getCloseEventBySessionIdCaller.CreateCall<CloseSessionEvent>(new object[] { session });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetCloseSessionEvents (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Brarovo.Data.Group> groups, ICollection<DepartmentEntity> departments)
		{
			// The argument order is fromDate, toDate, groups, departments, the same as the four
			// AddArg calls for getCloseSessionEvents.
			return this.getCloseSessionEventsCaller.CreateCall<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetItemSaleEvents (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds)
		{
			return this.getItemSaleEventsCaller.CreateCall<List<ItemSaleEvent>>(new object[] { orderIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetItemSaleEventsBySessions (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds)
		{
			return this.getItemSaleEventsBySessionsCaller.CreateCall<List<ItemSaleEvent>>(new object[] { sessionIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetItemSaleEventsBySessionsExtended (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes)
		{
			// The session list goes first and the flag second, in the order declared for
			// getItemSaleEventsBySessionsExtended.
			return this.getItemSaleEventsBySessionsExtendedCaller.CreateCall<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetItemSaleEventsExtended (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes)
		{
			// The order list goes first and the flag second, in the order declared for
			// getItemSaleEventsExtended.
			return this.getItemSaleEventsExtendedCaller.CreateCall<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetOrderEvents (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds)
		{
			// Orders are looked up by id, yet the result type is the same OrderAndSessionDto that
			// the session-based payment query returns.
			return this.getOrderEventsCaller.CreateCall<OrderAndSessionDto>(new object[] { orderIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetOrderPaymentAndTransactionsAndPayInOutEvents (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds)
		{
			// The argument is a list of session ids, not order ids, even though the result type is
			// the same as for GetOrderEvents.
			return this.getOrderPaymentAndTransactionsAndPayInOutEventsCaller.CreateCall<OrderAndSessionDto>(new object[] { sessionIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetOrderPaymentEvents (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds)
		{
			return this.getOrderPaymentEventsCaller.CreateCall<List<OrderPaymentEvent>>(new object[] { sessionIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetOrderPaymentTransactions (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds)
		{
			// The result is typed as a dictionary from a Guid to a collection of transactions. The
			// key is a Guid but its meaning is not set in this class.
			return this.getOrderPaymentTransactionsCaller.CreateCall<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetSessionFullReport (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<SessionFullReport> GetSessionFullReport(Guid? sessionId)
		{
			return this.getSessionFullReportCaller.CreateCall<SessionFullReport>(new object[] { sessionId });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetUserEventAttributes (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<ICollection<Brarovo.Data.EventAttributeMetadata>> GetUserEventAttributes()
		{
			// The array is empty because the constructor declared no arguments for this method.
			// Adding an argument to it would no longer match that declaration.
			return this.getUserEventAttributesCaller.CreateCall<ICollection<EventAttributeMetadata>>(new object[] {  });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetUserEventGroups (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<ICollection<Brarovo.Data.EventGroupMetadata>> GetUserEventGroups()
		{
			return this.getUserEventGroupsCaller.CreateCall<ICollection<EventGroupMetadata>>(new object[] {  });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetUserEventTypes (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<ICollection<Brarovo.Data.EventTypeMetadata>> GetUserEventTypes()
		{
			return this.getUserEventTypesCaller.CreateCall<ICollection<EventTypeMetadata>>(new object[] {  });
		}

		/// <summary>
		/// Creable a service call object which calls the method GetUserEventsList (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues)
		{
			// The six values must stay in the same order as the six AddArg calls for
			// getUserEventsList. For example, fromTime goes first and fieldValues goes sixth.
			return this.getUserEventsListCaller.CreateCall<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues });
		}

		/// <summary>
		/// Creable a service call object which calls the method UpdateEventsJournalPresets (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> UpdateEventsJournalPresets(List<Brarovo.Framework.Data.ByValue<Brarovo.Data.EventsJournalPreset>> presetsList)
		{
			// presetsList is passed as the single argument. An empty list is passed on unchanged.
			return this.updateEventsJournalPresetsCaller.CreateCall<object>(new object[] { presetsList });
		}

		/// <summary>
		/// Creable a service call object which calls the method UpdateOrderPaymentTransactions (see original documentation for information about the method)
		/// </summary>
		public IServiceMethodCall<object> UpdateOrderPaymentTransactions(ICollection<Brarovo.Data.OrderPaymentTransaction> paymentTransactions)
		{
			// The transactions are passed as one collection argument. The collection is not copied
			// or checked here.
			return this.updateOrderPaymentTransactionsCaller.CreateCall<object>(new object[] { paymentTransactions });
		}

		/// <summary>
		/// Call the method CreateExportedTo1CEvent as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void CreateExportedTo1CEvent(string path, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// In this callback form the error handler comes before the result handler in the
			// public signature, but the two are passed to CallAsync in the reverse order. Keep
			// this order when adding a method.
			this.createExportedTo1CEventCaller.CallAsync(new object[] { path }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method CreateExportedToKUTZUPEvent as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void CreateExportedToKUTZUPEvent(bool? success, string comment, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			this.createExportedToKUTZUPEventCaller.CallAsync(new object[] { success, comment }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method CreateExportedToStoreHouseEvent as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void CreateExportedToStoreHouseEvent(string exportPath, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			this.createExportedToStoreHouseEventCaller.CallAsync(new object[] { exportPath }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method FireGetConnectionCode as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void FireGetConnectionCode(AgentDevice device, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			this.fireGetConnectionCodeCaller.CallAsync(new object[] { device }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetBanquetDeliveryDishesReportInfo as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<BanquetDeliveryDishesReportInfo> resultHandler)
		{
			// The typed CallAsync overload hands a BanquetDeliveryDishesReportInfo to the result
			// handler. The methods that return nothing use the plain Action form instead.
			this.getBanquetDeliveryDishesReportInfoCaller.CallAsync<BanquetDeliveryDishesReportInfo>(new object[] { orderIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetCloseEventBySessionId as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetCloseEventBySessionId(Guid? session, AsyncErrorHandler errorHandler, Action<CloseSessionEvent> resultHandler)
		{
			this.getCloseEventBySessionIdCaller.CallAsync<CloseSessionEvent>(new object[] { session }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetCloseSessionEvents as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Brarovo.Data.Group> groups, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<CloseSessionEvent>> resultHandler)
		{
			this.getCloseSessionEventsCaller.CallAsync<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetItemSaleEvents as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetItemSaleEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler)
		{
			this.getItemSaleEventsCaller.CallAsync<List<ItemSaleEvent>>(new object[] { orderIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsBySessions as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetItemSaleEventsBySessions(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler)
		{
			this.getItemSaleEventsBySessionsCaller.CallAsync<List<ItemSaleEvent>>(new object[] { sessionIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsBySessionsExtended as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler)
		{
			this.getItemSaleEventsBySessionsExtendedCaller.CallAsync<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsExtended as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, AsyncErrorHandler errorHandler, Action<List<ItemSaleEvent>> resultHandler)
		{
			this.getItemSaleEventsExtendedCaller.CallAsync<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetOrderEvents as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetOrderEvents(List<Guid> orderIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler)
		{
			this.getOrderEventsCaller.CallAsync<OrderAndSessionDto>(new object[] { orderIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetOrderPaymentAndTransactionsAndPayInOutEvents as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<OrderAndSessionDto> resultHandler)
		{
			this.getOrderPaymentAndTransactionsAndPayInOutEventsCaller.CallAsync<OrderAndSessionDto>(new object[] { sessionIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetOrderPaymentEvents as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetOrderPaymentEvents(List<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<List<OrderPaymentEvent>> resultHandler)
		{
			this.getOrderPaymentEventsCaller.CallAsync<List<OrderPaymentEvent>>(new object[] { sessionIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetOrderPaymentTransactions as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetOrderPaymentTransactions(ICollection<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> resultHandler)
		{
			this.getOrderPaymentTransactionsCaller.CallAsync<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetSessionFullReport as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetSessionFullReport(Guid? sessionId, AsyncErrorHandler errorHandler, Action<SessionFullReport> resultHandler)
		{
			this.getSessionFullReportCaller.CallAsync<SessionFullReport>(new object[] { sessionId }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetUserEventAttributes as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetUserEventAttributes(AsyncErrorHandler errorHandler, Action<ICollection<EventAttributeMetadata>> resultHandler)
		{
			this.getUserEventAttributesCaller.CallAsync<ICollection<EventAttributeMetadata>>(new object[] {  }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetUserEventGroups as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetUserEventGroups(AsyncErrorHandler errorHandler, Action<ICollection<EventGroupMetadata>> resultHandler)
		{
			this.getUserEventGroupsCaller.CallAsync<ICollection<EventGroupMetadata>>(new object[] {  }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetUserEventTypes as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetUserEventTypes(AsyncErrorHandler errorHandler, Action<ICollection<EventTypeMetadata>> resultHandler)
		{
			this.getUserEventTypesCaller.CallAsync<ICollection<EventTypeMetadata>>(new object[] {  }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method GetUserEventsList as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, AsyncErrorHandler errorHandler, Action<List<UserEvent>> resultHandler)
		{
			this.getUserEventsListCaller.CallAsync<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method UpdateEventsJournalPresets as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void UpdateEventsJournalPresets(List<Brarovo.Framework.Data.ByValue<Brarovo.Data.EventsJournalPreset>> presetsList, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// This uses the untyped CallAsync with a plain Action, the same as the other update
			// and create methods, because no result value is handed to the handler.
			this.updateEventsJournalPresetsCaller.CallAsync(new object[] { presetsList }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Call the method UpdateOrderPaymentTransactions as an asynchronous operation (see original documentation for information about the method)
		/// </summary>
		public void UpdateOrderPaymentTransactions(ICollection<OrderPaymentTransaction> paymentTransactions, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The callback form takes no result type because the remote method returns nothing the
			// handler reads.
			this.updateOrderPaymentTransactionsCaller.CallAsync(new object[] { paymentTransactions }, resultHandler, errorHandler);
		}

				/// <summary>
		/// Call the method CreateExportedTo1CEvent as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> CreateExportedTo1CEvent(string path, object asyncState, TimeSpan? requestTimeout = null)
		{
			// requestTimeout defaults to null, and null is passed on to Call unchanged. Whether it
			// counts as no limit or a default limit is decided there, not here. asyncState is also
			// passed through unread.
			return this.createExportedTo1CEventCaller.Call<object>(new object[] { path }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method CreateExportedToKUTZUPEvent as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> CreateExportedToKUTZUPEvent(bool? success, string comment, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.createExportedToKUTZUPEventCaller.Call<object>(new object[] { success, comment }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method CreateExportedToStoreHouseEvent as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> CreateExportedToStoreHouseEvent(string exportPath, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.createExportedToStoreHouseEventCaller.Call<object>(new object[] { exportPath }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method FireGetConnectionCode as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> FireGetConnectionCode(AgentDevice device, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.fireGetConnectionCodeCaller.Call<object>(new object[] { device }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetBanquetDeliveryDishesReportInfo as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<BanquetDeliveryDishesReportInfo> GetBanquetDeliveryDishesReportInfo(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getBanquetDeliveryDishesReportInfoCaller.Call<BanquetDeliveryDishesReportInfo>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetCloseEventBySessionId as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<CloseSessionEvent> GetCloseEventBySessionId(Guid? session, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getCloseEventBySessionIdCaller.Call<CloseSessionEvent>(new object[] { session }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetCloseSessionEvents as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<CloseSessionEvent>> GetCloseSessionEvents(DateTime? fromDate, DateTime? toDate, ICollection<Brarovo.Data.Group> groups, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getCloseSessionEventsCaller.Call<List<CloseSessionEvent>>(new object[] { fromDate, toDate, groups, departments }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetItemSaleEvents as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<ItemSaleEvent>> GetItemSaleEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getItemSaleEventsCaller.Call<List<ItemSaleEvent>>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsBySessions as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getItemSaleEventsBySessionsCaller.Call<List<ItemSaleEvent>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsBySessionsExtended as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<ItemSaleEvent>> GetItemSaleEventsBySessionsExtended(List<Guid> sessionIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getItemSaleEventsBySessionsExtendedCaller.Call<List<ItemSaleEvent>>(new object[] { sessionIds, ignoreDeletionStatusForStornedDishes }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetItemSaleEventsExtended as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<ItemSaleEvent>> GetItemSaleEventsExtended(List<Guid> orderIds, bool ignoreDeletionStatusForStornedDishes, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getItemSaleEventsExtendedCaller.Call<List<ItemSaleEvent>>(new object[] { orderIds, ignoreDeletionStatusForStornedDishes }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetOrderEvents as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<OrderAndSessionDto> GetOrderEvents(List<Guid> orderIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getOrderEventsCaller.Call<OrderAndSessionDto>(new object[] { orderIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetOrderPaymentAndTransactionsAndPayInOutEvents as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<OrderAndSessionDto> GetOrderPaymentAndTransactionsAndPayInOutEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getOrderPaymentAndTransactionsAndPayInOutEventsCaller.Call<OrderAndSessionDto>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetOrderPaymentEvents as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getOrderPaymentEventsCaller.Call<List<OrderPaymentEvent>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetOrderPaymentTransactions as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<Guid, ICollection<OrderPaymentTransaction>>> GetOrderPaymentTransactions(ICollection<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getOrderPaymentTransactionsCaller.Call<Dictionary<Guid, ICollection<OrderPaymentTransaction>>>(new object[] { sessionIds }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetSessionFullReport as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<SessionFullReport> GetSessionFullReport(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getSessionFullReportCaller.Call<SessionFullReport>(new object[] { sessionId }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetUserEventAttributes as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EventAttributeMetadata>> GetUserEventAttributes(object asyncState, TimeSpan? requestTimeout = null)
		{
			// An empty argument array is passed, matching the argument list declared for
			// getUserEventAttributes.
			return this.getUserEventAttributesCaller.Call<ICollection<EventAttributeMetadata>>(new object[] {  }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetUserEventGroups as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EventGroupMetadata>> GetUserEventGroups(object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getUserEventGroupsCaller.Call<ICollection<EventGroupMetadata>>(new object[] {  }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetUserEventTypes as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EventTypeMetadata>> GetUserEventTypes(object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getUserEventTypesCaller.Call<ICollection<EventTypeMetadata>>(new object[] {  }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method GetUserEventsList as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<List<UserEvent>> GetUserEventsList(DateTime? fromTime, DateTime? toTime, HashSet<DepartmentEntity> departments, HashSet<string> eventTypes, UserEventSeverity eventSeverity, Dictionary<string, object> fieldValues, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The same six-argument order as the other GetUserEventsList overloads. asyncState and
			// requestTimeout are passed to Call and never placed into the argument array.
			return this.getUserEventsListCaller.Call<List<UserEvent>>(new object[] { fromTime, toTime, departments, eventTypes, eventSeverity, fieldValues }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method UpdateEventsJournalPresets as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> UpdateEventsJournalPresets(List<Brarovo.Framework.Data.ByValue<Brarovo.Data.EventsJournalPreset>> presetsList, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.updateEventsJournalPresetsCaller.Call<object>(new object[] { presetsList }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Call the method UpdateOrderPaymentTransactions as an asynchronous operation using the new Task asynchronous pattern.
		/// </summary>
		public System.Threading.Tasks.Task<object> UpdateOrderPaymentTransactions(ICollection<Brarovo.Data.OrderPaymentTransaction> paymentTransactions, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.updateOrderPaymentTransactionsCaller.Call<object>(new object[] { paymentTransactions }, asyncState, requestTimeout);
		}
	}
}
