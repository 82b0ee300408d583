/*
 * Gives client-side access to twelve remote scheduled-payment operations. These read payments and
 * payment requests filtered by dates, type, paid state and departments; save single payments and
 * requests; generate payments from requests and count them; delete and undelete requests; delete
 * payments by id; change paid status; and create or look up transactions for payments. The
 * constructor builds one RemoteMethodCaller per operation and registers each parameter's name and
 * type. Every public method then packs its arguments into an object array in that order and passes
 * it to the matching caller. Each operation has three forms: an IServiceMethodCall, a callback
 * form with error and result handlers, and a Task form with state and an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Brarovo.Data.V3 {

	#pragma warning disable 1591, 612

	/// <summary>
	/// Stateless apart from twelve readonly callers. Because the three overload groups differ only
	/// in which caller entry point they use, adding an operation takes a new field, its
	/// registration in the constructor, and one method in each group.
	/// </summary>
	internal class ScheduledPaymentService : IScheduledPaymentService {
		internal ScheduledPaymentService() {
			// Registered as payments, then isPaid. The arrays in all three
			// ChangePaidStatusOfScheduledPayments overloads follow this order.
			changePaidStatusOfScheduledPaymentsCaller = new RemoteMethodCaller("ScheduledPaymentService", "changePaidStatusOfScheduledPayments");
			changePaidStatusOfScheduledPaymentsCaller.AddArg("payments", typeof(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>));
			changePaidStatusOfScheduledPaymentsCaller.AddArg("isPaid", typeof(bool));
			// Takes the full payment objects, whereas deleteScheduledPayments below takes only
			// their Guid ids.
			createScheduledPaymentsTransactionsCaller = new RemoteMethodCaller("ScheduledPaymentService", "createScheduledPaymentsTransactions");
			createScheduledPaymentsTransactionsCaller.AddArg("payments", typeof(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>));
			// Takes ids only, as a List of Guid. deleteScheduledPaymentsRequests and
			// undeleteScheduledPaymentsRequests use the same shape under the name
			// paymentRequestsIds.
			deleteScheduledPaymentsCaller = new RemoteMethodCaller("ScheduledPaymentService", "deleteScheduledPayments");
			deleteScheduledPaymentsCaller.AddArg("paymentsIds", typeof(System.Collections.Generic.List<System.Guid>));
			deleteScheduledPaymentsRequestsCaller = new RemoteMethodCaller("ScheduledPaymentService", "deleteScheduledPaymentsRequests");
			deleteScheduledPaymentsRequestsCaller.AddArg("paymentRequestsIds", typeof(System.Collections.Generic.List<System.Guid>));
			// Registered as requests, then departments. getGenerateScheduledPaymentsCount
			// registers the identical pair, so the same two collections can be passed to both.
			generateScheduledPaymentsCaller = new RemoteMethodCaller("ScheduledPaymentService", "generateScheduledPayments");
			generateScheduledPaymentsCaller.AddArg("paymentRequests", typeof(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>));
			// Requests are declared as a List while departments are an ICollection. Changing
			// either type means changing both this registration and the matching parameter in
			// every overload.
			generateScheduledPaymentsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity>));
			getExistsScheduledPaymentsTransactionsCaller = new RemoteMethodCaller("ScheduledPaymentService", "getExistsScheduledPaymentsTransactions");
			getExistsScheduledPaymentsTransactionsCaller.AddArg("payments", typeof(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>));
			getGenerateScheduledPaymentsCountCaller = new RemoteMethodCaller("ScheduledPaymentService", "getGenerateScheduledPaymentsCount");
			getGenerateScheduledPaymentsCountCaller.AddArg("paymentRequests", typeof(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>));
			getGenerateScheduledPaymentsCountCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity>));
			// Five filters, in the order from, to, type, isPaid, departments. from, to and isPaid
			// are nullable and may be sent as null; type is a non-nullable ScheduledPaymentType,
			// so a value is sent every time.
			getScheduledPaymentsCaller = new RemoteMethodCaller("ScheduledPaymentService", "getScheduledPayments");
			getScheduledPaymentsCaller.AddArg("from", typeof(System.Nullable<System.DateTime>));
			getScheduledPaymentsCaller.AddArg("to", typeof(System.Nullable<System.DateTime>));
			getScheduledPaymentsCaller.AddArg("type", typeof(Brarovo.Data.V3.ScheduledPaymentType));
			getScheduledPaymentsCaller.AddArg("isPaid", typeof(System.Nullable<bool>));
			getScheduledPaymentsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity>));
			// Uses the same date pair and departments as getScheduledPayments, but has no type or
			// paid filter.
			getScheduledPaymentsRequestsCaller = new RemoteMethodCaller("ScheduledPaymentService", "getScheduledPaymentsRequests");
			getScheduledPaymentsRequestsCaller.AddArg("from", typeof(System.Nullable<System.DateTime>));
			getScheduledPaymentsRequestsCaller.AddArg("to", typeof(System.Nullable<System.DateTime>));
			getScheduledPaymentsRequestsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity>));
			// The argument is declared as AbstractScheduledPayment, so any instance of a derived
			// type fits this one argument.
			saveScheduledPaymentCaller = new RemoteMethodCaller("ScheduledPaymentService", "saveScheduledPayment");
			saveScheduledPaymentCaller.AddArg("payment", typeof(Brarovo.Data.V3.AbstractScheduledPayment));
			// Same pattern as saveScheduledPayment, but for a single request object declared as
			// AbstractScheduledPaymentRequest.
			saveScheduledPaymentRequestCaller = new RemoteMethodCaller("ScheduledPaymentService", "saveScheduledPaymentRequest");
			saveScheduledPaymentRequestCaller.AddArg("paymentRequest", typeof(Brarovo.Data.V3.AbstractScheduledPaymentRequest));
			// Mirrors deleteScheduledPaymentsRequests, with the same paymentRequestsIds argument
			// and type.
			undeleteScheduledPaymentsRequestsCaller = new RemoteMethodCaller("ScheduledPaymentService", "undeleteScheduledPaymentsRequests");
			undeleteScheduledPaymentsRequestsCaller.AddArg("paymentRequestsIds", typeof(System.Collections.Generic.List<System.Guid>));
		}
		
		/// <summary>
		/// Unlike the single-object saves, this batch operation types its result as a List of
		/// ChangePaymentStatusResult. A caller gets a list back even when sending one payment.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, bool isPaid) {
			return changePaidStatusOfScheduledPaymentsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>>(new object[]{payments, isPaid});
		}
		
		/// <summary>
		/// Takes the payment objects and yields a List of CreateTransactionResult.
		/// GetExistsScheduledPaymentsTransactions takes the same argument but returns
		/// GetTransactionResult entries.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>> CreateScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments) {
			return createScheduledPaymentsTransactionsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>>(new object[]{payments});
		}
		
		/// <summary>
		/// The ids travel as a one-element array that holds the whole list. The list is not spread
		/// into separate arguments, which matches the single registered paymentsIds argument.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>> DeleteScheduledPayments(System.Collections.Generic.List<System.Guid> paymentsIds) {
			return deleteScheduledPaymentsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>>(new object[]{paymentsIds});
		}
		
		/// <summary>
		/// Typed as object, like the other operations whose callback form takes a parameterless
		/// Action.
		/// </summary>
		public IServiceMethodCall<object> DeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds) {
			return deleteScheduledPaymentsRequestsCaller.CreateCall<object>(new object[]{paymentRequestsIds});
		}
		
		/// <summary>
		/// Arguments go in the order requests, then departments, to match the constructor
		/// registration.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>> GenerateScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments) {
			return generateScheduledPaymentsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>>(new object[]{paymentRequests, departments});
		}
		
		/// <summary>
		/// Same single payments argument as CreateScheduledPaymentsTransactions, but a different
		/// remote method and a different result element type.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>> GetExistsScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments) {
			return getExistsScheduledPaymentsTransactionsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>>(new object[]{payments});
		}
		
		/// <summary>
		/// Same two arguments as GenerateScheduledPayments, but the result is a single int instead
		/// of a list.
		/// </summary>
		public IServiceMethodCall<int> GetGenerateScheduledPaymentsCount(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments) {
			return getGenerateScheduledPaymentsCountCaller.CreateCall<int>(new object[]{paymentRequests, departments});
		}
		
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>> GetScheduledPayments(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, Brarovo.Data.V3.ScheduledPaymentType type, System.Nullable<bool> isPaid, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments) {
			// The five values must stay in the order from, to, type, isPaid, departments. Swapping
			// from and to would still compile, because both are nullable DateTime, and the remote
			// method would silently receive reversed dates.
			return getScheduledPaymentsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>>(new object[]{from, to, type, isPaid, departments});
		}
		
		public IServiceMethodCall<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments) {
			// The order from, to, departments matches the three registrations for
			// getScheduledPaymentsRequests; here too a swapped date pair would compile unnoticed.
			return getScheduledPaymentsRequestsCaller.CreateCall<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>>(new object[]{from, to, departments});
		}
		
		public IServiceMethodCall<Brarovo.Data.V3.AbstractScheduledPayment> SaveScheduledPayment(Brarovo.Data.V3.AbstractScheduledPayment payment) {
			// The result has the same declared type as the argument, so the caller receives the
			// payment object returned by the remote method.
			return saveScheduledPaymentCaller.CreateCall<Brarovo.Data.V3.AbstractScheduledPayment>(new object[]{payment});
		}
		
		public IServiceMethodCall<Brarovo.Data.V3.AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(Brarovo.Data.V3.AbstractScheduledPaymentRequest paymentRequest) {
			// Mirrors SaveScheduledPayment for requests; the result has the request's own declared
			// type.
			return saveScheduledPaymentRequestCaller.CreateCall<Brarovo.Data.V3.AbstractScheduledPaymentRequest>(new object[]{paymentRequest});
		}
		
		public IServiceMethodCall<object> UndeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds) {
			// Typed as object, matching the parameterless Action in its callback form.
			return undeleteScheduledPaymentsRequestsCaller.CreateCall<object>(new object[]{paymentRequestsIds});
		}
		
		/// <summary>
		/// Callback group: each method returns void and passes resultHandler before errorHandler,
		/// the reverse of its own parameter order. A trailing null fills a fourth CallAsync
		/// parameter that none of these methods set.
		/// </summary>
		public void ChangePaidStatusOfScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, bool isPaid, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>> resultHandler) {
			changePaidStatusOfScheduledPaymentsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>>(new object[]{payments, isPaid}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// Uses the same one-element array as the other two forms of this operation.
		/// </summary>
		public void CreateScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>> resultHandler) {
			createScheduledPaymentsTransactionsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>>(new object[]{payments}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// The result handler receives a List of DeletePaymentResult, the same type the
		/// IServiceMethodCall and Task forms declare.
		/// </summary>
		public void DeleteScheduledPayments(System.Collections.Generic.List<System.Guid> paymentsIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>> resultHandler) {
			deleteScheduledPaymentsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>>(new object[]{paymentsIds}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// Uses the non-generic CallAsync with a parameterless Action, matching the object-typed
		/// result in the other two forms of this operation.
		/// </summary>
		public void DeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			deleteScheduledPaymentsRequestsCaller.CallAsync(new object[]{paymentRequestsIds}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// The two-element array keeps requests before departments, as registered.
		/// </summary>
		public void GenerateScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>> resultHandler) {
			generateScheduledPaymentsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>>(new object[]{paymentRequests, departments}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// Same argument as CreateScheduledPaymentsTransactions, but with its own caller and a List
		/// of GetTransactionResult in the callback.
		/// </summary>
		public void GetExistsScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>> resultHandler) {
			getExistsScheduledPaymentsTransactionsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>>(new object[]{payments}, resultHandler, errorHandler, null);
		}
		
		public void GetGenerateScheduledPaymentsCount(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<int> resultHandler) {
			// The int count reaches resultHandler as Action<int>.
			getGenerateScheduledPaymentsCountCaller.CallAsync<int>(new object[]{paymentRequests, departments}, resultHandler, errorHandler, null);
		}
		
		public void GetScheduledPayments(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, Brarovo.Data.V3.ScheduledPaymentType type, System.Nullable<bool> isPaid, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>> resultHandler) {
			// Builds the same five-element array as the IServiceMethodCall form, so both must
			// change together if a filter is added.
			getScheduledPaymentsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>>(new object[]{from, to, type, isPaid, departments}, resultHandler, errorHandler, null);
		}
		
		public void GetScheduledPaymentsRequests(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>> resultHandler) {
			// Three-element array in from, to, departments order.
			getScheduledPaymentsRequestsCaller.CallAsync<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>>(new object[]{from, to, departments}, resultHandler, errorHandler, null);
		}
		
		public void SaveScheduledPayment(Brarovo.Data.V3.AbstractScheduledPayment payment, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.AbstractScheduledPayment> resultHandler) {
			// resultHandler receives the payment typed as the abstract base.
			saveScheduledPaymentCaller.CallAsync<Brarovo.Data.V3.AbstractScheduledPayment>(new object[]{payment}, resultHandler, errorHandler, null);
		}
		
		public void SaveScheduledPaymentRequest(Brarovo.Data.V3.AbstractScheduledPaymentRequest paymentRequest, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.AbstractScheduledPaymentRequest> resultHandler) {
			// resultHandler receives the request typed as the abstract base.
			saveScheduledPaymentRequestCaller.CallAsync<Brarovo.Data.V3.AbstractScheduledPaymentRequest>(new object[]{paymentRequest}, resultHandler, errorHandler, null);
		}
		
		public void UndeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			// Like DeleteScheduledPaymentsRequests, uses the untyped CallAsync overload with a
			// parameterless Action.
			undeleteScheduledPaymentsRequestsCaller.CallAsync(new object[]{paymentRequestsIds}, resultHandler, errorHandler, null);
		}
		
		/// <summary>
		/// Task group: asyncState and requestTimeout are passed through unchanged. Leaving
		/// requestTimeout at its null default passes null, so any fallback timeout is decided by
		/// RemoteMethodCaller.
		/// </summary>
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, bool isPaid, object asyncState, System.TimeSpan? requestTimeout = null) {
			return changePaidStatusOfScheduledPaymentsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.ChangePaymentStatusResult>>(new object[]{payments, isPaid}, asyncState, requestTimeout);
		}
		
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>> CreateScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return createScheduledPaymentsTransactionsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.CreateTransactionResult>>(new object[]{payments}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Same single-element id array as the other forms of this operation.
		/// </summary>
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>> DeleteScheduledPayments(System.Collections.Generic.List<System.Guid> paymentsIds, object asyncState, System.TimeSpan? requestTimeout = null) {
			return deleteScheduledPaymentsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.DeletePaymentResult>>(new object[]{paymentsIds}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Task&lt;object&gt; for an operation whose callback form passes no value to its handler.
		/// </summary>
		public Task<object> DeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds, object asyncState, System.TimeSpan? requestTimeout = null) {
			return deleteScheduledPaymentsRequestsCaller.Call<object>(new object[]{paymentRequestsIds}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Array order is requests, then departments, as in the constructor.
		/// </summary>
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>> GenerateScheduledPayments(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return generateScheduledPaymentsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.GeneratePaymentsResult>>(new object[]{paymentRequests, departments}, asyncState, requestTimeout);
		}
		
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>> GetExistsScheduledPaymentsTransactions(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment> payments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return getExistsScheduledPaymentsTransactionsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.GetTransactionResult>>(new object[]{payments}, asyncState, requestTimeout);
		}
		
		public Task<int> GetGenerateScheduledPaymentsCount(System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest> paymentRequests, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			// Arguments are identical to the Task form of GenerateScheduledPayments, so the same
			// two collections can be passed to both.
			return getGenerateScheduledPaymentsCountCaller.Call<int>(new object[]{paymentRequests, departments}, asyncState, requestTimeout);
		}
		
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>> GetScheduledPayments(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, Brarovo.Data.V3.ScheduledPaymentType type, System.Nullable<bool> isPaid, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			// As in the other two forms, the array order must stay in step with the five
			// registrations in the constructor.
			return getScheduledPaymentsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPayment>>(new object[]{from, to, type, isPaid, departments}, asyncState, requestTimeout);
		}
		
		public Task<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(System.Nullable<System.DateTime> from, System.Nullable<System.DateTime> to, System.Collections.Generic.ICollection<Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			// Three filters in from, to, departments order, matching the registration for
			// getScheduledPaymentsRequests.
			return getScheduledPaymentsRequestsCaller.Call<System.Collections.Generic.List<Brarovo.Data.V3.AbstractScheduledPaymentRequest>>(new object[]{from, to, departments}, asyncState, requestTimeout);
		}
		
		public Task<Brarovo.Data.V3.AbstractScheduledPayment> SaveScheduledPayment(Brarovo.Data.V3.AbstractScheduledPayment payment, object asyncState, System.TimeSpan? requestTimeout = null) {
			// Awaiting this yields the payment typed as the abstract base, as the other save forms
			// do.
			return saveScheduledPaymentCaller.Call<Brarovo.Data.V3.AbstractScheduledPayment>(new object[]{payment}, asyncState, requestTimeout);
		}
		
		public Task<Brarovo.Data.V3.AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(Brarovo.Data.V3.AbstractScheduledPaymentRequest paymentRequest, object asyncState, System.TimeSpan? requestTimeout = null) {
			return saveScheduledPaymentRequestCaller.Call<Brarovo.Data.V3.AbstractScheduledPaymentRequest>(new object[]{paymentRequest}, asyncState, requestTimeout);
		}
		
		public Task<object> UndeleteScheduledPaymentsRequests(System.Collections.Generic.List<System.Guid> paymentRequestsIds, object asyncState, System.TimeSpan? requestTimeout = null) {
			// Task<object> result, matching DeleteScheduledPaymentsRequests.
			return undeleteScheduledPaymentsRequestsCaller.Call<object>(new object[]{paymentRequestsIds}, asyncState, requestTimeout);
		}
		/// <summary>
		/// Twelve callers, one per remote method, each assigned once in the constructor and only
		/// read afterwards by the public methods.
		/// </summary>
		private readonly RemoteMethodCaller changePaidStatusOfScheduledPaymentsCaller;
		
		private readonly RemoteMethodCaller createScheduledPaymentsTransactionsCaller;
		
		private readonly RemoteMethodCaller deleteScheduledPaymentsCaller;
		
		private readonly RemoteMethodCaller deleteScheduledPaymentsRequestsCaller;
		
		private readonly RemoteMethodCaller generateScheduledPaymentsCaller;
		
		private readonly RemoteMethodCaller getExistsScheduledPaymentsTransactionsCaller;
		
		private readonly RemoteMethodCaller getGenerateScheduledPaymentsCountCaller;
		
		private readonly RemoteMethodCaller getScheduledPaymentsCaller;
		
		private readonly RemoteMethodCaller getScheduledPaymentsRequestsCaller;
		
		private readonly RemoteMethodCaller saveScheduledPaymentCaller;
		
		private readonly RemoteMethodCaller saveScheduledPaymentRequestCaller;
		
		private readonly RemoteMethodCaller undeleteScheduledPaymentsRequestsCaller;
	}

	#pragma warning restore 1591
}
