/*
 * Exposes five remote operations on outgoing invoices. Each operation has one RemoteMethodCaller
 * that the constructor binds to a remote service name, a method name and named, typed arguments.
 * Every operation has three overloads that share its caller: CreateCall returns an
 * IServiceMethodCall<T> built from the raw arguments, CallAsync delivers the outcome to a result
 * or error callback, and Call returns a Task with an optional timeout. The callers are set only in
 * the constructor and kept in readonly fields, so all overloads of one operation reuse the same
 * registration.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data.V3
{
	internal class EgaisOutgoingInvoicesService : IEgaisOutgoingInvoicesService
	{
		/// <summary>
		/// There is one caller per remote operation; the four that take an invoice id register it
		/// as a nullable Guid, while the save caller registers a whole EgaisOutgoingInvoice.
		/// </summary>
		private readonly RemoteMethodCaller confirmRecipientActWithChangesCaller;
		private readonly RemoteMethodCaller createReturnedOutgoingInvoiceCaller;
		private readonly RemoteMethodCaller rejectRecipientActWithChangesCaller;
		private readonly RemoteMethodCaller saveEgaisOutgoingInvoiceCaller;
		private readonly RemoteMethodCaller sendEgaisOutgoingInvoiceCaller;

		/// <summary>
		/// Each AddArg call must follow its own caller's construction. The overloads below fill the
		/// registered argument names positionally, in the order set here, so a new argument needs a
		/// matching slot in every values array.
		/// </summary>
		internal EgaisOutgoingInvoicesService()
		{
			confirmRecipientActWithChangesCaller = new RemoteMethodCaller("EgaisOutgoingInvoicesService", "confirmRecipientActWithChanges");
			confirmRecipientActWithChangesCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			createReturnedOutgoingInvoiceCaller = new RemoteMethodCaller("EgaisOutgoingInvoicesService", "createReturnedOutgoingInvoice");
			createReturnedOutgoingInvoiceCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			rejectRecipientActWithChangesCaller = new RemoteMethodCaller("EgaisOutgoingInvoicesService", "rejectRecipientActWithChanges");
			rejectRecipientActWithChangesCaller.AddArg("egaisInvoiceId", typeof(Guid?));
			saveEgaisOutgoingInvoiceCaller = new RemoteMethodCaller("EgaisOutgoingInvoicesService", "saveEgaisOutgoingInvoice");
			saveEgaisOutgoingInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisOutgoingInvoice));
			sendEgaisOutgoingInvoiceCaller = new RemoteMethodCaller("EgaisOutgoingInvoicesService", "sendEgaisOutgoingInvoice");
			sendEgaisOutgoingInvoiceCaller.AddArg("egaisInvoiceId", typeof(Guid?));
		}

		/// <summary>
		/// Confirm, reject and send have no typed result, so their call objects and tasks are typed
		/// as object, while create and save return typed result objects.
		/// </summary>
		public IServiceMethodCall<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId)
			=> confirmRecipientActWithChangesCaller.CreateCall<object>(egaisInvoiceId);

		public IServiceMethodCall<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId)
			=> createReturnedOutgoingInvoiceCaller.CreateCall<EgaisInvoiceCreateResult>(egaisInvoiceId);

		public IServiceMethodCall<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId)
			=> rejectRecipientActWithChangesCaller.CreateCall<object>(egaisInvoiceId);

		public IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice)
			=> saveEgaisOutgoingInvoiceCaller.CreateCall<EgaisInvoiceSaveResult>(egaisInvoice);

		public IServiceMethodCall<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId)
			=> sendEgaisOutgoingInvoiceCaller.CreateCall<object>(egaisInvoiceId);

		/// <summary>
		/// Callback overloads for operations without a result use the non-generic CallAsync with a
		/// parameterless Action, and the fourth argument is always passed as null.
		/// </summary>
		public void ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler)
			=> confirmRecipientActWithChangesCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler, null);

		public void CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisInvoiceCreateResult> resultHandler)
			=> createReturnedOutgoingInvoiceCaller.CallAsync<EgaisInvoiceCreateResult>(new object[] { egaisInvoiceId }, resultHandler, errorHandler, null);

		public void RejectRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler)
			=> rejectRecipientActWithChangesCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler, null);

		public void SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, AsyncErrorHandler errorHandler, Action<EgaisInvoiceSaveResult> resultHandler)
			=> saveEgaisOutgoingInvoiceCaller.CallAsync<EgaisInvoiceSaveResult>(new object[] { egaisInvoice }, resultHandler, errorHandler, null);

		public void SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler)
			=> sendEgaisOutgoingInvoiceCaller.CallAsync(new object[] { egaisInvoiceId }, resultHandler, errorHandler, null);

		/// <summary>
		/// requestTimeout is null when omitted and is passed on unchanged together with asyncState.
		/// </summary>
		public Task<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null)
			=> confirmRecipientActWithChangesCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);

		public Task<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null)
			=> createReturnedOutgoingInvoiceCaller.Call<EgaisInvoiceCreateResult>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);

		public Task<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null)
			=> rejectRecipientActWithChangesCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);

		public Task<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, object asyncState, TimeSpan? requestTimeout = null)
			=> saveEgaisOutgoingInvoiceCaller.Call<EgaisInvoiceSaveResult>(new object[] { egaisInvoice }, asyncState, requestTimeout);

		public Task<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null)
			=> sendEgaisOutgoingInvoiceCaller.Call<object>(new object[] { egaisInvoiceId }, asyncState, requestTimeout);
	}
}
