/*
 * Declares queries for unpaid invoice and outgoing documents and calls that record payments
 * against them. The queries map each AbstractInvoiceDocument to its DocumentPaymentInfo, nested
 * one level deeper when grouped by counterparty User. The two Set calls take lists of payment
 * items and return a list of AccountingTransaction. Every operation comes as an
 * IServiceMethodCall, as a callback pair and as a Task with caller state and an optional timeout.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	public interface IUnpaidDocumentsService
	{
		/// <summary>
		/// The date range comes before the counterparty here, while GetAvailableUnpaidDocuments
		/// takes the counterparty set first and the dates last, so argument order differs between
		/// these queries.
		/// </summary>
		IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate);

		/// <summary>
		/// Accepts several counterparties at once and nests the result: the outer key is the User,
		/// and the inner dictionary maps that user's documents to their payment info. Unlike the
		/// single-counterparty queries, it has no useDueDate flag.
		/// </summary>
		IServiceMethodCall<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo);

		/// <summary>
		/// Returns a DateInterval per Account for the given document id and DocumentType.
		/// </summary>
		IServiceMethodCall<Dictionary<Account, DateInterval>> GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType);

		/// <summary>
		/// Shares its parameter order and result shape with GetAllUnpaidDocuments and
		/// GetUnpaidOutgoingDocuments, so a caller that builds those arguments can switch between
		/// the three.
		/// </summary>
		IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate);

		IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate);

		/// <summary>
		/// Returns a single DocumentPaymentInfo for one document, identified by its id and
		/// DocumentType together with the user.
		/// </summary>
		IServiceMethodCall<DocumentPaymentInfo> GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType);

		/// <summary>
		/// isConsolidatedReport is passed alongside the invoice list, and the result is a list of
		/// AccountingTransaction for the payments set.
		/// </summary>
		IServiceMethodCall<List<AccountingTransaction>> SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport);

		/// <summary>
		/// Mirrors SetPaymentsForInvoices for outgoing documents, with OutgoingDocumentPaymentItem
		/// entries in place of InvoicePaymentItem.
		/// </summary>
		IServiceMethodCall<List<AccountingTransaction>> SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport);

		/// <summary>
		/// The callback forms take the same arguments, followed by an AsyncErrorHandler and an
		/// Action that receives the same result type as the call-object form.
		/// </summary>
		void GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, System.Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler);

		void GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, System.Action<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> resultHandler);

		void GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType, AsyncErrorHandler errorHandler, System.Action<Dictionary<Account, DateInterval>> resultHandler);

		void GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, System.Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler);

		void GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, System.Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler);

		void GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType, AsyncErrorHandler errorHandler, System.Action<DocumentPaymentInfo> resultHandler);

		void SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport, AsyncErrorHandler errorHandler, System.Action<List<AccountingTransaction>> resultHandler);

		void SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport, AsyncErrorHandler errorHandler, System.Action<List<AccountingTransaction>> resultHandler);

		System.Threading.Tasks.Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<Dictionary<Account, DateInterval>> GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<DocumentPaymentInfo> GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<List<AccountingTransaction>> SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<List<AccountingTransaction>> SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport, object asyncState, System.TimeSpan? requestTimeout = null);

	}
}
