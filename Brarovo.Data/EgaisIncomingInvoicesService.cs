/*
 * Exposes the remote "egaisIncomingInvoices" methods as local calls. The constructor builds one
 * RemoteMethodCaller per remote method and registers its argument names and types. Confirm, edit
 * and reject each send a nullable invoice id and are typed to return an EgaisIncomingInvoice.
 * Create sends an EgaisIncomingInvoice and is typed to return an IncomingInvoice. Save sends an
 * invoice plus two flags and is typed to return an EgaisInvoiceSaveResult. Each operation has a
 * call-object form, a callback form and a Task form, all over the same caller.
 */
namespace Brarovo.Data {
	using System.Threading.Tasks;
	using global::Brarovo.Data;
	
	internal class EgaisIncomingInvoicesService : IEgaisIncomingInvoicesService {
		private readonly RemoteMethodCaller confirmEgaisInvoiceCaller;
		
		private readonly RemoteMethodCaller createInvoiceCaller;
		
		private readonly RemoteMethodCaller editEgaisInvoiceCaller;
		
		private readonly RemoteMethodCaller rejectEgaisInvoiceCaller;
		
		private readonly RemoteMethodCaller saveEgaisIncomingInvoiceCaller;
		
		/// <summary>
		/// Registration order here sets the positions the public methods must fill in their object
		/// arrays.
		/// </summary>
		internal EgaisIncomingInvoicesService() {
			this.confirmEgaisInvoiceCaller = new RemoteMethodCaller("egaisIncomingInvoices", "confirmEgaisInvoice");
			// The id is a nullable Guid, so null can be passed; no method in this class rejects
			// it.
			this.confirmEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(System.Nullable<System.Guid>));
			this.createInvoiceCaller = new RemoteMethodCaller("egaisIncomingInvoices", "createInvoice");
			this.createInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisIncomingInvoice));
			this.editEgaisInvoiceCaller = new RemoteMethodCaller("egaisIncomingInvoices", "editEgaisInvoice");
			this.editEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(System.Nullable<System.Guid>));
			this.rejectEgaisInvoiceCaller = new RemoteMethodCaller("egaisIncomingInvoices", "rejectEgaisInvoice");
			this.rejectEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(System.Nullable<System.Guid>));
			this.saveEgaisIncomingInvoiceCaller = new RemoteMethodCaller("egaisIncomingInvoices", "saveEgaisIncomingInvoice");
			this.saveEgaisIncomingInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisIncomingInvoice));
			// The two bool flags are registered in this order. Because both are bool, swapping
			// them in any overload would still compile and would silently exchange their meanings.
			this.saveEgaisIncomingInvoiceCaller.AddArg("updateSupplierProducts", typeof(bool));
			this.saveEgaisIncomingInvoiceCaller.AddArg("allowSupplierProductsUpdate", typeof(bool));
		}
		
		/// <summary>
		/// Builds a call object for the confirm operation without sending anything yet.
		/// </summary>
		public IServiceMethodCall<EgaisIncomingInvoice> ConfirmEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId) {
			return this.confirmEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId});
		}
		
		/// <summary>
		/// The argument is an EgaisIncomingInvoice, while the declared result is an
		/// IncomingInvoice.
		/// </summary>
		public IServiceMethodCall<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice) {
			return this.createInvoiceCaller.CreateCall<IncomingInvoice>(new object[] {
						egaisInvoice});
		}
		
		public IServiceMethodCall<EgaisIncomingInvoice> EditEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId) {
			return this.editEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId});
		}
		
		public IServiceMethodCall<EgaisIncomingInvoice> RejectEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId) {
			return this.rejectEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId});
		}
		
		/// <summary>
		/// Packs the invoice, updateSupplierProducts and allowSupplierProductsUpdate in the order
		/// registered in the constructor.
		/// </summary>
		public IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate) {
			return this.saveEgaisIncomingInvoiceCaller.CreateCall<EgaisInvoiceSaveResult>(new object[] {
						egaisInvoice,
						updateSupplierProducts,
						allowSupplierProductsUpdate});
		}
		
		/// <summary>
		/// As in the other services, the public method takes the error handler first, but CallAsync
		/// receives the result handler first.
		/// </summary>
		public void ConfirmEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, System.Action<EgaisIncomingInvoice> resultHandler) {
			this.confirmEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, resultHandler, errorHandler);
		}
		
		public void CreateInvoice(EgaisIncomingInvoice egaisInvoice, AsyncErrorHandler errorHandler, System.Action<IncomingInvoice> resultHandler) {
			this.createInvoiceCaller.CallAsync<IncomingInvoice>(new object[] {
						egaisInvoice}, resultHandler, errorHandler);
		}
		
		public void EditEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, System.Action<EgaisIncomingInvoice> resultHandler) {
			this.editEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, resultHandler, errorHandler);
		}
		
		public void RejectEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, System.Action<EgaisIncomingInvoice> resultHandler) {
			this.rejectEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Callback form of save; the handler order is swapped the same way as in the other
		/// callback methods.
		/// </summary>
		public void SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate, AsyncErrorHandler errorHandler, System.Action<EgaisInvoiceSaveResult> resultHandler) {
			this.saveEgaisIncomingInvoiceCaller.CallAsync<EgaisInvoiceSaveResult>(new object[] {
						egaisInvoice,
						updateSupplierProducts,
						allowSupplierProductsUpdate}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Task form: asyncState is forwarded as given, and an omitted requestTimeout is passed as
		/// null.
		/// </summary>
		public Task<EgaisIncomingInvoice> ConfirmEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.confirmEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, asyncState, requestTimeout);
		}
		
		public Task<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.createInvoiceCaller.Call<IncomingInvoice>(new object[] {
						egaisInvoice}, asyncState, requestTimeout);
		}
		
		public Task<EgaisIncomingInvoice> EditEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.editEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, asyncState, requestTimeout);
		}
		
		public Task<EgaisIncomingInvoice> RejectEgaisInvoice(System.Nullable<System.Guid> egaisInvoiceId, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.rejectEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new object[] {
						egaisInvoiceId}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Task form of save, with the same three-value argument order as the other two forms.
		/// </summary>
		public Task<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.saveEgaisIncomingInvoiceCaller.Call<EgaisInvoiceSaveResult>(new object[] {
						egaisInvoice,
						updateSupplierProducts,
						allowSupplierProductsUpdate}, asyncState, requestTimeout);
		}
	}
}
