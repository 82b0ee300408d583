/*
 * Declares VAT invoice operations: creating and printing invoices for orders, printing duplicates
 * of existing invoices, building an invoice report, and listing orders with their invoice data.
 * Each comes as an IServiceMethodCall, a callback pair, and a Task with caller state and an
 * optional timeout.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public interface IVatInvoiceService
    {
        /// <summary>
        /// Takes a Guid-to-Customer map, so each key appears once with one Customer;
        /// invoicePerOrder is passed alongside it, and the result is VatInvoicePrintData.
        /// </summary>
        IServiceMethodCall<VatInvoicePrintData> CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder);

        /// <summary>
        /// Customers are given as Guids and departments as DepartmentEntity values, and groupByVat
        /// is the only grouping switch in the signature.
        /// </summary>
        IServiceMethodCall<VatInvoiceReportData> CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat);

        IServiceMethodCall<ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(List<Guid> sessions);

        /// <summary>
        /// Returns the same VatInvoicePrintData type as CreateAndPrintInvoice but takes only
        /// invoice ids.
        /// </summary>
        IServiceMethodCall<VatInvoicePrintData> PrintInvoiceDuplicate(ICollection<Guid> invoiceIds);

        void CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder, AsyncErrorHandler errorHandler, System.Action<VatInvoicePrintData> resultHandler);

        void CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat, AsyncErrorHandler errorHandler, System.Action<VatInvoiceReportData> resultHandler);

        void GetOrdersWithVatInvoiceData(List<Guid> sessions, AsyncErrorHandler errorHandler, System.Action<ICollection<OrderVatInvoiceData>> resultHandler);

        void PrintInvoiceDuplicate(ICollection<Guid> invoiceIds, AsyncErrorHandler errorHandler, System.Action<VatInvoicePrintData> resultHandler);

        System.Threading.Tasks.Task<VatInvoicePrintData> CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<VatInvoiceReportData> CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(List<Guid> sessions, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<VatInvoicePrintData> PrintInvoiceDuplicate(ICollection<Guid> invoiceIds, object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
