/*
 * Exposes five remote operations of the "egaisOutgoingInvoices" service, each in three calling
 * styles that all go through one RemoteMethodCaller per operation. The constructor builds every
 * caller and registers its argument names and types, and the public methods afterwards only hand
 * their values to that caller, so argument setup lives in one place. Nothing is validated or
 * transformed here: null ids and a null invoice reach the caller exactly as given.
 */
#region

using System;
using Brarovo.Common;

#endregion

namespace Brarovo.Data {
	internal class EgaisOutgoingInvoicesService : IEgaisOutgoingInvoicesService {
		/// <summary>
		/// One caller per remote method, set only in the constructor and shared by the call-object,
		/// callback and Task overloads of that method.
		/// </summary>
		private readonly RemoteMethodCaller confirmRecipientActWithChangesCaller;
		private readonly RemoteMethodCaller createReturnedOutgoingInvoiceCaller;
		private readonly RemoteMethodCaller rejectRecipientActWithChangesCaller;
		private readonly RemoteMethodCaller saveEgaisOutgoingInvoiceCaller;
		private readonly RemoteMethodCaller sendEgaisOutgoingInvoiceCaller;

		
		/// <summary>
		/// The order of the AddArg calls on a caller is the order in which every overload below
		/// passes its values, so keep both in step when adding or removing an argument.
		/// </summary>
		internal EgaisOutgoingInvoicesService() {
			confirmRecipientActWithChangesCaller = new RemoteMethodCaller("egaisOutgoingInvoices", "confirmRecipientActWithChanges");
			confirmRecipientActWithChangesCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			createReturnedOutgoingInvoiceCaller = new RemoteMethodCaller("egaisOutgoingInvoices", "createReturnedOutgoingInvoice");
			createReturnedOutgoingInvoiceCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			rejectRecipientActWithChangesCaller = new RemoteMethodCaller("egaisOutgoingInvoices", "rejectRecipientActWithChanges");
			rejectRecipientActWithChangesCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			saveEgaisOutgoingInvoiceCaller = new RemoteMethodCaller("egaisOutgoingInvoices", "saveEgaisOutgoingInvoice");
			// Unlike the other four operations, this one sends a whole EgaisOutgoingInvoice object
			// rather than an id.
			saveEgaisOutgoingInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisOutgoingInvoice));
			sendEgaisOutgoingInvoiceCaller = new RemoteMethodCaller("egaisOutgoingInvoices", "sendEgaisOutgoingInvoice");
			sendEgaisOutgoingInvoiceCaller.AddArg("egaisInvoiceId", typeof(Guid?));
		}

		#region Синхронные методы
		
		/// <summary>
		/// Returns the call object from CreateCall rather than a result; it is typed as object
		/// because the callback overload of the same operation treats it as having no result value.
		/// </summary>
		public IServiceMethodCall<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId) {
			return confirmRecipientActWithChangesCaller.CreateCall<object>(egaisInvoiceId);
		}
		
		public IServiceMethodCall<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId) {
			return createReturnedOutgoingInvoiceCaller.CreateCall<EgaisInvoiceCreateResult>(egaisInvoiceId);
		}
		
		public IServiceMethodCall<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId) {
			return rejectRecipientActWithChangesCaller.CreateCall<object>(egaisInvoiceId);
		}
		
		public IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice) {
			return saveEgaisOutgoingInvoiceCaller.CreateCall<EgaisInvoiceSaveResult>(egaisInvoice);
		}
		
		public IServiceMethodCall<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId) {
			return sendEgaisOutgoingInvoiceCaller.CreateCall<object>(egaisInvoiceId);
		}
		#endregion

		#region Асинхронные callback-методы
		
		/// <summary>
		/// The signature takes errorHandler before resultHandler, but CallAsync receives them the
		/// other way round; keep that swap in any new overload. The non-generic CallAsync is used
		/// because the handler is a parameterless Action.
		/// </summary>
		public void ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler) {
			confirmRecipientActWithChangesCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Generic CallAsync so resultHandler receives an EgaisInvoiceCreateResult; the same
		/// result-then-error order is used as above.
		/// </summary>
		public void CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisInvoiceCreateResult> resultHandler) {
			createReturnedOutgoingInvoiceCaller.CallAsync<EgaisInvoiceCreateResult>(new object[] { egaisInvoiceId }, resultHandler, errorHandler);
		}
		
		public void RejectRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler) {
			rejectRecipientActWithChangesCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler);
		}
		
		public void SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, AsyncErrorHandler errorHandler, Action<EgaisInvoiceSaveResult> resultHandler) {
			saveEgaisOutgoingInvoiceCaller.CallAsync<EgaisInvoiceSaveResult>(new object[] { egaisInvoice }, resultHandler, errorHandler);
		}
		
		public void SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler) {
			sendEgaisOutgoingInvoiceCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler);
		}
		#endregion

		#region Асинхронные TPL-методы
		
		/// <summary>
		/// Task form: asyncState is forwarded untouched, and an omitted requestTimeout is passed to
		/// Call as null.
		/// </summary>
		public System.Threading.Tasks.Task<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = default) {
			return confirmRecipientActWithChangesCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = default) {
			return createReturnedOutgoingInvoiceCaller.Call<EgaisInvoiceCreateResult>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = default) {
			return rejectRecipientActWithChangesCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, object asyncState, TimeSpan? requestTimeout = default) {
			// The invoice goes in a one-element object array, matching the single egaisInvoice
			// argument registered in the constructor.
			return saveEgaisOutgoingInvoiceCaller.Call<EgaisInvoiceSaveResult>(new object[] { egaisInvoice }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = default) {
			return sendEgaisOutgoingInvoiceCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);
		}
		#endregion
	}
}
