/*
 * Exposes thirteen remote methods under the service name "edi", each through its own
 * RemoteMethodCaller field: order actions, invoice creation and lookup, two deviation reports,
 * upkeep of external systems and an FTP connection test. The constructor creates every caller and
 * registers its argument names and types with AddArg. The public methods only pack their
 * parameters into an object array and hand it to the matching caller. Each remote method has three
 * overloads. CreateCall returns an IServiceMethodCall. CallAsync reports through an
 * AsyncErrorHandler and a result callback. Call returns a Task and also carries an asyncState and
 * an optional requestTimeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Holds no state besides the readonly callers; the parameters of each call go straight into a
    /// new argument array and are not kept by this class.
    /// </summary>
    internal class EdiService : IEdiService
    {
        /// <summary>
        /// One caller per remote method, each reused by all three overloads of that method; the
        /// second string given to each at construction names the remote method.
        /// </summary>
        private readonly RemoteMethodCaller buildInternalPurchasesDeviationsReportCaller;
        private readonly RemoteMethodCaller buildPurchasesDeviationsReportCaller;
        private readonly RemoteMethodCaller cancelOrdersCaller;
        private readonly RemoteMethodCaller confirmOrdersManuallyCaller;
        private readonly RemoteMethodCaller createExternalEdiSystemCaller;
        private readonly RemoteMethodCaller createInvoiceCaller;
        private readonly RemoteMethodCaller deleteOrRestoreEdiSystemsCaller;
        private readonly RemoteMethodCaller despatchOrdersManuallyCaller;
        private readonly RemoteMethodCaller executeOrdersManuallyCaller;
        private readonly RemoteMethodCaller getInvoicesCaller;
        private readonly RemoteMethodCaller sendOrdersCaller;
        private readonly RemoteMethodCaller testKonturFtpConnectionCaller;
        private readonly RemoteMethodCaller updateExternalEdiSystemCaller;

        /// <summary>
        /// Registers arguments in the same order in which the public methods fill their object
        /// arrays. Those arrays are positional, so a new parameter has to be added both here and in
        /// all three overloads, at the same index.
        /// </summary>
        internal EdiService()
        {
            // Six arguments. The two dates are nullable and the four sets are reference types, and
            // nothing in this class checks any of them for null before they reach the caller.
            this.buildInternalPurchasesDeviationsReportCaller = new RemoteMethodCaller("edi", "buildInternalPurchasesDeviationsReport");
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("dateFrom", typeof(DateTime?));
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("dateTo", typeof(DateTime?));
            // Suppliers are filtered here as DepartmentEntity items, while franchiseSuppliers and
            // the supplierFilter of the plain report below use User; each registered type must
            // stay aligned with the parameter type of the matching overloads.
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("supplierFilter", typeof(HashSet<DepartmentEntity>));
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("storeFilter", typeof(HashSet<Store>));
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("franchiseSuppliers", typeof(HashSet<User>));
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("deviationFilter", typeof(HashSet<OrderDeviationType>));

            // Same shape as the internal report minus the franchiseSuppliers argument, and its
            // supplierFilter is a set of User rather than DepartmentEntity.
            this.buildPurchasesDeviationsReportCaller = new RemoteMethodCaller("edi", "buildPurchasesDeviationsReport");
            this.buildPurchasesDeviationsReportCaller.AddArg("dateFrom", typeof(DateTime?));
            this.buildPurchasesDeviationsReportCaller.AddArg("dateTo", typeof(DateTime?));
            this.buildPurchasesDeviationsReportCaller.AddArg("supplierFilter", typeof(HashSet<User>));
            this.buildPurchasesDeviationsReportCaller.AddArg("storeFilter", typeof(HashSet<Store>));
            this.buildPurchasesDeviationsReportCaller.AddArg("deviationFilter", typeof(HashSet<OrderDeviationType>));

            // cancelOrders, confirmOrdersManually, executeOrdersManually and sendOrders each take
            // only an ICollection of EdiOrderDocument, so their callers differ just in the method
            // name string.
            this.cancelOrdersCaller = new RemoteMethodCaller("edi", "cancelOrders");
            this.cancelOrdersCaller.AddArg("orders", typeof(ICollection<EdiOrderDocument>));

            this.confirmOrdersManuallyCaller = new RemoteMethodCaller("edi", "confirmOrdersManually");
            this.confirmOrdersManuallyCaller.AddArg("orders", typeof(ICollection<EdiOrderDocument>));

            // createExternalEdiSystem and updateExternalEdiSystem share the id and name arguments
            // in that order; the update adds a bool delete as a third argument.
            this.createExternalEdiSystemCaller = new RemoteMethodCaller("edi", "createExternalEdiSystem");
            this.createExternalEdiSystemCaller.AddArg("id", typeof(Guid?));
            this.createExternalEdiSystemCaller.AddArg("name", typeof(string));

            // The only order method registered with a single EdiOrderDocument instead of a
            // collection; its overloads expect an EdiIncomingInvoice back.
            this.createInvoiceCaller = new RemoteMethodCaller("edi", "createInvoice");
            this.createInvoiceCaller.AddArg("ediOrder", typeof(EdiOrderDocument));

            // A collection of Guid ids plus one bool. The flag travels once with the whole
            // collection, so a single call cannot carry different values for different ids.
            this.deleteOrRestoreEdiSystemsCaller = new RemoteMethodCaller("edi", "deleteOrRestoreEdiSystems");
            this.deleteOrRestoreEdiSystemsCaller.AddArg("ediSystems", typeof(ICollection<Guid>));
            this.deleteOrRestoreEdiSystemsCaller.AddArg("delete", typeof(bool));

            // Registered like the other order actions but with a second, bool argument
            // createInvoice sent alongside the collection.
            this.despatchOrdersManuallyCaller = new RemoteMethodCaller("edi", "despatchOrdersManually");
            this.despatchOrdersManuallyCaller.AddArg("orders", typeof(ICollection<EdiOrderDocument>));
            this.despatchOrdersManuallyCaller.AddArg("createInvoice", typeof(bool));

            this.executeOrdersManuallyCaller = new RemoteMethodCaller("edi", "executeOrdersManually");
            this.executeOrdersManuallyCaller.AddArg("orders", typeof(ICollection<EdiOrderDocument>));

            // The id is registered as a nullable Guid, so a null ediOrderId is passed to the
            // caller as it is, without any check here.
            this.getInvoicesCaller = new RemoteMethodCaller("edi", "getInvoices");
            this.getInvoicesCaller.AddArg("ediOrderId", typeof(Guid?));

            this.sendOrdersCaller = new RemoteMethodCaller("edi", "sendOrders");
            this.sendOrdersCaller.AddArg("orders", typeof(ICollection<EdiOrderDocument>));

            // Four arguments in the order host, port, user, passwd; port is a nullable int, and
            // all four are sent as ordinary entries of the argument array.
            this.testKonturFtpConnectionCaller = new RemoteMethodCaller("edi", "testKonturFtpConnection");
            this.testKonturFtpConnectionCaller.AddArg("host", typeof(string));
            this.testKonturFtpConnectionCaller.AddArg("port", typeof(int?));
            this.testKonturFtpConnectionCaller.AddArg("user", typeof(string));
            this.testKonturFtpConnectionCaller.AddArg("passwd", typeof(string));

            this.updateExternalEdiSystemCaller = new RemoteMethodCaller("edi", "updateExternalEdiSystem");
            this.updateExternalEdiSystemCaller.AddArg("id", typeof(Guid?));
            this.updateExternalEdiSystemCaller.AddArg("name", typeof(string));
            // Unlike the nullable id, this delete flag is a plain bool, so every caller of
            // UpdateExternalEdiSystem must supply a value.
            this.updateExternalEdiSystemCaller.AddArg("delete", typeof(bool));
        }
        /// <summary>
        /// First group of overloads. Each returns the IServiceMethodCall that CreateCall builds,
        /// typed by the remote result type; no handlers, state or timeout are given at this stage.
        /// </summary>
        public IServiceMethodCall<List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter)
        {
            return this.buildInternalPurchasesDeviationsReportCaller.CreateCall<List<PurchasesDeviationsReportInternalItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            franchiseSuppliers,
            deviationFilter });
        }
        /// <summary>
        /// The internal report's result is typed as List, but this one is typed as ICollection of
        /// PurchasesDeviationsReportItem, and that same type is used in all three of its overloads.
        /// </summary>
        public IServiceMethodCall<ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter)
        {
            return this.buildPurchasesDeviationsReportCaller.CreateCall<ICollection<PurchasesDeviationsReportItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            deviationFilter });
        }
        /// <summary>
        /// For methods that yield no typed result, object is the type argument of CreateCall here
        /// and of Call in the Task group, while the callback overload takes a parameterless Action.
        /// </summary>
        public IServiceMethodCall<object> CancelOrders(ICollection<EdiOrderDocument> orders)
        {
            return this.cancelOrdersCaller.CreateCall<object>(new object[] { orders });
        }
        public IServiceMethodCall<object> ConfirmOrdersManually(ICollection<EdiOrderDocument> orders)
        {
            return this.confirmOrdersManuallyCaller.CreateCall<object>(new object[] { orders });
        }
        /// <summary>
        /// A nullable id is accepted, so the array may hold null in its first slot.
        /// </summary>
        public IServiceMethodCall<object> CreateExternalEdiSystem(System.Nullable<Guid> id, string name)
        {
            return this.createExternalEdiSystemCaller.CreateCall<object>(new object[] { id,
            name });
        }
        /// <summary>
        /// Besides GetInvoices, the only method in this group whose result is an invoice type;
        /// GetInvoices returns a collection of the same EdiIncomingInvoice.
        /// </summary>
        public IServiceMethodCall<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder)
        {
            return this.createInvoiceCaller.CreateCall<EdiIncomingInvoice>(new object[] { ediOrder });
        }
        public IServiceMethodCall<object> DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, bool delete)
        {
            return this.deleteOrRestoreEdiSystemsCaller.CreateCall<object>(new object[] { ediSystems,
            delete });
        }
        /// <summary>
        /// The bool createInvoice sits at index 1, after the orders, matching the registration
        /// order in the constructor.
        /// </summary>
        public IServiceMethodCall<object> DespatchOrdersManually(ICollection<EdiOrderDocument> orders, bool createInvoice)
        {
            return this.despatchOrdersManuallyCaller.CreateCall<object>(new object[] { orders,
            createInvoice });
        }
        public IServiceMethodCall<object> ExecuteOrdersManually(ICollection<EdiOrderDocument> orders)
        {
            return this.executeOrdersManuallyCaller.CreateCall<object>(new object[] { orders });
        }
        /// <summary>
        /// Result is a collection typed as ICollection, not List, in all three overloads of
        /// GetInvoices.
        /// </summary>
        public IServiceMethodCall<ICollection<EdiIncomingInvoice>> GetInvoices(System.Nullable<Guid> ediOrderId)
        {
            return this.getInvoicesCaller.CreateCall<ICollection<EdiIncomingInvoice>>(new object[] { ediOrderId });
        }
        public IServiceMethodCall<object> SendOrders(ICollection<EdiOrderDocument> orders)
        {
            return this.sendOrdersCaller.CreateCall<object>(new object[] { orders });
        }
        /// <summary>
        /// The values are placed in the array in the order host, port, user, passwd, the same order
        /// used for AddArg.
        /// </summary>
        public IServiceMethodCall<object> TestKonturFtpConnection(string host, int? port, string user, string passwd)
        {
            return this.testKonturFtpConnectionCaller.CreateCall<object>(new object[] { host,
            port,
            user,
            passwd });
        }
        /// <summary>
        /// Three values, with delete last; its position must match the third AddArg registration
        /// for this caller.
        /// </summary>
        public IServiceMethodCall<object> UpdateExternalEdiSystem(System.Nullable<Guid> id, string name, bool delete)
        {
            return this.updateExternalEdiSystemCaller.CreateCall<object>(new object[] { id,
            name,
            delete });
        }
        /// <summary>
        /// Second group. CallAsync takes the argument array, then the result handler, then the
        /// error handler, which is the reverse of the order in which these public methods receive
        /// errorHandler and resultHandler.
        /// </summary>
        public void BuildInternalPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<List<PurchasesDeviationsReportInternalItem>> resultHandler)
        {
            this.buildInternalPurchasesDeviationsReportCaller.CallAsync<List<PurchasesDeviationsReportInternalItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            franchiseSuppliers,
            deviationFilter }, resultHandler, errorHandler);
        }
        public void BuildPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<ICollection<PurchasesDeviationsReportItem>> resultHandler)
        {
            this.buildPurchasesDeviationsReportCaller.CallAsync<ICollection<PurchasesDeviationsReportItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            deviationFilter }, resultHandler, errorHandler);
        }
        /// <summary>
        /// Methods without a result use the non-generic CallAsync, so the handler is a plain Action
        /// that receives no value.
        /// </summary>
        public void CancelOrders(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.cancelOrdersCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler);
        }
        public void ConfirmOrdersManually(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.confirmOrdersManuallyCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler);
        }
        public void CreateExternalEdiSystem(System.Nullable<Guid> id, string name, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.createExternalEdiSystemCaller.CallAsync(new object[] { id,
            name }, resultHandler, errorHandler);
        }
        /// <summary>
        /// CreateInvoice and GetInvoices use the generic CallAsync, so their handlers receive the
        /// typed result.
        /// </summary>
        public void CreateInvoice(EdiOrderDocument ediOrder, AsyncErrorHandler errorHandler, Action<EdiIncomingInvoice> resultHandler)
        {
            this.createInvoiceCaller.CallAsync<EdiIncomingInvoice>(new object[] { ediOrder }, resultHandler, errorHandler);
        }
        public void DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteOrRestoreEdiSystemsCaller.CallAsync(new object[] { ediSystems,
            delete }, resultHandler, errorHandler);
        }
        /// <summary>
        /// The createInvoice flag goes into the argument array; errorHandler and resultHandler stay
        /// outside it.
        /// </summary>
        public void DespatchOrdersManually(ICollection<EdiOrderDocument> orders, bool createInvoice, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.despatchOrdersManuallyCaller.CallAsync(new object[] { orders,
            createInvoice }, resultHandler, errorHandler);
        }
        public void ExecuteOrdersManually(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.executeOrdersManuallyCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler);
        }
        /// <summary>
        /// The callback here receives an ICollection of EdiIncomingInvoice, the same type as the
        /// other two GetInvoices overloads.
        /// </summary>
        public void GetInvoices(System.Nullable<Guid> ediOrderId, AsyncErrorHandler errorHandler, Action<ICollection<EdiIncomingInvoice>> resultHandler)
        {
            this.getInvoicesCaller.CallAsync<ICollection<EdiIncomingInvoice>>(new object[] { ediOrderId }, resultHandler, errorHandler);
        }
        public void SendOrders(ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.sendOrdersCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler);
        }
        public void TestKonturFtpConnection(string host, int? port, string user, string passwd, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.testKonturFtpConnectionCaller.CallAsync(new object[] { host,
            port,
            user,
            passwd }, resultHandler, errorHandler);
        }
        public void UpdateExternalEdiSystem(System.Nullable<Guid> id, string name, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateExternalEdiSystemCaller.CallAsync(new object[] { id,
            name,
            delete }, resultHandler, errorHandler);
        }
        /// <summary>
        /// Third group. Call returns a Task of the result type; asyncState and requestTimeout are
        /// forwarded unchanged, and requestTimeout is null when the caller omits it.
        /// </summary>
        public Task<List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.buildInternalPurchasesDeviationsReportCaller.Call<List<PurchasesDeviationsReportInternalItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            franchiseSuppliers,
            deviationFilter }, asyncState, requestTimeout);
        }
        public Task<ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(System.Nullable<DateTime> dateFrom, System.Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.buildPurchasesDeviationsReportCaller.Call<ICollection<PurchasesDeviationsReportItem>>(new object[] { dateFrom,
            dateTo,
            supplierFilter,
            storeFilter,
            deviationFilter }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The Task is typed as object for methods whose callback overload has no result value,
        /// matching the object type argument of the CreateCall overload of the same method.
        /// </summary>
        public Task<object> CancelOrders(ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.cancelOrdersCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }
        public Task<object> ConfirmOrdersManually(ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.confirmOrdersManuallyCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }
        public Task<object> CreateExternalEdiSystem(System.Nullable<Guid> id, string name, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.createExternalEdiSystemCaller.Call<object>(new object[] { id,
            name }, asyncState, requestTimeout);
        }
        /// <summary>
        /// Returns a Task of EdiIncomingInvoice, the same result type as the other two
        /// CreateInvoice overloads.
        /// </summary>
        public Task<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.createInvoiceCaller.Call<EdiIncomingInvoice>(new object[] { ediOrder }, asyncState, requestTimeout);
        }
        public Task<object> DeleteOrRestoreEdiSystems(ICollection<Guid> ediSystems, bool delete, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.deleteOrRestoreEdiSystemsCaller.Call<object>(new object[] { ediSystems,
            delete }, asyncState, requestTimeout);
        }
        public Task<object> DespatchOrdersManually(ICollection<EdiOrderDocument> orders, bool createInvoice, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.despatchOrdersManuallyCaller.Call<object>(new object[] { orders,
            createInvoice }, asyncState, requestTimeout);
        }
        public Task<object> ExecuteOrdersManually(ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.executeOrdersManuallyCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }
        /// <summary>
        /// Like the other GetInvoices overloads, a null ediOrderId is sent through without a check.
        /// </summary>
        public Task<ICollection<EdiIncomingInvoice>> GetInvoices(System.Nullable<Guid> ediOrderId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getInvoicesCaller.Call<ICollection<EdiIncomingInvoice>>(new object[] { ediOrderId }, asyncState, requestTimeout);
        }
        public Task<object> SendOrders(ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.sendOrdersCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The four connection values go in the same order as in the other two overloads;
        /// asyncState and requestTimeout stay outside the array.
        /// </summary>
        public Task<object> TestKonturFtpConnection(string host, int? port, string user, string passwd, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.testKonturFtpConnectionCaller.Call<object>(new object[] { host,
            port,
            user,
            passwd }, asyncState, requestTimeout);
        }
        /// <summary>
        /// Like every Task overload here, asyncState and requestTimeout are given to Call after the
        /// argument array rather than inside it, so they are not among the registered arguments.
        /// </summary>
        public Task<object> UpdateExternalEdiSystem(System.Nullable<Guid> id, string name, bool delete, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.updateExternalEdiSystemCaller.Call<object>(new object[] { id,
            name,
            delete }, asyncState, requestTimeout);
        }
    }
}
