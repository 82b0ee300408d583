#pragma warning disable 1591
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using System.Collections.Generic;
    /// <summary>
    /// Client proxy for the remote CustomerService. Every operation comes in three forms sharing
    /// one RemoteMethodCaller: a deferred IServiceMethodCall, a callback form taking error and
    /// result handlers, and a Task form with an optional per-request timeout.
    /// </summary>
    internal class CustomerService : ICustomerService
    {
        /// <summary>
        /// One caller per remote method, built once in the constructor and reused by all three call
        /// forms of that method.
        /// </summary>
        private readonly RemoteMethodCaller forceExchangeBraratroBizCaller;
        private readonly RemoteMethodCaller getCustomerByIdCaller;
        private readonly RemoteMethodCaller getCustomersCaller;
        private readonly RemoteMethodCaller saveCustomerCaller;
        private readonly RemoteMethodCaller searchCustomerCaller;
        private readonly RemoteMethodCaller setCustomerConsentDatesCaller;
        private readonly RemoteMethodCaller setCustomerConsentDatesByCreatedCaller;
        private readonly RemoteMethodCaller setCustomerDeletedCaller;
        private readonly RemoteMethodCaller setCustomerProcessingDatesCaller;
        private readonly RemoteMethodCaller setCustomersDeletedCaller;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CustomerService"/>
        /// </summary>
        internal CustomerService()
        {
            // The first constructor argument is the remote service name and the second the remote
            // method name. Both must match the server exactly, since a call is routed by these
            // strings rather than by the C# member name.
            this.forceExchangeBraratroBizCaller = new RemoteMethodCaller("CustomerService", "forceExchangeBraratroBiz");
            // The AddArg calls that follow declare the remote parameters by name and type. Their
            // order must match the order in which each proxy method passes values, because values
            // are sent by position.
            this.getCustomerByIdCaller = new RemoteMethodCaller("CustomerService", "getCustomerById");
            // Declared as Nullable<Guid>, so a null id can be passed through to the server
            // unchanged. This proxy adds no null check.
            this.getCustomerByIdCaller.AddArg("customerId", typeof(System.Nullable<Guid >));
            this.getCustomerByIdCaller.AddArg("request", typeof(BrdDataLoadingRequest));
            this.getCustomersCaller = new RemoteMethodCaller("CustomerService", "getCustomers");
            // Declared as List<Guid>, not a wider collection type, so the declared type matches
            // the public GetCustomers signature.
            this.getCustomersCaller.AddArg("customersIds", typeof(List<Guid >));
            this.saveCustomerCaller = new RemoteMethodCaller("CustomerService", "saveCustomer");
            this.saveCustomerCaller.AddArg("customer", typeof(Customer));
            this.searchCustomerCaller = new RemoteMethodCaller("CustomerService", "searchCustomer");
            this.searchCustomerCaller.AddArg("request", typeof(CustomerSearchRequest));
            // Three arguments, in the order filter, date for customers without consent, date for
            // customers with consent. Swapping the two dates would still compile, since both are
            // DateTime?, but the dates would go to the wrong group.
            this.setCustomerConsentDatesCaller = new RemoteMethodCaller("CustomerService", "setCustomerConsentDates");
            this.setCustomerConsentDatesCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
            this.setCustomerConsentDatesCaller.AddArg("consentDateFrom", typeof(System.Nullable<DateTime >));
            this.setCustomerConsentDatesCaller.AddArg("consentDateTo", typeof(System.Nullable<DateTime >));
            this.setCustomerConsentDatesByCreatedCaller = new RemoteMethodCaller("CustomerService", "setCustomerConsentDatesByCreated");
            this.setCustomerConsentDatesByCreatedCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
            // Declared as int with no range check here, so a negative or zero day offset reaches
            // the server as given.
            this.setCustomerConsentDatesByCreatedCaller.AddArg("daysAfterCreated", typeof(int));
            this.setCustomerDeletedCaller = new RemoteMethodCaller("CustomerService", "setCustomerDeleted");
            this.setCustomerDeletedCaller.AddArg("customerId", typeof(System.Nullable<Guid >));
            this.setCustomerDeletedCaller.AddArg("deleted", typeof(bool));
            this.setCustomerProcessingDatesCaller = new RemoteMethodCaller("CustomerService", "setCustomerProcessingDates");
            this.setCustomerProcessingDatesCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
            // Nullable bool: null means no filter on consent, while true or false restricts the
            // filter to that consent state.
            this.setCustomerProcessingDatesCaller.AddArg("newConsent", typeof(System.Nullable<bool >));
            this.setCustomerProcessingDatesCaller.AddArg("processingDateFrom", typeof(System.Nullable<DateTime >));
            this.setCustomerProcessingDatesCaller.AddArg("processingDateTo", typeof(System.Nullable<DateTime >));
            this.setCustomersDeletedCaller = new RemoteMethodCaller("CustomerService", "setCustomersDeleted");
            // Remote parameter name is singular "customerId" even though it carries a collection.
            // The name must stay as the server expects it, whatever the C# name is.
            this.setCustomersDeletedCaller.AddArg("customerId", typeof(ICollection<Guid >));
            this.setCustomersDeletedCaller.AddArg("deleted", typeof(bool));
        }

        /// <summary>
        /// Выполняет обмен с сервером по постановке задания на экспорт/импорт. Запускается синхронно.
        /// Если обмен с сервером заблокирован, то заблокированный обмен не будет произведен. 
        /// Если попытка запустить обмен когда обмен не заблокирован, то заблокированный обмен будет выполнен,
        /// остальные обмены, скопившиеся к этому времени, будут выполнены только если они были разблокированы
        /// в виде заданий на импорт/экспорт 
        /// </summary>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<CustomerImporterResult> ForceExchangeBraratroBiz()
        {
            // No AddArg was made for this method, so CreateCall gets no arguments.
            return this.forceExchangeBraratroBizCaller.CreateCall<CustomerImporterResult>();
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по его идентификатору
        /// Если клиент найден, то в ответе вернутся следующие сущности в соответствии с параметрами запроса request:
        ///   1. Сущность клиента (только неудаленных по ts)
        ///   2. Клиентский счет, если он не удален по ts и включено его отображение
        ///   3. Компания, если она не удалена по ts и включено ее отображение  
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с данными о клиенте</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<BrdDataLoadingResponse> GetCustomerById(System.Nullable<Guid > customerId, BrdDataLoadingRequest request)
        {
            // Argument order customerId, request must stay in step with the AddArg order in the
            // constructor.
            return this.getCustomerByIdCaller.CreateCall<BrdDataLoadingResponse>(customerId, request);
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по списку его идентификаторов
        /// </summary>
        /// <param name="customersIds">Список идентификаторов клиентов</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<System.Collections.Generic.List < Customer >> GetCustomers(System.Collections.Generic.List < Guid > customersIds)
        {
            return this.getCustomersCaller.CreateCall<System.Collections.Generic.List < Customer >>(customersIds);
        }
        
        /// <summary>
        /// Сохранение клиента. Если id клиента пустое, значит идет добавление нового клиента.
        /// В обратном лучае редактирование существующего клиента
        /// </summary>
        /// <param name="customer">Клиент</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<object> SaveCustomer(Customer customer)
        {
            // The remote method returns no useful value, so the result type is object. Whether the
            // call inserts or updates depends on the customer's id, as the summary says.
            return this.saveCustomerCaller.CreateCall<object>(customer);
        }
        
        /// <summary>
        /// Поиск клиента по телефону или карте
        /// </summary>
        /// <param name="request">Параметры поиска клиента</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<Customer> SearchCustomer(CustomerSearchRequest request)
        {
            // Result is a single Customer. The proxy does not handle the not-found case itself; it
            // returns whatever the server sends.
            return this.searchCustomerCaller.CreateCall<Customer>(request);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="consentDateFrom">дата согласия на обработку персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="consentDateTo">дата согласия на обработку персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<int> SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<System.DateTime > consentDateFrom, System.Nullable<System.DateTime > consentDateTo)
        {
            // The int result is passed through unchanged from the server.
            return this.setCustomerConsentDatesCaller.CreateCall<int>(customerIdsFilterInfo, consentDateFrom, consentDateTo);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных от даты создания клиента
        /// </summary>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        /// <param name="daysAfterCreated">смещение в днях согласия на обработку персональных данных от даты создания клиента</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<int> SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated)
        {
            return this.setCustomerConsentDatesByCreatedCaller.CreateCall<int>(customerIdsFilterInfo, daysAfterCreated);
        }
        
        /// <summary>
        /// Пометить клиента как удаленного
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="deleted">Признак удаления</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<object> SetCustomerDeleted(System.Nullable<Guid > customerId, bool deleted)
        {
            return this.setCustomerDeletedCaller.CreateCall<object>(customerId, deleted);
        }
        
        /// <summary>
        /// Установка даты обработки персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="newConsent">Если значение указано, фильтрует клиентов по признаку согласия</param>
        /// <param name="processingDateFrom">Дата обработки персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="processingDateTo">Дата обработки персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем дату обработки перс.данных</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<int> SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<bool > newConsent, System.Nullable<System.DateTime > processingDateFrom, System.Nullable<System.DateTime > processingDateTo)
        {
            // Four values in the order filter, consent filter, date for customers without consent,
            // date for customers with consent. This matches the constructor's AddArg order.
            return this.setCustomerProcessingDatesCaller.CreateCall<int>(customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo);
        }
        
        /// <summary>
        /// Пометить клиентов как удаленных
        /// </summary>
        /// <param name="customerId">Идентификаторы клиентов</param>
        /// <param name="deleted">Признак удаления</param>
        /// <returns>Watcher operation execute method call</returns>
        public IServiceMethodCall<object> SetCustomersDeleted(ICollection < Guid > customerId, bool deleted)
        {
            // The remote name of this argument is "customerId", even though it holds several ids.
            return this.setCustomersDeletedCaller.CreateCall<object>(customerId, deleted);
        }
        
        /// <summary>
        /// Выполняет обмен с сервером по постановке задания на экспорт/импорт. Запускается синхронно.
        /// Если обмен с сервером заблокирован, то заблокированный обмен не будет произведен. 
        /// Если попытка запустить обмен когда обмен не заблокирован, то заблокированный обмен будет выполнен,
        /// остальные обмены, скопившиеся к этому времени, будут выполнены только если они были разблокированы
        /// в виде заданий на импорт/экспорт 
        /// </summary>
        public void ForceExchangeBraratroBiz(AsyncErrorHandler errorHandler, Action<CustomerImporterResult> resultHandler)
        {
            // An empty argument array matches the zero declared arguments. Passing anything else
            // would not match the caller's declared arguments.
            this.forceExchangeBraratroBizCaller.CallAsync<CustomerImporterResult>(new object[0], resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по его идентификатору
        /// Если клиент найден, то в ответе вернутся следующие сущности в соответствии с параметрами запроса request:
        ///   1. Сущность клиента (только неудаленных по ts)
        ///   2. Клиентский счет, если он не удален по ts и включено его отображение
        ///   3. Компания, если она не удалена по ts и включено ее отображение  
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с данными о клиенте</param>
        public void GetCustomerById(System.Nullable<Guid > customerId, BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler)
        {
            // The callback form gets its results through resultHandler and its failures through
            // errorHandler, and returns nothing to the caller.
            this.getCustomerByIdCaller.CallAsync<BrdDataLoadingResponse>(new object[] { customerId, request }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по списку его идентификаторов
        /// </summary>
        /// <param name="customersIds">Список идентификаторов клиентов</param>
        public void GetCustomers(System.Collections.Generic.List < Guid > customersIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List < Customer >> resultHandler)
        {
            this.getCustomersCaller.CallAsync<System.Collections.Generic.List < Customer >>(new object[] { customersIds }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Сохранение клиента. Если id клиента пустое, значит идет добавление нового клиента.
        /// В обратном лучае редактирование существующего клиента
        /// </summary>
        /// <param name="customer">Клиент</param>
        public void SaveCustomer(Customer customer, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Uses the non-generic CallAsync with a plain Action, because the remote method has no
            // result to deliver.
            this.saveCustomerCaller.CallAsync(new object[] { customer }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Поиск клиента по телефону или карте
        /// </summary>
        /// <param name="request">Параметры поиска клиента</param>
        public void SearchCustomer(CustomerSearchRequest request, AsyncErrorHandler errorHandler, Action<Customer> resultHandler)
        {
            this.searchCustomerCaller.CallAsync<Customer>(new object[] { request }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="consentDateFrom">дата согласия на обработку персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="consentDateTo">дата согласия на обработку персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        public void SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<System.DateTime > consentDateFrom, System.Nullable<System.DateTime > consentDateTo, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.setCustomerConsentDatesCaller.CallAsync<int>(new object[] { customerIdsFilterInfo, consentDateFrom, consentDateTo }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных от даты создания клиента
        /// </summary>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        /// <param name="daysAfterCreated">смещение в днях согласия на обработку персональных данных от даты создания клиента</param>
        public void SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.setCustomerConsentDatesByCreatedCaller.CallAsync<int>(new object[] { customerIdsFilterInfo, daysAfterCreated }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Пометить клиента как удаленного
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="deleted">Признак удаления</param>
        public void SetCustomerDeleted(System.Nullable<Guid > customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Non-generic CallAsync: the handler receives no value, only completion.
            this.setCustomerDeletedCaller.CallAsync(new object[] { customerId, deleted }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Установка даты обработки персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="newConsent">Если значение указано, фильтрует клиентов по признаку согласия</param>
        /// <param name="processingDateFrom">Дата обработки персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="processingDateTo">Дата обработки персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем дату обработки перс.данных</param>
        public void SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<bool > newConsent, System.Nullable<System.DateTime > processingDateFrom, System.Nullable<System.DateTime > processingDateTo, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.setCustomerProcessingDatesCaller.CallAsync<int>(new object[] { customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Пометить клиентов как удаленных
        /// </summary>
        /// <param name="customerId">Идентификаторы клиентов</param>
        /// <param name="deleted">Признак удаления</param>
        public void SetCustomersDeleted(ICollection < Guid > customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Same positional pair as the other forms: the id collection first, then the deleted
            // flag.
            this.setCustomersDeletedCaller.CallAsync(new object[] { customerId, deleted }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Выполняет обмен с сервером по постановке задания на экспорт/импорт. Запускается синхронно.
        /// Если обмен с сервером заблокирован, то заблокированный обмен не будет произведен. 
        /// Если попытка запустить обмен когда обмен не заблокирован, то заблокированный обмен будет выполнен,
        /// остальные обмены, скопившиеся к этому времени, будут выполнены только если они были разблокированы
        /// в виде заданий на импорт/экспорт 
        /// </summary>
        /// <returns>Watcher operation execute method call</returns>
        public Task<CustomerImporterResult> ForceExchangeBraratroBiz(object asyncState, TimeSpan? requestTimeout = null)
        {
            // When requestTimeout is null, the caller's own default applies. asyncState is handed
            // to the caller and is not read by this proxy.
            return this.forceExchangeBraratroBizCaller.Call<CustomerImporterResult>(new object[0], asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по его идентификатору
        /// Если клиент найден, то в ответе вернутся следующие сущности в соответствии с параметрами запроса request:
        ///   1. Сущность клиента (только неудаленных по ts)
        ///   2. Клиентский счет, если он не удален по ts и включено его отображение
        ///   3. Компания, если она не удалена по ts и включено ее отображение  
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="request">Запрос на включение/исключение отображения сущностей связанных с данными о клиенте</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<BrdDataLoadingResponse> GetCustomerById(System.Nullable<Guid > customerId, BrdDataLoadingRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Both arguments are packed in declaration order. A mismatch with AddArg would send
            // the request to the wrong remote parameter.
            return this.getCustomerByIdCaller.Call<BrdDataLoadingResponse>(new object[] { customerId, request }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Возвращает информацию о клиенте по списку его идентификаторов
        /// </summary>
        /// <param name="customersIds">Список идентификаторов клиентов</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<System.Collections.Generic.List < Customer >> GetCustomers(System.Collections.Generic.List < Guid > customersIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getCustomersCaller.Call<System.Collections.Generic.List < Customer >>(new object[] { customersIds }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Сохранение клиента. Если id клиента пустое, значит идет добавление нового клиента.
        /// В обратном лучае редактирование существующего клиента
        /// </summary>
        /// <param name="customer">Клиент</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<object> SaveCustomer(Customer customer, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Task<object>: the awaited value carries no customer data.
            return this.saveCustomerCaller.Call<object>(new object[] { customer }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Поиск клиента по телефону или карте
        /// </summary>
        /// <param name="request">Параметры поиска клиента</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<Customer> SearchCustomer(CustomerSearchRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.searchCustomerCaller.Call<Customer>(new object[] { request }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="consentDateFrom">дата согласия на обработку персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="consentDateTo">дата согласия на обработку персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<int> SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<System.DateTime > consentDateFrom, System.Nullable<System.DateTime > consentDateTo, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Array order must equal the AddArg order: filter, dateFrom, dateTo.
            return this.setCustomerConsentDatesCaller.Call<int>(new object[] { customerIdsFilterInfo, consentDateFrom, consentDateTo }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Установка даты согласия на обработку персональных данных от даты создания клиента
        /// </summary>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем согласие</param>
        /// <param name="daysAfterCreated">смещение в днях согласия на обработку персональных данных от даты создания клиента</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<int> SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setCustomerConsentDatesByCreatedCaller.Call<int>(new object[] { customerIdsFilterInfo, daysAfterCreated }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Пометить клиента как удаленного
        /// </summary>
        /// <param name="customerId">Идентификатор клиента</param>
        /// <param name="deleted">Признак удаления</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<object> SetCustomerDeleted(System.Nullable<Guid > customerId, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setCustomerDeletedCaller.Call<object>(new object[] { customerId, deleted }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Установка даты обработки персональных данных на имя определенного круга клиентов
        /// </summary>
        /// <param name="newConsent">Если значение указано, фильтрует клиентов по признаку согласия</param>
        /// <param name="processingDateFrom">Дата обработки персональных данных для первой группы клиентов: тех, кто не дал согласия</param>
        /// <param name="processingDateTo">Дата обработки персональных данных для второй группы клиентов: тех, кто дал согласие</param>
        /// <param name="customerIdsFilterInfo">Данные для фильтрации клиентов, для которых проставляем дату обработки перс.данных</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<int> SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, System.Nullable<bool > newConsent, System.Nullable<System.DateTime > processingDateFrom, System.Nullable<System.DateTime > processingDateTo, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Four-element array in the same order as the declared arguments. The two dates share
            // a type, so a swap would not be caught by the compiler.
            return this.setCustomerProcessingDatesCaller.Call<int>(new object[] { customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Пометить клиентов как удаленных
        /// </summary>
        /// <param name="customerId">Идентификаторы клиентов</param>
        /// <param name="deleted">Признак удаления</param>
        /// <returns>Watcher operation execute method call</returns>
        public Task<object> SetCustomersDeleted(ICollection < Guid > customerId, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setCustomersDeletedCaller.Call<object>(new object[] { customerId, deleted }, asyncState, requestTimeout);
        }
    }
}
#pragma warning restore 1591
