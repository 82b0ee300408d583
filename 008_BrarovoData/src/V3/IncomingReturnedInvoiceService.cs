/*
 * Wraps two remote operations, getCostPricesByDocument and updateCostPrices, behind
 * IIncomingReturnedInvoiceService. The constructor builds one RemoteMethodCaller per operation and
 * registers the name and type of each parameter. Every public method then packs its arguments into
 * an object array in that registered order and hands it to the matching caller. Each operation is
 * offered three ways: as a call object from CreateCall, through CallAsync with callbacks, or as a
 * Task from Call.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Nito.AsyncEx;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.RequestHandling;
using Brarovo.Framework;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3 {
	internal class IncomingReturnedInvoiceService : IIncomingReturnedInvoiceService {
		/// <summary>
		/// Built once in the constructor and reused by all three GetCostPricesByDocument overloads;
		/// being readonly, it cannot be replaced afterwards.
		/// </summary>
		private readonly RemoteMethodCaller getCostPricesByDocumentCaller;
		private readonly RemoteMethodCaller updateCostPricesCaller;

		internal IncomingReturnedInvoiceService() {
			getCostPricesByDocumentCaller = new RemoteMethodCaller("IncomingReturnedInvoiceService", "getCostPricesByDocument");
			// The nullable type lets a missing id through: a null Guid? boxes to a null array
			// element, while a value becomes a boxed Guid.
			getCostPricesByDocumentCaller.AddArg("outgoingInvoiceId", typeof(Guid?));
			
			updateCostPricesCaller = new RemoteMethodCaller("IncomingReturnedInvoiceService", "updateCostPrices");
			updateCostPricesCaller.AddArg("incomingReturnedInvoicesIds", typeof(ICollection<Guid>));
		}

		#region IIncomingReturnedInvoiceService implementation

		public IServiceMethodCall<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId) {
			return getCostPricesByDocumentCaller.CreateCall<Dictionary<Product, ProductValue>>(new object[] { outgoingInvoiceId });
		}

		public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds) {
			return updateCostPricesCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { incomingReturnedInvoicesIds });
		}

		public void GetCostPricesByDocument(Guid? outgoingInvoiceId, AsyncErrorHandler errorHandler, Action<Dictionary<Product, ProductValue>> resultHandler) {
			// The public signature takes errorHandler before resultHandler, but CallAsync receives
			// them in the reverse order; the trailing comma adds no element, so the array still
			// has one entry.
			getCostPricesByDocumentCaller.CallAsync<Dictionary<Product, ProductValue>>(new object[] {  outgoingInvoiceId, }, resultHandler, errorHandler);
		}

		public void UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
			updateCostPricesCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] {  incomingReturnedInvoicesIds, }, resultHandler, errorHandler);
		}

		public Task<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId, object asyncState, TimeSpan? requestTimeout = null) {
			// asyncState is forwarded unchanged, and an omitted requestTimeout reaches Call as
			// null.
			return getCostPricesByDocumentCaller.Call<Dictionary<Product, ProductValue>>(new object[] { outgoingInvoiceId }, asyncState, requestTimeout);
		}

		public Task<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, object asyncState, TimeSpan? requestTimeout = null) {
			return updateCostPricesCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { incomingReturnedInvoicesIds }, asyncState, requestTimeout);
		}

		#endregion IIncomingReturnedInvoiceService implementation
	}
}
