/*
 * Client-side proxy for the remote EdiService. Each of its thirteen operations is bound once, in
 * the constructor, to a RemoteMethodCaller that holds the service name, the camelCase remote
 * method name and the argument names and types in order. Every operation is offered in three
 * shapes that share that caller: a CreateCall form that returns an IServiceMethodCall; a callback
 * form that takes an AsyncErrorHandler and a result handler; and a Task form that takes an async
 * state object and an optional request timeout. The readonly callers are the only state, and each
 * method just packs its parameters in the order the constructor registered them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Runtime.Serialization; using System.Xml;

using System.Threading.Tasks;
using Brarovo.Framework.Common.Streams;namespace Brarovo.Data.V3
{
    /// <summary>
    /// The class and its constructor are both internal, so code outside this assembly sees only the
    /// IEdiService interface.
    /// </summary>
    internal class EdiService : IEdiService
    {
        /// <summary>
        /// There is one caller per remote operation. The three overloads of that operation share
        /// it, so changing an argument list means changing the AddArg calls and all three call
        /// sites together.
        /// </summary>
        private readonly RemoteMethodCaller buildInternalPurchasesDeviationsReportCaller;
        private readonly RemoteMethodCaller buildPurchasesDeviationsReportCaller;
        /// <summary>
        /// Cancel, confirm, despatch, execute and send all work on a collection of
        /// EdiOrderDocument; only despatch takes an extra argument.
        /// </summary>
        private readonly RemoteMethodCaller cancelOrdersCaller;
        private readonly RemoteMethodCaller confirmOrdersManuallyCaller;
        private readonly RemoteMethodCaller createExternalEdiSystemCaller;
        private readonly RemoteMethodCaller createInvoiceCaller;
        private readonly RemoteMethodCaller deleteOrRestoreEdiSystemsCaller;
        private readonly RemoteMethodCaller despatchOrdersManuallyCaller;
        private readonly RemoteMethodCaller executeOrdersManuallyCaller;
        private readonly RemoteMethodCaller getInvoicesCaller;
        private readonly RemoteMethodCaller sendOrdersCaller;
        /// <summary>
        /// Binds the FTP connection test, the only operation here whose arguments are connection
        /// settings rather than documents, ids or filters.
        /// </summary>
        private readonly RemoteMethodCaller testKonturFtpConnectionCaller;
        private readonly RemoteMethodCaller updateExternalEdiSystemCaller;

        /// <summary>
        /// Builds every caller and registers its arguments in positional order. The object arrays
        /// built by the callback and Task forms, and the values passed to CreateCall, follow this
        /// same sequence.
        /// </summary>
        internal EdiService()
        {
            // Registers six arguments: two nullable dates and four set filters. Here
            // supplierFilter is a set of DepartmentEntity and franchiseSuppliers is a set of User.
            // In the report registered next, supplierFilter is a set of User.
            this.buildInternalPurchasesDeviationsReportCaller = new RemoteMethodCaller("EdiService", "buildInternalPurchasesDeviationsReport");
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("dateFrom", typeof(Nullable<DateTime>)); 
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("dateTo", typeof(Nullable<DateTime>)); 
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("supplierFilter", typeof(HashSet<DepartmentEntity>)); 
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("storeFilter", typeof(HashSet<Store>)); 
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("franchiseSuppliers", typeof(HashSet<User>)); 
            this.buildInternalPurchasesDeviationsReportCaller.AddArg("deviationFilter", typeof(HashSet<OrderDeviationType>)); 
            // Same shape as the internal report but without franchiseSuppliers, so five arguments
            // are registered.
            this.buildPurchasesDeviationsReportCaller = new RemoteMethodCaller("EdiService", "buildPurchasesDeviationsReport");
            this.buildPurchasesDeviationsReportCaller.AddArg("dateFrom", typeof(Nullable<DateTime>)); 
            this.buildPurchasesDeviationsReportCaller.AddArg("dateTo", typeof(Nullable<DateTime>)); 
            this.buildPurchasesDeviationsReportCaller.AddArg("supplierFilter", typeof(HashSet<User>)); 
            this.buildPurchasesDeviationsReportCaller.AddArg("storeFilter", typeof(HashSet<Store>)); 
            this.buildPurchasesDeviationsReportCaller.AddArg("deviationFilter", typeof(HashSet<OrderDeviationType>)); 
            // Each single-argument order action registers one argument named orders, typed as
            // ICollection<EdiOrderDocument>.
            this.cancelOrdersCaller = new RemoteMethodCaller("EdiService", "cancelOrders");
            this.cancelOrdersCaller.AddArg("orders", typeof(System.Collections.Generic.ICollection<EdiOrderDocument>)); 
            this.confirmOrdersManuallyCaller = new RemoteMethodCaller("EdiService", "confirmOrdersManually");
            this.confirmOrdersManuallyCaller.AddArg("orders", typeof(System.Collections.Generic.ICollection<EdiOrderDocument>)); 
            // The id is a nullable Guid, so null is a permitted value. Create registers id and
            // name only, while update below adds a Boolean delete flag.
            this.createExternalEdiSystemCaller = new RemoteMethodCaller("EdiService", "createExternalEdiSystem");
            this.createExternalEdiSystemCaller.AddArg("id", typeof(Nullable<Guid>)); 
            this.createExternalEdiSystemCaller.AddArg("name", typeof(String)); 
            // This is the only operation that takes a single EdiOrderDocument rather than a
            // collection of them.
            this.createInvoiceCaller = new RemoteMethodCaller("EdiService", "createInvoice");
            this.createInvoiceCaller.AddArg("ediOrder", typeof(EdiOrderDocument)); 
            // One Boolean travels with the whole collection of Guid ids, so a single call applies
            // the same delete value to every id. Treating some systems one way and others the
            // other way takes two calls.
            this.deleteOrRestoreEdiSystemsCaller = new RemoteMethodCaller("EdiService", "deleteOrRestoreEdiSystems");
            this.deleteOrRestoreEdiSystemsCaller.AddArg("ediSystems", typeof(System.Collections.Generic.ICollection<Guid>)); 
            this.deleteOrRestoreEdiSystemsCaller.AddArg("delete", typeof(Boolean)); 
            // The createInvoice Boolean is registered after the orders, so it comes second in
            // every despatch argument array.
            this.despatchOrdersManuallyCaller = new RemoteMethodCaller("EdiService", "despatchOrdersManually");
            this.despatchOrdersManuallyCaller.AddArg("orders", typeof(System.Collections.Generic.ICollection<EdiOrderDocument>)); 
            this.despatchOrdersManuallyCaller.AddArg("createInvoice", typeof(Boolean)); 
            this.executeOrdersManuallyCaller = new RemoteMethodCaller("EdiService", "executeOrdersManually");
            this.executeOrdersManuallyCaller.AddArg("orders", typeof(System.Collections.Generic.ICollection<EdiOrderDocument>)); 
            // The single argument is a nullable Guid order id.
            this.getInvoicesCaller = new RemoteMethodCaller("EdiService", "getInvoices");
            this.getInvoicesCaller.AddArg("ediOrderId", typeof(Nullable<Guid>)); 
            this.sendOrdersCaller = new RemoteMethodCaller("EdiService", "sendOrders");
            this.sendOrdersCaller.AddArg("orders", typeof(System.Collections.Generic.ICollection<EdiOrderDocument>)); 
            // Registers four arguments in the order host, port, user, passwd. The port is a
            // nullable Int32, and the other three are plain String values.
            this.testKonturFtpConnectionCaller = new RemoteMethodCaller("EdiService", "testKonturFtpConnection");
            this.testKonturFtpConnectionCaller.AddArg("host", typeof(String)); 
            this.testKonturFtpConnectionCaller.AddArg("port", typeof(Nullable<Int32>)); 
            this.testKonturFtpConnectionCaller.AddArg("user", typeof(String)); 
            this.testKonturFtpConnectionCaller.AddArg("passwd", typeof(String)); 
            // Same id and name as create, plus a trailing Boolean delete.
            this.updateExternalEdiSystemCaller = new RemoteMethodCaller("EdiService", "updateExternalEdiSystem");
            this.updateExternalEdiSystemCaller.AddArg("id", typeof(Nullable<Guid>)); 
            this.updateExternalEdiSystemCaller.AddArg("name", typeof(String)); 
            this.updateExternalEdiSystemCaller.AddArg("delete", typeof(Boolean)); 
        }

        /// <summary>
        /// Passes the six values straight to CreateCall in registration order, with the result
        /// typed as a List of internal report items.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter)
        {
            return this.buildInternalPurchasesDeviationsReportCaller.CreateCall<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>>(dateFrom, dateTo, supplierFilter, storeFilter, franchiseSuppliers, deviationFilter);
        }

        /// <summary>
        /// The result type is ICollection, not the List used by the internal report, so callers of
        /// the two reports receive different collection types.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter)
        {
            return this.buildPurchasesDeviationsReportCaller.CreateCall<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>>(dateFrom, dateTo, supplierFilter, storeFilter, deviationFilter);
        }

        /// <summary>
        /// Operations that yield no value use object as the result type in the CreateCall and Task
        /// forms.
        /// </summary>
        public IServiceMethodCall<object> CancelOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders)
        {
            return this.cancelOrdersCaller.CreateCall<object>(orders);
        }

        public IServiceMethodCall<object> ConfirmOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders)
        {
            return this.confirmOrdersManuallyCaller.CreateCall<object>(orders);
        }

        public IServiceMethodCall<object> CreateExternalEdiSystem(Nullable<Guid> id, String name)
        {
            return this.createExternalEdiSystemCaller.CreateCall<object>(id, name);
        }

        /// <summary>
        /// Typed to produce one EdiIncomingInvoice, whereas GetInvoices produces a collection of
        /// them.
        /// </summary>
        public IServiceMethodCall<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder)
        {
            return this.createInvoiceCaller.CreateCall<EdiIncomingInvoice>(ediOrder);
        }

        /// <summary>
        /// The ids come first and the flag second, matching the constructor.
        /// </summary>
        public IServiceMethodCall<object> DeleteOrRestoreEdiSystems(System.Collections.Generic.ICollection<Guid> ediSystems, Boolean delete)
        {
            return this.deleteOrRestoreEdiSystemsCaller.CreateCall<object>(ediSystems, delete);
        }

        /// <summary>
        /// The orders come first and the createInvoice flag second, matching the constructor.
        /// </summary>
        public IServiceMethodCall<object> DespatchOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, Boolean createInvoice)
        {
            return this.despatchOrdersManuallyCaller.CreateCall<object>(orders, createInvoice);
        }

        public IServiceMethodCall<object> ExecuteOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders)
        {
            return this.executeOrdersManuallyCaller.CreateCall<object>(orders);
        }

        /// <summary>
        /// The result is an ICollection of EdiIncomingInvoice for the one nullable order id.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<EdiIncomingInvoice>> GetInvoices(Nullable<Guid> ediOrderId)
        {
            return this.getInvoicesCaller.CreateCall<System.Collections.Generic.ICollection<EdiIncomingInvoice>>(ediOrderId);
        }

        public IServiceMethodCall<object> SendOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders)
        {
            return this.sendOrdersCaller.CreateCall<object>(orders);
        }

        /// <summary>
        /// The user and passwd parameters are both String, so swapping them would still compile.
        /// Their order must be kept in step with the constructor by hand.
        /// </summary>
        public IServiceMethodCall<object> TestKonturFtpConnection(String host, Nullable<Int32> port, String user, String passwd)
        {
            return this.testKonturFtpConnectionCaller.CreateCall<object>(host, port, user, passwd);
        }

        /// <summary>
        /// Three values go in the order id, name, delete.
        /// </summary>
        public IServiceMethodCall<object> UpdateExternalEdiSystem(Nullable<Guid> id, String name, Boolean delete)
        {
            return this.updateExternalEdiSystemCaller.CreateCall<object>(id, name, delete);
        }

        /// <summary>
        /// Callback form: wraps the parameters in an object array in registration order. It passes
        /// resultHandler before errorHandler to CallAsync, the reverse of this method's own
        /// parameter order.
        /// </summary>
        public void BuildInternalPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>> resultHandler)
        {
            // The null deserialization context is cast to IDeserializationContext, which gives the
            // argument that static type.
            buildInternalPurchasesDeviationsReportCaller.CallAsync<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>>(new object[] { dateFrom, dateTo, supplierFilter, storeFilter, franchiseSuppliers, deviationFilter }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Same pattern with five values; the handler receives an ICollection of report items.
        /// </summary>
        public void BuildPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>> resultHandler)
        {
            buildPurchasesDeviationsReportCaller.CallAsync<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>>(new object[] { dateFrom, dateTo, supplierFilter, storeFilter, deviationFilter }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Operations without a result use the non-generic CallAsync with a parameterless Action,
        /// so the result handler receives no value.
        /// </summary>
        public void CancelOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            cancelOrdersCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ConfirmOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            confirmOrdersManuallyCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void CreateExternalEdiSystem(Nullable<Guid> id, String name, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            createExternalEdiSystemCaller.CallAsync(new object[] { id, name }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Uses the generic CallAsync, so the handler receives the created EdiIncomingInvoice.
        /// </summary>
        public void CreateInvoice(EdiOrderDocument ediOrder, AsyncErrorHandler errorHandler, Action<EdiIncomingInvoice> resultHandler)
        {
            createInvoiceCaller.CallAsync<EdiIncomingInvoice>(new object[] { ediOrder }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The bool keyword here and Boolean elsewhere are the same System.Boolean type. The
        /// overloads of this operation differ only by their trailing parameters.
        /// </summary>
        public void DeleteOrRestoreEdiSystems(System.Collections.Generic.ICollection<Guid> ediSystems, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteOrRestoreEdiSystemsCaller.CallAsync(new object[] { ediSystems, delete }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void DespatchOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, bool createInvoice, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            despatchOrdersManuallyCaller.CallAsync(new object[] { orders, createInvoice }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ExecuteOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            executeOrdersManuallyCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The handler receives the invoice collection typed as
        /// ICollection&lt;EdiIncomingInvoice&gt;.
        /// </summary>
        public void GetInvoices(Nullable<Guid> ediOrderId, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<EdiIncomingInvoice>> resultHandler)
        {
            getInvoicesCaller.CallAsync<System.Collections.Generic.ICollection<EdiIncomingInvoice>>(new object[] { ediOrderId }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void SendOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            sendOrdersCaller.CallAsync(new object[] { orders }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The four values are packed in the same host, port, user, passwd order as the constructor
        /// registered.
        /// </summary>
        public void TestKonturFtpConnection(String host, Nullable<Int32> port, String user, String passwd, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            testKonturFtpConnectionCaller.CallAsync(new object[] { host, port, user, passwd }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void UpdateExternalEdiSystem(Nullable<Guid> id, String name, Boolean delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateExternalEdiSystemCaller.CallAsync(new object[] { id, name, delete }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Task form: builds the same object array as the callback form and passes asyncState and
        /// requestTimeout through. The timeout defaults to null when omitted, and the Task from
        /// Call is returned without being awaited here.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>> BuildInternalPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<DepartmentEntity> supplierFilter, HashSet<Store> storeFilter, HashSet<User> franchiseSuppliers, HashSet<OrderDeviationType> deviationFilter, object asyncState, TimeSpan? requestTimeout = default)
        {
            return buildInternalPurchasesDeviationsReportCaller.Call<System.Collections.Generic.List<PurchasesDeviationsReportInternalItem>>(new object[] { dateFrom, dateTo, supplierFilter, storeFilter, franchiseSuppliers, deviationFilter }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>> BuildPurchasesDeviationsReport(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, HashSet<User> supplierFilter, HashSet<Store> storeFilter, HashSet<OrderDeviationType> deviationFilter, object asyncState, TimeSpan? requestTimeout = default)
        {
            return buildPurchasesDeviationsReportCaller.Call<System.Collections.Generic.ICollection<PurchasesDeviationsReportItem>>(new object[] { dateFrom, dateTo, supplierFilter, storeFilter, deviationFilter }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Result-less operations return Task&lt;object&gt; in this form.
        /// </summary>
        public System.Threading.Tasks.Task<object> CancelOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = default)
        {
            return cancelOrdersCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> ConfirmOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = default)
        {
            return confirmOrdersManuallyCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> CreateExternalEdiSystem(Nullable<Guid> id, String name, object asyncState, TimeSpan? requestTimeout = default)
        {
            return createExternalEdiSystemCaller.Call<object>(new object[] { id, name }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task result is a single EdiIncomingInvoice.
        /// </summary>
        public System.Threading.Tasks.Task<EdiIncomingInvoice> CreateInvoice(EdiOrderDocument ediOrder, object asyncState, TimeSpan? requestTimeout = default)
        {
            return createInvoiceCaller.Call<EdiIncomingInvoice>(new object[] { ediOrder }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> DeleteOrRestoreEdiSystems(System.Collections.Generic.ICollection<Guid> ediSystems, bool delete, object asyncState, TimeSpan? requestTimeout = default)
        {
            return deleteOrRestoreEdiSystemsCaller.Call<object>(new object[] { ediSystems, delete }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The createInvoice flag stays second in the array, as in the other two despatch
        /// overloads.
        /// </summary>
        public System.Threading.Tasks.Task<object> DespatchOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, bool createInvoice, object asyncState, TimeSpan? requestTimeout = default)
        {
            return despatchOrdersManuallyCaller.Call<object>(new object[] { orders, createInvoice }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> ExecuteOrdersManually(System.Collections.Generic.ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = default)
        {
            return executeOrdersManuallyCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<EdiIncomingInvoice>> GetInvoices(Nullable<Guid> ediOrderId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return getInvoicesCaller.Call<System.Collections.Generic.ICollection<EdiIncomingInvoice>>(new object[] { ediOrderId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SendOrders(System.Collections.Generic.ICollection<EdiOrderDocument> orders, object asyncState, TimeSpan? requestTimeout = default)
        {
            return sendOrdersCaller.Call<object>(new object[] { orders }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Keeps the host, port, user, passwd order shared with the constructor and the other two
        /// overloads.
        /// </summary>
        public System.Threading.Tasks.Task<object> TestKonturFtpConnection(String host, Nullable<Int32> port, String user, String passwd, object asyncState, TimeSpan? requestTimeout = default)
        {
            return testKonturFtpConnectionCaller.Call<object>(new object[] { host, port, user, passwd }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array order is id, name, delete, matching the three values registered for update.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateExternalEdiSystem(Nullable<Guid> id, String name, bool delete, object asyncState, TimeSpan? requestTimeout = default)
        {
            return updateExternalEdiSystemCaller.Call<object>(new object[] { id, name, delete }, asyncState, requestTimeout);
        }


    }
}
