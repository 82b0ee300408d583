/*
 * Declares the client contract for scheduled payments and the payment requests they are generated
 * from. It covers reading both by date range and department, saving, deleting and undeleting,
 * setting the paid state, generating payments from requests, and creating or looking up their
 * transactions. Each of the twelve operations comes in three forms. The first returns an
 * IServiceMethodCall that the caller runs later with CallSync or CallAsync. The second takes an
 * AsyncErrorHandler plus a result callback, and the third returns a Task with an optional request
 * timeout.
 */
using System;
using System.Collections.Generic;
using Guid = System.Guid;

namespace Brarovo.Data
{
    /// <summary>
    /// The first block holds the call-object forms, and the second holds the callback and Task
    /// forms in matching pairs, with the same leading arguments in every form of an operation.
    /// </summary>
    public interface IScheduledPaymentService
    {
        /// <summary>
        /// A single isPaid value covers the whole list, so setting some payments paid and others
        /// unpaid takes two calls. The outcome comes back as one list of ChangePaymentStatusResult
        /// for the batch.
        /// </summary>
        IServiceMethodCall<List<ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(List<AbstractScheduledPayment> payments, bool isPaid);
        /// <summary>
        /// Takes whole payment objects rather than ids. GetExistsScheduledPaymentsTransactions
        /// takes the same list shape, so the same payments can be checked for transactions and then
        /// passed here.
        /// </summary>
        IServiceMethodCall<List<CreateTransactionResult>> CreateScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments);
        /// <summary>
        /// Payments are deleted by id, and the batch yields DeletePaymentResult items. Request
        /// deletion, by contrast, reports only completion.
        /// </summary>
        IServiceMethodCall<List<DeletePaymentResult>> DeleteScheduledPayments(List<Guid> paymentsIds);

        /// <summary>
        /// The object result type means the call signals only completion or failure, with no
        /// per-item outcome. UndeleteScheduledPaymentsRequests takes the same kind of id list.
        /// </summary>
        IServiceMethodCall<object> DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds);
        /// <summary>
        /// Generation and GetGenerateScheduledPaymentsCount take the same two arguments, so the
        /// count can be asked for first with the exact inputs a later generate call will use.
        /// </summary>
        IServiceMethodCall<List<GeneratePaymentsResult>> GenerateScheduledPayments(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments);
        IServiceMethodCall<List<GetTransactionResult>> GetExistsScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments);
        IServiceMethodCall<int> GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// from, to and isPaid are nullable, while type is not, so each query names exactly one
        /// ScheduledPaymentType.
        /// </summary>
        IServiceMethodCall<List<AbstractScheduledPayment>> GetScheduledPayments(DateTime? from, DateTime? to, ScheduledPaymentType type, bool? isPaid, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// Requests are queried only by date range and departments; unlike payments, there is no
        /// type or paid-state argument.
        /// </summary>
        IServiceMethodCall<List<AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(DateTime? from, DateTime? to, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// Saves one payment per call and yields an AbstractScheduledPayment as the call's result.
        /// SaveScheduledPaymentRequest does the same for a single request.
        /// </summary>
        IServiceMethodCall<AbstractScheduledPayment> SaveScheduledPayment(AbstractScheduledPayment payment);
        IServiceMethodCall<AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest);
        IServiceMethodCall<object> UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds);

        /// <summary>
        /// Callback form: failures are handed to errorHandler and the result list to resultHandler,
        /// instead of a call object being returned.
        /// </summary>
        void ChangePaidStatusOfScheduledPayments(List<AbstractScheduledPayment> payments, bool isPaid, AsyncErrorHandler errorHandler, Action<List<ChangePaymentStatusResult>> resultHandler);
        /// <summary>
        /// Task form: requestTimeout is optional and is null when omitted, and asyncState is an
        /// untyped object supplied by the caller.
        /// </summary>
        System.Threading.Tasks.Task<List<ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(List<AbstractScheduledPayment> payments, bool isPaid, object asyncState, TimeSpan? requestTimeout = null);
        void CreateScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler, Action<List<CreateTransactionResult>> resultHandler);
        System.Threading.Tasks.Task<List<CreateTransactionResult>> CreateScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, object asyncState, TimeSpan? requestTimeout = null);
        void DeleteScheduledPayments(List<Guid> paymentsIds, AsyncErrorHandler errorHandler, Action<List<DeletePaymentResult>> resultHandler);
        System.Threading.Tasks.Task<List<DeletePaymentResult>> DeleteScheduledPayments(List<Guid> paymentsIds, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// Operations without a result take a plain Action as resultHandler here, and in their Task
        /// form yield Task&lt;object&gt;.
        /// </summary>
        void DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, object asyncState, TimeSpan? requestTimeout = null);
        void GenerateScheduledPayments(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<GeneratePaymentsResult>> resultHandler);
        System.Threading.Tasks.Task<List<GeneratePaymentsResult>> GenerateScheduledPayments(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        void GetExistsScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler, Action<List<GetTransactionResult>> resultHandler);
        System.Threading.Tasks.Task<List<GetTransactionResult>> GetExistsScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// The count arrives as an int through Action&lt;int&gt;, so a caller can decide on the
        /// generate call before making it.
        /// </summary>
        void GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<int> resultHandler);
        System.Threading.Tasks.Task<int> GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        void GetScheduledPayments(DateTime? from, DateTime? to, ScheduledPaymentType type, bool? isPaid, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<AbstractScheduledPayment>> resultHandler);
        System.Threading.Tasks.Task<List<AbstractScheduledPayment>> GetScheduledPayments(DateTime? from, DateTime? to, ScheduledPaymentType type, bool? isPaid, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        void GetScheduledPaymentsRequests(DateTime? from, DateTime? to, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<List<AbstractScheduledPaymentRequest>> resultHandler);
        System.Threading.Tasks.Task<List<AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(DateTime? from, DateTime? to, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        void SaveScheduledPayment(AbstractScheduledPayment payment, AsyncErrorHandler errorHandler, Action<AbstractScheduledPayment> resultHandler);
        System.Threading.Tasks.Task<AbstractScheduledPayment> SaveScheduledPayment(AbstractScheduledPayment payment, object asyncState, TimeSpan? requestTimeout = null);
        void SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest, AsyncErrorHandler errorHandler, Action<AbstractScheduledPaymentRequest> resultHandler);
        System.Threading.Tasks.Task<AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest, object asyncState, TimeSpan? requestTimeout = null);
        void UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, object asyncState, TimeSpan? requestTimeout = null);
    }
}
