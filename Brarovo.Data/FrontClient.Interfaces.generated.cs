using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Server side of terminal synchronisation. Every operation appears three times: a call object
    /// to run later, a callback form that reports through errorHandler or resultHandler, and a Task
    /// form that accepts an asyncState and an optional per-request timeout. Operations with no
    /// result use object as the Task or call type and a parameterless Action in the callback form.
    /// When adding an operation, add all three overloads so that implementations stay complete.
    /// </summary>
    public interface IFrontUpdateService {
        ///Отмена накладных доставки 
        IServiceMethodCall<object> CancelDeliveriesOnESClear(ICollection<Guid> deliveries);
        ///Внесение изменений в БД, выполненных в Ленте
        IServiceMethodCall<object> ImportFrontData(EntitiesUpdate update, int pendingItemsCount);
        ///Перевести транзакции из удаленного состояния в полноценное
        IServiceMethodCall<object> MarkCardTransactionsVerified(ICollection<Guid> transactionIds);
        ///Загрузка бекапа
        IServiceMethodCall<FrontEntitiesBackup> GetBackup(FrontEntitiesBackupRequest backupRequest);
        ///Зарегистрировать внешнюю платёжную систему
        IServiceMethodCall<bool> RegisterPaymentSystem(string name, string friendlyName);
        ///Внесение изменений в БД, выполненных в Ленте V3
        IServiceMethodCall<object> ImportFrontDataV3(IsolatedEntitiesContext update);
        ///Обновить значения настроек плагинов
        IServiceMethodCall<object> UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings);
        ///Получение транзакций пластека
        IServiceMethodCall<ICollection<WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId);
        ///Отправка множества объектов одним пакетом
        IServiceMethodCall<bool> PerformBatchUpdate(List<CachedEntity> update);
        /// <summary> Отмена накладных доставки  </summary>
        void CancelDeliveriesOnESClear(ICollection<Guid> deliveries, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Внесение изменений в БД, выполненных в Ленте </summary>
        void ImportFrontData(EntitiesUpdate update, int pendingItemsCount, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Перевести транзакции из удаленного состояния в полноценное </summary>
        void MarkCardTransactionsVerified(ICollection<Guid> transactionIds, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Загрузка бекапа </summary>
        void GetBackup(FrontEntitiesBackupRequest backupRequest, AsyncErrorHandler errorHandler, System.Action<FrontEntitiesBackup> resultHandler);
        /// <summary> Зарегистрировать внешнюю платёжную систему </summary>
        void RegisterPaymentSystem(string name, string friendlyName, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary> Внесение изменений в БД, выполненных в Ленте V3 </summary>
        void ImportFrontDataV3(IsolatedEntitiesContext update, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Обновить значения настроек плагинов </summary>
        void UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Получение транзакций пластека </summary>
        void GetWeldelixTransactionsForVerify(string terminalId, AsyncErrorHandler errorHandler, System.Action<ICollection<WeldelixCardTransaction>> resultHandler);
        /// <summary> Отправка множества объектов одним пакетом </summary>
        void PerformBatchUpdate(List<CachedEntity> update, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary> Отмена накладных доставки  </summary>
        Task<object> CancelDeliveriesOnESClear(ICollection<Guid> deliveries, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Внесение изменений в БД, выполненных в Ленте </summary>
        Task<object> ImportFrontData(EntitiesUpdate update, int pendingItemsCount, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Перевести транзакции из удаленного состояния в полноценное </summary>
        Task<object> MarkCardTransactionsVerified(ICollection<Guid> transactionIds, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Загрузка бекапа </summary>
        Task<FrontEntitiesBackup> GetBackup(FrontEntitiesBackupRequest backupRequest, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Зарегистрировать внешнюю платёжную систему </summary>
        Task<bool> RegisterPaymentSystem(string name, string friendlyName, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Внесение изменений в БД, выполненных в Ленте V3 </summary>
        Task<object> ImportFrontDataV3(IsolatedEntitiesContext update, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Обновить значения настроек плагинов </summary>
        Task<object> UpdatePluginSettings(ICollection<ByValue<PluginSettings>> settings, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получение транзакций пластека </summary>
        Task<ICollection<WeldelixCardTransaction>> GetWeldelixTransactionsForVerify(string terminalId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Отправка множества объектов одним пакетом </summary>
        Task<bool> PerformBatchUpdate(List<CachedEntity> update, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Movement report for one product across the given stores. Both date bounds are nullable, so
    /// either end of the range can be left open. includeCostDetalization adds cost detail to the
    /// report data.
    /// </summary>
    public interface IGoodMoveReportService {
        ///Получение данных отчета
        IServiceMethodCall<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization);
        /// <summary> Получение данных отчета </summary>
        void GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, AsyncErrorHandler errorHandler, System.Action<GoodMoveReportData> resultHandler);
        /// <summary> Получение данных отчета </summary>
        Task<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Returns the server id together with its encrypted key in one HandshakeSettings object.
    /// </summary>
    public interface IHandshakeSettingsService {
        ///Получение ID и зашифрованного ключа сервера
        IServiceMethodCall<HandshakeSettings> GetHandshakeSettings();
        /// <summary> Получение ID и зашифрованного ключа сервера </summary>
        void GetHandshakeSettings(AsyncErrorHandler errorHandler, System.Action<HandshakeSettings> resultHandler);
        /// <summary> Получение ID и зашифрованного ключа сервера </summary>
        Task<HandshakeSettings> GetHandshakeSettings(object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Replaces the mapping configuration. The mapping is sent wrapped in ByValue.
    /// </summary>
    public interface IHoistConfigurationService {
        ///Обновление конфигурации
        IServiceMethodCall<object> UpdateMapping(ByValue<HoistMapping> mapping);
        /// <summary> Обновление конфигурации </summary>
        void UpdateMapping(ByValue<HoistMapping> mapping, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Обновление конфигурации </summary>
        Task<object> UpdateMapping(ByValue<HoistMapping> mapping, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Long-poll channel for a reverse HTTP tunnel: WaitHttpRequest blocks on the server for up to
    /// timeoutMillis and yields the next proxied request, and ReportHttpResponse sends the result
    /// back. In the task form keep requestTimeout longer than timeoutMillis, or the client gives up
    /// while the server is still legitimately waiting; for example, a 30000 ms wait under a 20
    /// second request timeout fails on every idle cycle.
    /// </summary>
    public interface IHttpReverseTunnelProxyService {
        ///Выполнить запрос
        IServiceMethodCall<object> ReportHttpResponse(ProxiedResponseDto httpResponse);
        ///Ждать запрос
        IServiceMethodCall<ProxiedRequestDto> WaitHttpRequest(int timeoutMillis);
        /// <summary> Выполнить запрос </summary>
        void ReportHttpResponse(ProxiedResponseDto httpResponse, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Ждать запрос </summary>
        void WaitHttpRequest(int timeoutMillis, AsyncErrorHandler errorHandler, System.Action<ProxiedRequestDto> resultHandler);
        /// <summary> Выполнить запрос </summary>
        Task<object> ReportHttpResponse(ProxiedResponseDto httpResponse, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Ждать запрос </summary>
        Task<ProxiedRequestDto> WaitHttpRequest(int timeoutMillis, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Diagnostics for the connection to the biz server. IsBraratroBizConnectionEstablished and
    /// RunAllTests both return ConnectionTestDto. ResetConsumers has no result.
    /// </summary>
    public interface IBraratroBizConnectionService {
        ///Есть ли соединение с сервером биз (используется для diagnostic api)
        IServiceMethodCall<ConnectionTestDto> IsBraratroBizConnectionEstablished();
        ///Пересоздать консьюмеров
        IServiceMethodCall<object> ResetConsumers();
        ///Прогнать все проверки (соединение, обновления и пр)
        IServiceMethodCall<ConnectionTestDto> RunAllTests();
        /// <summary> Есть ли соединение с сервером биз (используется для diagnostic api) </summary>
        void IsBraratroBizConnectionEstablished(AsyncErrorHandler errorHandler, System.Action<ConnectionTestDto> resultHandler);
        /// <summary> Пересоздать консьюмеров </summary>
        void ResetConsumers(AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Прогнать все проверки (соединение, обновления и пр) </summary>
        void RunAllTests(AsyncErrorHandler errorHandler, System.Action<ConnectionTestDto> resultHandler);
        /// <summary> Есть ли соединение с сервером биз (используется для diagnostic api) </summary>
        Task<ConnectionTestDto> IsBraratroBizConnectionEstablished(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Пересоздать консьюмеров </summary>
        Task<object> ResetConsumers(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Прогнать все проверки (соединение, обновления и пр) </summary>
        Task<ConnectionTestDto> RunAllTests(object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Registration request; its outcome comes back as BraratroBizRegistrationStatus.
    /// </summary>
    public interface IBraratroBizRegistrationService {
        ///Отправка запроса на регистрацию braratro.biz
        IServiceMethodCall<BraratroBizRegistrationStatus> SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto);
        /// <summary> Отправка запроса на регистрацию braratro.biz </summary>
        void SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto, AsyncErrorHandler errorHandler, System.Action<BraratroBizRegistrationStatus> resultHandler);
        /// <summary> Отправка запроса на регистрацию braratro.biz </summary>
        Task<BraratroBizRegistrationStatus> SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Returns the state of the exchange connection as CheckExchange.
    /// </summary>
    public interface IBraratroBizService {
        ///Возвращать состояние подключения к braratro.biz
        IServiceMethodCall<CheckExchange> GetCheckExchange();
        /// <summary> Возвращать состояние подключения к braratro.biz </summary>
        void GetCheckExchange(AsyncErrorHandler errorHandler, System.Action<CheckExchange> resultHandler);
        /// <summary> Возвращать состояние подключения к braratro.biz </summary>
        Task<CheckExchange> GetCheckExchange(object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Creates the settings if none exist, otherwise updates them, in a single call.
    /// </summary>
    public interface IBraratroCard5SettingsService {
        ///Обновить настройки braratroCard5
        IServiceMethodCall<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings);
        /// <summary> Обновить настройки braratroCard5 </summary>
        void UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Обновить настройки braratroCard5 </summary>
        Task<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// The Fire methods report object deletion, creation or modification and carry only a comment
    /// string. UpdateBraratroCardSettings returns nothing to the client.
    /// </summary>
    public interface IBraratroCardService {
        ///Сообщить об удалении объекта
        IServiceMethodCall<object> FireBraratroCardObjectDeleted(string comment);
        ///Сообщить об создании объекта
        IServiceMethodCall<object> FireBraratroCardObjectCreated(string comment);
        ///Сообщить об изменении объекта
        IServiceMethodCall<object> FireBraratroCardObjectModified(string comment);
        ///Изменить настройки braratroCard (без обратной связи с клиентом)
        IServiceMethodCall<object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings);
        /// <summary> Сообщить об удалении объекта </summary>
        void FireBraratroCardObjectDeleted(string comment, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Сообщить об создании объекта </summary>
        void FireBraratroCardObjectCreated(string comment, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Сообщить об изменении объекта </summary>
        void FireBraratroCardObjectModified(string comment, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Изменить настройки braratroCard (без обратной связи с клиентом) </summary>
        void UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Сообщить об удалении объекта </summary>
        Task<object> FireBraratroCardObjectDeleted(string comment, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Сообщить об создании объекта </summary>
        Task<object> FireBraratroCardObjectCreated(string comment, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Сообщить об изменении объекта </summary>
        Task<object> FireBraratroCardObjectModified(string comment, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Изменить настройки braratroCard (без обратной связи с клиентом) </summary>
        Task<object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Saves the whole list of news items in one request, each item wrapped in ByValue.
    /// </summary>
    public interface IBraratroNewsService {
        ///Сохранить список новостей
        IServiceMethodCall<object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems);
        /// <summary> Сохранить список новостей </summary>
        void SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Сохранить список новостей </summary>
        Task<object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Image storage keyed by a nullable Guid. LoadImageAsBase64 returns the content as a Base64
    /// string. TryLoadImageByIdRevisionCheckSum sends the revision and checksum the caller already
    /// holds, so the server can judge whether the cached copy is current before the image is
    /// downloaded again.
    /// </summary>
    public interface IImageService {
        ///Удаление картинки из базы
        IServiceMethodCall<object> DeleteImage(Guid? imageID);
        ///Загрузить картинку как строку Base64
        IServiceMethodCall<string> LoadImageAsBase64(Guid? imageID);
        ///Сохранение картинки в базу
        IServiceMethodCall<object> SaveOrUpdateImage(SavedImageRequest imageDto);
        ///Если ревизия сервера и переданный аргумент ревизия не совпадают, можно обновить картинку
        IServiceMethodCall<string> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum);
        /// <summary> Удаление картинки из базы </summary>
        void DeleteImage(Guid? imageID, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Загрузить картинку как строку Base64 </summary>
        void LoadImageAsBase64(Guid? imageID, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary> Сохранение картинки в базу </summary>
        void SaveOrUpdateImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Если ревизия сервера и переданный аргумент ревизия не совпадают, можно обновить картинку </summary>
        void TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary> Удаление картинки из базы </summary>
        Task<object> DeleteImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Загрузить картинку как строку Base64 </summary>
        Task<string> LoadImageAsBase64(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Сохранение картинки в базу </summary>
        Task<object> SaveOrUpdateImage(SavedImageRequest imageDto, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Если ревизия сервера и переданный аргумент ревизия не совпадают, можно обновить картинку </summary>
        Task<string> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Incentive programs. GetProgramDescriptions returns a Dictionary keyed by DateInterval, so
    /// each interval passed in is a lookup key; two equal intervals in the list can only produce
    /// one entry. SetDeleted takes the deleted flag explicitly, so the same call both deletes and
    /// restores a program.
    /// </summary>
    public interface IIncentiveService {
        ///Предварительный просмотр бонусов по программам с определенными параметрами
        IServiceMethodCall<Dictionary<DateInterval, ICollection<ProgramDescription>>> GetProgramDescriptions(User employee, List<DateInterval> intervals);
        ///Получение всех настроенных программ премирования
        IServiceMethodCall<ICollection<IncentiveProgram>> GetPrograms();
        ///Перерасчет программ премирования
        IServiceMethodCall<object> RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees);
        ///Сохранить или обновить программу
        IServiceMethodCall<object> SaveOrUpdate(ByValue<IncentiveProgram> program);
        ///Метод для удаления записи о программе премирования
        IServiceMethodCall<object> SetDeleted(Guid? program, bool deleted);
        /// <summary> Предварительный просмотр бонусов по программам с определенными параметрами </summary>
        void GetProgramDescriptions(User employee, List<DateInterval> intervals, AsyncErrorHandler errorHandler, System.Action<Dictionary<DateInterval, ICollection<ProgramDescription>>> resultHandler);
        /// <summary> Получение всех настроенных программ премирования </summary>
        void GetPrograms(AsyncErrorHandler errorHandler, System.Action<ICollection<IncentiveProgram>> resultHandler);
        /// <summary> Перерасчет программ премирования </summary>
        void RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Сохранить или обновить программу </summary>
        void SaveOrUpdate(ByValue<IncentiveProgram> program, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Метод для удаления записи о программе премирования </summary>
        void SetDeleted(Guid? program, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Предварительный просмотр бонусов по программам с определенными параметрами </summary>
        Task<Dictionary<DateInterval, ICollection<ProgramDescription>>> GetProgramDescriptions(User employee, List<DateInterval> intervals, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получение всех настроенных программ премирования </summary>
        Task<ICollection<IncentiveProgram>> GetPrograms(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Перерасчет программ премирования </summary>
        Task<object> RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Сохранить или обновить программу </summary>
        Task<object> SaveOrUpdate(ByValue<IncentiveProgram> program, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Метод для удаления записи о программо премирования </summary>
        Task<object> SetDeleted(Guid? program, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// GetCostPricesByDocument is keyed by a single outgoing invoice id. UpdateCostPrices works on
    /// a batch of incoming returned invoices and returns one DocumentValidationResult per invoice
    /// Guid, so one failed invoice can be found by its id in the map.
    /// </summary>
    public interface IIncomingReturnedInvoiceService {
        ///Получение отпускных цен из базы, соответствующих накладной
        IServiceMethodCall<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId);
        ///Пересчет себестоимостей товаров в накладной
        IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds);
        /// <summary> Получение отпускных цен из базы, соответствующих накладной </summary>
        void GetCostPricesByDocument(Guid? outgoingInvoiceId, AsyncErrorHandler errorHandler, System.Action<Dictionary<Product, ProductValue>> resultHandler);
        /// <summary> Пересчет себестоимостей товаров в накладной </summary>
        void UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, AsyncErrorHandler errorHandler, System.Action<Dictionary<Guid, DocumentValidationResult>> resultHandler);
        /// <summary> Получение отпускных цен из базы, соответствующих накладной </summary>
        Task<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Пересчет себестоимостей товаров в накладной </summary>
        Task<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Unlike the other contracts, this one carries no per-method summaries, so the parameter names
    /// are the only contract visible here. UpdatePriceListWithSettings takes the whole batch plus
    /// three flags that apply to every list in it (same-date deletion, saving despite errors, and
    /// the default deviation action), and it reports the outcome in PriceListSaveResult rather than
    /// through an empty object.
    /// </summary>
    public interface IIndependentPriceListService {
        /// <summary>
        /// Void-like operation: the call-object and task forms carry object only as a placeholder
        /// result, while the callback form gets a parameterless Action.
        /// </summary>
        IServiceMethodCall<object> DeletePriceList(Guid? priceListId);
        /// <summary>
        /// The date is nullable, so the request can be sent without a date; the shown code does not
        /// define what the server picks in that case.
        /// </summary>
        IServiceMethodCall<IndependentPriceList> GetIndependentPriceListByDate(DateTime? date);
        IServiceMethodCall<ICollection<IndependentPriceList>> GetIndependentPriceListsAll();
        /// <summary>
        /// The flags apply to the batch as a whole, not per price list; to treat lists differently,
        /// send them in separate calls.
        /// </summary>
        IServiceMethodCall<PriceListSaveResult> UpdatePriceListWithSettings(ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction);
        void DeletePriceList(Guid? priceListId, AsyncErrorHandler errorHandler, System.Action resultHandler);
        void GetIndependentPriceListByDate(DateTime? date, AsyncErrorHandler errorHandler, System.Action<IndependentPriceList> resultHandler);
        void GetIndependentPriceListsAll(AsyncErrorHandler errorHandler, System.Action<ICollection<IndependentPriceList>> resultHandler);
        void UpdatePriceListWithSettings(ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, AsyncErrorHandler errorHandler, System.Action<PriceListSaveResult> resultHandler);
        Task<object> DeletePriceList(Guid? priceListId, object asyncState, TimeSpan? requestTimeout = null);
        Task<IndependentPriceList> GetIndependentPriceListByDate(DateTime? date, object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<IndependentPriceList>> GetIndependentPriceListsAll(object asyncState, TimeSpan? requestTimeout = null);
        Task<PriceListSaveResult> UpdatePriceListWithSettings(ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Clock diagnostics. GetServerUnixTimeInMillis returns Unix epoch milliseconds as a long.
    /// WriteTimeDiagnosticsToServerLog sends back a delta and the duration of the response, both in
    /// long form, so they can be recorded in the server log.
    /// </summary>
    public interface IInformationService {
        ///Запросить текущее время на сервере
        IServiceMethodCall<long> GetServerUnixTimeInMillis();
        ///Записать в серверный лог время клиента
        IServiceMethodCall<object> WriteTimeDiagnosticsToServerLog(long delta, long responseDuration);
        /// <summary> Запросить текущее время на сервере </summary>
        void GetServerUnixTimeInMillis(AsyncErrorHandler errorHandler, System.Action<long> resultHandler);
        /// <summary> Записать в серверный лог время клиента </summary>
        void WriteTimeDiagnosticsToServerLog(long delta, long responseDuration, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Запросить текущее время на сервере </summary>
        Task<long> GetServerUnixTimeInMillis(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Записать в серверный лог время клиента </summary>
        Task<object> WriteTimeDiagnosticsToServerLog(long delta, long responseDuration, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// City lookup and synchronisation against Кладр. Results are dictionaries keyed by string.
    /// SynchronizeCityWithKladr and ConfirmSynchronizeCityWithKladr take the same arguments, the
    /// local city id and the Кладр id, and both return KladrSynchronizationResult.
    /// </summary>
    public interface IKladrService {
        ///Подтвердить выполнение синхронизации по модели подтверждения
        IServiceMethodCall<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(Guid? cityId, string kladrCityId);
        ///Запрос всех городов из Кладр с соответствующим их форматом вывода
        IServiceMethodCall<Dictionary<string, KladrObject>> GetAllCities();
        ///Запрос списка городов из Кладр по подстроке названия
        IServiceMethodCall<Dictionary<string, KladrObject>> GetCitiesByName(string cityName);
        ///Выполнить синхронизацию данных о городе с Кладр
        IServiceMethodCall<KladrSynchronizationResult> SynchronizeCityWithKladr(Guid? cityId, string kladrCityId);
        /// <summary> Подтвердить выполнение синхронизации по модели подтверждения </summary>
        void ConfirmSynchronizeCityWithKladr(Guid? cityId, string kladrCityId, AsyncErrorHandler errorHandler, System.Action<KladrSynchronizationResult> resultHandler);
        /// <summary> Запрос всех городов из Кладр с соответствующим их форматом вывода </summary>
        void GetAllCities(AsyncErrorHandler errorHandler, System.Action<Dictionary<string, KladrObject>> resultHandler);
        /// <summary> Запрос списка городов из Кладр по подстроке названия </summary>
        void GetCitiesByName(string cityName, AsyncErrorHandler errorHandler, System.Action<Dictionary<string, KladrObject>> resultHandler);
        /// <summary> Выполнить синхронизацию данных о городе с Кладр </summary>
        void SynchronizeCityWithKladr(Guid? cityId, string kladrCityId, AsyncErrorHandler errorHandler, System.Action<KladrSynchronizationResult> resultHandler);
        /// <summary> Подтвердить выполнение синхронизации по модели подтверждения </summary>
        Task<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(Guid? cityId, string kladrCityId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Запрос всех городов из Кладр с соответствующим их форматом вывода </summary>
        Task<Dictionary<string, KladrObject>> GetAllCities(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Запрос списка городов из Кладр по подстроке названия </summary>
        Task<Dictionary<string, KladrObject>> GetCitiesByName(string cityName, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Выполнить синхронизацию данных о городе с Кладр </summary>
        Task<KladrSynchronizationResult> SynchronizeCityWithKladr(Guid? cityId, string kladrCityId, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Licensing queries and connection management. A connection obtained through the licence must
    /// be handed back with ReleaseConnection, or with ReleaseConnections for several at once.
    /// GetConnection and IsValidConnectionIdForModule both accept a null connectionId and a null
    /// moduleId, so callers may pass either one as absent.
    /// </summary>
    public interface ILicenseService {
        ///Загрузить и установить лицензию или перенести текущую лицензию в облако
        IServiceMethodCall<LicensingState> FetchAndInstallLicense(string serialNumber);
        ///Получить информацию о конкретном соединении (используется для проверки в ECP в KDS)
        IServiceMethodCall<GetConnectionResult> GetConnection(Guid? connectionId, int? moduleId);
        ///Получить статус нескольких каналов лицензирования
        IServiceMethodCall<LicenseConnectionResponse> GetConnections(List<LicenseConnectionRequest> connections);
        ///Получить информацию о текущей лицензии
        IServiceMethodCall<Guid?> GetCurrentLicenseId();
        ///Получить признак того, что необходимо загрузить лицензию из braratro.biz
        IServiceMethodCall<bool> GetForceDeveloperSandboxModeInfo();
        ///Получить URL для braratro.biz API
        IServiceMethodCall<string> GetBraratroBizServicesUrl();
        ///Получить URL для braratro.biz веб-сайта
        IServiceMethodCall<string> GetBraratroBizWebUrl();
        ///Получить состояние лицензирования
        IServiceMethodCall<LicensingState> GetLicensingState();
        ///Получить идентификатор продукта
        IServiceMethodCall<string> GetProductId();
        ///Установка лицензии. Для облачного бэка неактуальный метод
        IServiceMethodCall<LicenseStatus> InstallOrUpdateLicense(string licenseDataBase64, BraratroBizRegistrationInfo info);
        ///Прверяет, что nullable переданый в connectionId не пустой или же соразмерен ли moduleId
        IServiceMethodCall<bool> IsValidConnectionIdForModule(Guid? connectionId, int? moduleId);
        ///Освобождение потока лицензии
        IServiceMethodCall<object> ReleaseConnection(Guid? connectionId);
        ///Освобобеждение нескольких потоков лицензии
        IServiceMethodCall<object> ReleaseConnections(ICollection<Guid> connectionIds);
        /// <summary> Загрузить и установить лицензию или перенести текущую лицензию в облако </summary>
        void FetchAndInstallLicense(string serialNumber, AsyncErrorHandler errorHandler, System.Action<LicensingState> resultHandler);
        /// <summary> Получить информацию о конкретном соединении (используется для проверки в ECP в KDS) </summary>
        void GetConnection(Guid? connectionId, int? moduleId, AsyncErrorHandler errorHandler, System.Action<GetConnectionResult> resultHandler);
        /// <summary> Получить статус нескольких каналов лицензирования </summary>
        void GetConnections(List<LicenseConnectionRequest> connections, AsyncErrorHandler errorHandler, System.Action<LicenseConnectionResponse> resultHandler);
        /// <summary> Получить информацию о текущей лицензии </summary>
        void GetCurrentLicenseId(AsyncErrorHandler errorHandler, System.Action<Guid?> resultHandler);
        /// <summary> Получить признак того, что необходимо загрузить лицензию из braratro.biz </summary>
        void GetForceDeveloperSandboxModeInfo(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary> Получить URL для braratro.biz API </summary>
        void GetBraratroBizServicesUrl(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary> Получить URL для braratro.biz веб-сайта </summary>
        void GetBraratroBizWebUrl(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary> Получить состояние лицензирования </summary>
        void GetLicensingState(AsyncErrorHandler errorHandler, System.Action<LicensingState> resultHandler);
        /// <summary> Получить идентификатор продукта </summary>
        void GetProductId(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary> Установка лицензии. Для облачного бэка неактуальный метод </summary>
        void InstallOrUpdateLicense(string licenseDataBase64, BraratroBizRegistrationInfo info, AsyncErrorHandler errorHandler, System.Action<LicenseStatus> resultHandler);
        /// <summary> Прверяет, что nullable переданый в connectionId не пустой или же соразмерен ли moduleId </summary>
        void IsValidConnectionIdForModule(Guid? connectionId, int? moduleId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary> Освобождение потока лицензии </summary>
        void ReleaseConnection(Guid? connectionId, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Освобобеждение нескольких потоков лицензии </summary>
        void ReleaseConnections(ICollection<Guid> connectionIds, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Загрузить и установить лицензию или перенести текущую лицензию в облако </summary>
        Task<LicensingState> FetchAndInstallLicense(string serialNumber, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить информацию о конкретном соединении (используется для проверки в ECP в KDS) </summary>
        Task<GetConnectionResult> GetConnection(Guid? connectionId, int? moduleId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить статус нескольких каналов лицензирования </summary>
        Task<LicenseConnectionResponse> GetConnections(List<LicenseConnectionRequest> connections, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить информацию о текущей лицензии </summary>
        Task<Guid?> GetCurrentLicenseId(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить признак того, что необходимо загрузить лицензию из braratro.biz </summary>
        Task<bool> GetForceDeveloperSandboxModeInfo(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить URL для braratro.biz API </summary>
        Task<string> GetBraratroBizServicesUrl(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить URL для braratro.biz веб-сайта </summary>
        Task<string> GetBraratroBizWebUrl(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить состояние лицензирования </summary>
        Task<LicensingState> GetLicensingState(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Получить идентификатор продукта </summary>
        Task<string> GetProductId(object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Установка лицензии. Для облачного бэка неактуальный метод </summary>
        Task<LicenseStatus> InstallOrUpdateLicense(string licenseDataBase64, BraratroBizRegistrationInfo info, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Прверяет, что nullable переданый в connectionId не пустой или же соразмерен ли moduleId </summary>
        Task<bool> IsValidConnectionIdForModule(Guid? connectionId, int? moduleId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Освобождение потока лицензии </summary>
        Task<object> ReleaseConnection(Guid? connectionId, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary> Освобобеждение нескольких потоков лицензии </summary>
        Task<object> ReleaseConnections(ICollection<Guid> connectionIds, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// A single call carries three separate sets: taxes to create or update, taxes to delete, and
    /// taxes to undelete. Only the first set is wrapped in ByValue; the delete and undelete sets
    /// are plain LocalTax references.
    /// </summary>
    public interface ILocalTaxService {
        ///Массовое обновление/добавление/удаление местных налогов
        IServiceMethodCall<object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete);
        /// <summary> Массовое обновление/добавление/удаление местных налогов </summary>
        void UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Массовое обновление/добавление/удаление местных налогов </summary>
        Task<object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, object asyncState, TimeSpan? requestTimeout = null);
    }

    /// <summary>
    /// Test stub for locking: LockBrarovoExecutor holds the lock for lockTimeMillis. In the task
    /// form, requestTimeout has to exceed that hold time, or the client gives up while the lock is
    /// still held.
    /// </summary>
    public interface ILockTestService {
        ///Вызвать заглушку для тестирования блокировок
        IServiceMethodCall<object> LockBrarovoExecutor(int lockTimeMillis);
        /// <summary> Вызвать заглушку для тестирования блокировок </summary>
        void LockBrarovoExecutor(int lockTimeMillis, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary> Вызвать заглушку для тестирования блокировок </summary>
        Task<object> LockBrarovoExecutor(int lockTimeMillis, object asyncState, TimeSpan? requestTimeout = null);
    }
}
