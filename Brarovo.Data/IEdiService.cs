/*
 * Declares the contract for EDI order work: reports on how orders from suppliers deviated, status
 * changes on batches of EdiOrderDocument, incoming invoices created from or listed for an order,
 * records of EDI systems, and an FTP connection test. Each operation comes in three shapes with
 * the same name and leading parameters. One returns an IServiceMethodCall<T>. One is void and
 * takes an AsyncErrorHandler and a result callback. One returns a Task and also takes an
 * asyncState object and an optional requestTimeout. Operations with no declared result use Object
 * in the first and last shapes and a parameterless Action in the callback shape.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// There are thirteen operations, each in all three shapes, so adding an operation means adding
    /// three members whose leading parameters and result types match.
    /// </summary>
    public interface IEdiService
    {
        /// <returns>Коллекция внутренних отчетов по отклонениям заказов от поставщиков по продуктам с разбиением по интервалам ("день", "час" и т.п.)</returns>
        IServiceMethodCall<List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter);
        /// <returns>Коллекция записей, отчета по отклонениям заказов от поставщиков по продуктам</returns>
        IServiceMethodCall<ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter);
        /// <summary>
        /// <para>Сменить статус заказа на "Отменен":</para>
        /// <para>- Новый заказ</para>
        /// <para>- Подтвержден</para>
        /// </summary>
        IServiceMethodCall<Object> CancelOrders(ICollection<EdiOrderDocument> orders);
        /// <summary>
        /// <para>Принять заказ:</para>
        /// <para>- Новый заказ</para>
        /// </summary>
        IServiceMethodCall<Object> ConfirmOrdersManually(ICollection<EdiOrderDocument> orders);
        /// <summary>
        ///  Добавить новую ЭДО систему. Для внешних (начинающихся на "external-") ЭДО систем id должен быть не пустым.
        ///  Используется для интеграции ФРОНТа с внешними EDI системами. Также, может использоваться при разработке
        ///  EDI-плагинов.
        /// </summary>
        IServiceMethodCall<Object> CreateExternalEdiSystem(Guid? id, String name);
        /// <summary>
        /// <para>Создать входящую накладную на основании заказа, связанного с приходной, отменой, корректировкой. </para>
        /// </summary>
        IServiceMethodCall<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder);
        /// <summary>
        /// Удалить или восстановить удаленные ЭДО системы
        /// </summary>
        IServiceMethodCall<Object> DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, Boolean delete);
        /// <summary>
        /// <para>Отправить заказ:</para>
        /// <para>- Подтвержден</para>
        /// </summary>
        IServiceMethodCall<Object> DespatchOrdersManually(ICollection<EdiOrderDocument> orders, Boolean createInvoice);
        /// <summary>
        /// <para>Принять заказ:</para>
        /// <para>- Новый заказ</para>
        /// </summary>
        IServiceMethodCall<Object> ExecuteOrdersManually(ICollection<EdiOrderDocument> orders);
        /// <summary>
        /// Получить накладные по заказу
        /// </summary>
        IServiceMethodCall<ICollection<EdiIncomingInvoice>> GetInvoices(Guid? ediOrderId);
        /// <summary>
        /// <para>Отправить заказ:</para>
        /// <para>- Новый заказ</para>
        /// </summary>
        IServiceMethodCall<Object> SendOrders(ICollection<EdiOrderDocument> orders);
        /// <summary>
        /// Тестирует соединение с FTP-сервером Контур.
        /// </summary>
        IServiceMethodCall<Object> TestKonturFtpConnection(String host, Int32? port, String user, String passwd);
        /// <summary>
        /// Takes the same nullable id and name as CreateExternalEdiSystem, plus a delete flag. To
        /// change the deleted state of several systems with one Boolean for all of them, use
        /// DeleteOrRestoreEdiSystems.
        /// </summary>
        IServiceMethodCall<Object> UpdateExternalEdiSystem(Guid? id, String name, Boolean delete);

        /// <summary>
        /// This is the callback shape of the internal deviations report, with errorHandler as its
        /// error path. The List that the IServiceMethodCall shape returns goes to resultHandler
        /// instead.
        /// </summary>
        void BuildInternalPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<List<PurchasesDeviationsReportInternalItem>> resultHandler);

        /// <summary>
        /// This external report filters suppliers by User rather than DepartmentEntity and has no
        /// franchiseSuppliers set. All filters are HashSets, so duplicates collapse under each
        /// set's equality before the call is made.
        /// </summary>
        void BuildPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<ICollection<PurchasesDeviationsReportItem>> resultHandler);

        /// <summary>
        /// CancelOrders, ConfirmOrdersManually, ExecuteOrdersManually and SendOrders each take a
        /// batch of EdiOrderDocument and finish through a parameterless Action. Through this
        /// signature the caller gets no per-order outcome.
        /// </summary>
        void CancelOrders(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler);

        void ConfirmOrdersManually(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateExternalEdiSystem(Guid? id, String name, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Among the order calls, only CreateInvoice yields a value, the EdiIncomingInvoice passed
        /// to resultHandler. GetInvoices lists invoices by order id.
        /// </summary>
        void CreateInvoice(EdiOrderDocument ediOrder, AsyncErrorHandler errorHandler, Action<EdiIncomingInvoice> resultHandler);

        void DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, Boolean delete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Of the order batch calls, only DespatchOrdersManually has an extra flag, createInvoice.
        /// </summary>
        void DespatchOrdersManually(ICollection<EdiOrderDocument> orders, Boolean createInvoice, AsyncErrorHandler errorHandler, Action resultHandler);

        void ExecuteOrdersManually(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler);

        void GetInvoices(Guid? ediOrderId, AsyncErrorHandler errorHandler, Action<ICollection<EdiIncomingInvoice>> resultHandler);

        void SendOrders(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// The port is Int32?, so callers may pass null; what a null port means is set by the
        /// implementation.
        /// </summary>
        void TestKonturFtpConnection(String host, Int32? port, String user, String passwd, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateExternalEdiSystem(Guid? id, String name, Boolean delete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Task shape: asyncState has no default and must be passed, even as null, while
        /// requestTimeout is null when omitted.
        /// </summary>
        Task<List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, Object asyncState, TimeSpan? requestTimeout = null);

        Task<ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, Object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// For operations with no declared result, the Task completes with an Object that mirrors
        /// the IServiceMethodCall shape; its value has no declared meaning.
        /// </summary>
        Task<Object> CancelOrders(ICollection<EdiOrderDocument> orders, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> ConfirmOrdersManually(ICollection<EdiOrderDocument> orders, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> CreateExternalEdiSystem(Guid? id, String name, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, Boolean delete, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> DespatchOrdersManually(ICollection<EdiOrderDocument> orders, Boolean createInvoice, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> ExecuteOrdersManually(ICollection<EdiOrderDocument> orders, Object asyncState, TimeSpan? requestTimeout = null);

        Task<ICollection<EdiIncomingInvoice>> GetInvoices(Guid? ediOrderId, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> SendOrders(ICollection<EdiOrderDocument> orders, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> TestKonturFtpConnection(String host, Int32? port, String user, String passwd, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> UpdateExternalEdiSystem(Guid? id, String name, Boolean delete, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
