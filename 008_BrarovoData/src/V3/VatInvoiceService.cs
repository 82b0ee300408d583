/*
 * Exposes four remote VAT invoice operations as client calls: creating and printing invoices for
 * orders, building an invoices report, fetching invoice data for orders by session ids, and
 * printing duplicates of existing invoices. Each operation comes in three forms: a call object
 * from CreateCall, a callback call through CallAsync, and a Task from Call. All three forms
 * delegate to one RemoteMethodCaller per remote method, built in the constructor. The constructor
 * registers argument names and types in order, and every overload builds its object array in that
 * same order. Both printing operations yield VatInvoicePrintData.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Services;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
    internal class VatInvoiceService : IVatInvoiceService {
        
        /// <summary>
        /// Takes a Dictionary from Guid to Customer plus a bool invoicePerOrder. Because it is a
        /// Dictionary, the map cannot hold the same Guid twice, so each key is paired with exactly
        /// one Customer.
        /// </summary>
        private readonly RemoteMethodCaller createAndPrintInvoiceCaller;
        
        /// <summary>
        /// Five arguments: two nullable dates, a Guid collection, a DepartmentEntity collection and
        /// a bool. dateFrom and dateTo share a type, so swapping them in an overload compiles but
        /// sends each value under the other name.
        /// </summary>
        private readonly RemoteMethodCaller createInvoicesReportCaller;
        
        /// <summary>
        /// Registered with the concrete List&lt;Guid&gt; rather than ICollection, and the public
        /// overloads take List&lt;Guid&gt; to match.
        /// </summary>
        private readonly RemoteMethodCaller getOrdersWithVatInvoiceDataCaller;
        
        /// <summary>
        /// Takes a collection of invoice Guids and, like createAndPrintInvoice, returns
        /// VatInvoicePrintData.
        /// </summary>
        private readonly RemoteMethodCaller printInvoiceDuplicateCaller;
        
        internal VatInvoiceService() {
            this.createAndPrintInvoiceCaller = new RemoteMethodCaller("VatInvoiceService", "createAndPrintInvoice");
            this.createAndPrintInvoiceCaller.AddArg("ordersWithCustomers", typeof(System.Collections.Generic.Dictionary<System.Guid, Customer>));
            this.createAndPrintInvoiceCaller.AddArg("invoicePerOrder", typeof(bool));
            this.createInvoicesReportCaller = new RemoteMethodCaller("VatInvoiceService", "createInvoicesReport");
            this.createInvoicesReportCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.createInvoicesReportCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.createInvoicesReportCaller.AddArg("customers", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.createInvoicesReportCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            this.createInvoicesReportCaller.AddArg("groupByVat", typeof(bool));
            this.getOrdersWithVatInvoiceDataCaller = new RemoteMethodCaller("VatInvoiceService", "getOrdersWithVatInvoiceData");
            this.getOrdersWithVatInvoiceDataCaller.AddArg("sessions", typeof(System.Collections.Generic.List<System.Guid>));
            this.printInvoiceDuplicateCaller = new RemoteMethodCaller("VatInvoiceService", "printInvoiceDuplicate");
            this.printInvoiceDuplicateCaller.AddArg("invoiceIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
        }
        
        /// <summary>
        /// Example: CreateAndPrintInvoice(map, true) sends [map, true], so invoicePerOrder is true.
        /// The dictionary itself is placed in the array as is.
        /// </summary>
        public IServiceMethodCall<VatInvoicePrintData> CreateAndPrintInvoice(System.Collections.Generic.Dictionary<System.Guid, Customer> ordersWithCustomers, bool invoicePerOrder) {
            return this.createAndPrintInvoiceCaller.CreateCall<VatInvoicePrintData>(new object[] {
                        ordersWithCustomers,
                        invoicePerOrder});
        }
        
        /// <summary>
        /// Either date may be null, since both are boxed from Nullable&lt;DateTime&gt;. A date with
        /// no value becomes a null array element rather than a default DateTime.
        /// </summary>
        public IServiceMethodCall<VatInvoiceReportData> CreateInvoicesReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<System.Guid> customers, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool groupByVat) {
            return this.createInvoicesReportCaller.CreateCall<VatInvoiceReportData>(new object[] {
                        dateFrom,
                        dateTo,
                        customers,
                        departments,
                        groupByVat});
        }
        
        public IServiceMethodCall<System.Collections.Generic.ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(System.Collections.Generic.List<System.Guid> sessions) {
            return this.getOrdersWithVatInvoiceDataCaller.CreateCall<System.Collections.Generic.ICollection<OrderVatInvoiceData>>(new object[] {
                        sessions});
        }
        
        public IServiceMethodCall<VatInvoicePrintData> PrintInvoiceDuplicate(System.Collections.Generic.ICollection<System.Guid> invoiceIds) {
            return this.printInvoiceDuplicateCaller.CreateCall<VatInvoicePrintData>(new object[] {
                        invoiceIds});
        }
        
        /// <summary>
        /// As in every callback overload here, the handlers go to CallAsync as resultHandler then
        /// errorHandler, the reverse of the parameter order. The generic form passes the typed
        /// result to resultHandler.
        /// </summary>
        public void CreateAndPrintInvoice(System.Collections.Generic.Dictionary<System.Guid, Customer> ordersWithCustomers, bool invoicePerOrder, AsyncErrorHandler errorHandler, System.Action<VatInvoicePrintData> resultHandler) {
            this.createAndPrintInvoiceCaller.CallAsync<VatInvoicePrintData>(new object[] {
                        ordersWithCustomers,
                        invoicePerOrder}, resultHandler, errorHandler, null);
        }
        
        public void CreateInvoicesReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<System.Guid> customers, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool groupByVat, AsyncErrorHandler errorHandler, System.Action<VatInvoiceReportData> resultHandler) {
            this.createInvoicesReportCaller.CallAsync<VatInvoiceReportData>(new object[] {
                        dateFrom,
                        dateTo,
                        customers,
                        departments,
                        groupByVat}, resultHandler, errorHandler, null);
        }
        
        public void GetOrdersWithVatInvoiceData(System.Collections.Generic.List<System.Guid> sessions, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<OrderVatInvoiceData>> resultHandler) {
            this.getOrdersWithVatInvoiceDataCaller.CallAsync<System.Collections.Generic.ICollection<OrderVatInvoiceData>>(new object[] {
                        sessions}, resultHandler, errorHandler, null);
        }
        
        public void PrintInvoiceDuplicate(System.Collections.Generic.ICollection<System.Guid> invoiceIds, AsyncErrorHandler errorHandler, System.Action<VatInvoicePrintData> resultHandler) {
            this.printInvoiceDuplicateCaller.CallAsync<VatInvoicePrintData>(new object[] {
                        invoiceIds}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// The Task forms forward asyncState unchanged and let requestTimeout default to null.
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoicePrintData> CreateAndPrintInvoice(System.Collections.Generic.Dictionary<System.Guid, Customer> ordersWithCustomers, bool invoicePerOrder, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.createAndPrintInvoiceCaller.Call<VatInvoicePrintData>(new object[] {
                        ordersWithCustomers,
                        invoicePerOrder}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Builds the same five-element array as the other two report overloads. Any change to the
        /// report's arguments has to be made in the constructor and in all three overloads.
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoiceReportData> CreateInvoicesReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<System.Guid> customers, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool groupByVat, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.createInvoicesReportCaller.Call<VatInvoiceReportData>(new object[] {
                        dateFrom,
                        dateTo,
                        customers,
                        departments,
                        groupByVat}, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(System.Collections.Generic.List<System.Guid> sessions, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.getOrdersWithVatInvoiceDataCaller.Call<System.Collections.Generic.ICollection<OrderVatInvoiceData>>(new object[] {
                        sessions}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Duplicate printing needs only the invoice ids. The collection goes into the array
        /// without copying or validation here.
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoicePrintData> PrintInvoiceDuplicate(System.Collections.Generic.ICollection<System.Guid> invoiceIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.printInvoiceDuplicateCaller.Call<VatInvoicePrintData>(new object[] {
                        invoiceIds}, asyncState, requestTimeout);
        }
    }
}
