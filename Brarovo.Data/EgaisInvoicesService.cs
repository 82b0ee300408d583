/*
 * Exposes the remote "egaisInvoices" methods as local calls. One method sends an invoice and an
 * optional date; the other sends a nullable id. Both are typed to return an EgaisAbstractInvoice.
 * Each comes in call-object, callback and Task forms over one shared caller.
 */
namespace Brarovo.Data {
	using System.Threading.Tasks;
	using global::Brarovo.Data;
	
	internal class EgaisInvoicesService : IEgaisInvoicesService {
		private readonly RemoteMethodCaller fillSupplierProductsCaller;
		
		private readonly RemoteMethodCaller getEgaisInvoiceCaller;
		
		internal EgaisInvoicesService() {
			this.fillSupplierProductsCaller = new RemoteMethodCaller("egaisInvoices", "fillSupplierProducts");
			// The invoice argument and the declared result are both EgaisAbstractInvoice.
			this.fillSupplierProductsCaller.AddArg("egaisInvoice", typeof(EgaisAbstractInvoice));
			this.fillSupplierProductsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getEgaisInvoiceCaller = new RemoteMethodCaller("egaisInvoices", "getEgaisInvoice");
			this.getEgaisInvoiceCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
		}
		
		/// <summary>
		/// Packs the invoice and then the nullable date, in registration order.
		/// </summary>
		public IServiceMethodCall<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, System.Nullable<System.DateTime> date) {
			return this.fillSupplierProductsCaller.CreateCall<EgaisAbstractInvoice>(new object[] {
						egaisInvoice,
						date});
		}
		
		public IServiceMethodCall<EgaisAbstractInvoice> GetEgaisInvoice(System.Nullable<System.Guid> id) {
			return this.getEgaisInvoiceCaller.CreateCall<EgaisAbstractInvoice>(new object[] {
						id});
		}
		
		/// <summary>
		/// The error handler is taken first but is passed to CallAsync after the result handler.
		/// </summary>
		public void FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<EgaisAbstractInvoice> resultHandler) {
			this.fillSupplierProductsCaller.CallAsync<EgaisAbstractInvoice>(new object[] {
						egaisInvoice,
						date}, resultHandler, errorHandler);
		}
		
		public void GetEgaisInvoice(System.Nullable<System.Guid> id, AsyncErrorHandler errorHandler, System.Action<EgaisAbstractInvoice> resultHandler) {
			this.getEgaisInvoiceCaller.CallAsync<EgaisAbstractInvoice>(new object[] {
						id}, resultHandler, errorHandler);
		}
		
		public Task<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, System.Nullable<System.DateTime> date, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.fillSupplierProductsCaller.Call<EgaisAbstractInvoice>(new object[] {
						egaisInvoice,
						date}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Task form: asyncState is forwarded as given, and an omitted requestTimeout is passed as
		/// null.
		/// </summary>
		public Task<EgaisAbstractInvoice> GetEgaisInvoice(System.Nullable<System.Guid> id, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.getEgaisInvoiceCaller.Call<EgaisAbstractInvoice>(new object[] {
						id}, asyncState, requestTimeout);
		}
	}
}
