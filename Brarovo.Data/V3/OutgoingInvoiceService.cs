/*
 * Offers three remote selling operations of OutgoingInvoiceService: sellByCostPrices,
 * sellByLastShipment and sellByPriceList. All three share one signature, a collection of invoice
 * ids plus a PricingParameters value, and return a Guid-keyed dictionary of
 * DocumentValidationResult. The constructor builds one RemoteMethodCaller per operation with
 * identical AddArg registrations, and every overload passes the ids first and the pricing
 * parameters second. Each operation is reachable as a call object, through callbacks, or as a Task
 * with asyncState and an optional timeout.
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
	internal class OutgoingInvoiceService : IOutgoingInvoiceService {
		/// <summary>
		/// The three callers differ only in the remote method name; each is built once and shared
		/// by its three overloads.
		/// </summary>
		private readonly RemoteMethodCaller sellByCostPricesCaller;
		private readonly RemoteMethodCaller sellByLastShipmentCaller;
		private readonly RemoteMethodCaller sellByPriceListCaller;

		internal OutgoingInvoiceService() {
			sellByCostPricesCaller = new RemoteMethodCaller("OutgoingInvoiceService", "sellByCostPrices");
			// The registration order here, ids then pricingParameters, is the order every array
			// below uses for this caller.
			sellByCostPricesCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
			sellByCostPricesCaller.AddArg("pricingParameters", typeof(PricingParameters));
			
			sellByLastShipmentCaller = new RemoteMethodCaller("OutgoingInvoiceService", "sellByLastShipment");
			// Same two registrations as sellByCostPrices, under a different remote method name.
			sellByLastShipmentCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
			sellByLastShipmentCaller.AddArg("pricingParameters", typeof(PricingParameters));
			
			sellByPriceListCaller = new RemoteMethodCaller("OutgoingInvoiceService", "sellByPriceList");
			sellByPriceListCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
			sellByPriceListCaller.AddArg("pricingParameters", typeof(PricingParameters));
		}

		#region IOutgoingInvoiceService implementation

		public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
			// Uses the same Dictionary<Guid, DocumentValidationResult> result type as the callback
			// and Task overloads of this operation, since all three go through one caller.
			return sellByCostPricesCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
		}

		public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
			return sellByLastShipmentCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
		}

		public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
			return sellByPriceListCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
		}

		public void SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
			// resultHandler goes in before errorHandler, the reverse of the parameter list; the
			// trailing comma keeps the array at two elements.
			sellByCostPricesCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] {  outgoingInvoiceIds,   pricingParameters, }, resultHandler, errorHandler);
		}

		public void SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
			// Differs from SellByCostPrices only in the caller it uses.
			sellByLastShipmentCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] {  outgoingInvoiceIds,   pricingParameters, }, resultHandler, errorHandler);
		}

		public void SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
			sellByPriceListCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] {  outgoingInvoiceIds,   pricingParameters, }, resultHandler, errorHandler);
		}

		public Task<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null) {
			// asyncState and requestTimeout go to Call unchanged; an omitted timeout arrives as
			// null.
			return sellByCostPricesCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
		}

		public Task<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null) {
			return sellByLastShipmentCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
		}

		public Task<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null) {
			// Uses sellByPriceListCaller; since all three callers share one type, picking the
			// wrong field here would target a different remote method with no compile error.
			return sellByPriceListCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
		}

		#endregion IOutgoingInvoiceService implementation
	}
}
