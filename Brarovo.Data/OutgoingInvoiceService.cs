/*
 * Exposes three remote operations of the "outgoingInvoice" service through
 * IOutgoingInvoiceService: selling by cost prices, by last shipment and by price list. The
 * constructor registers their callers identically, with a collection of outgoing invoice Guids
 * followed by PricingParameters. All three return a dictionary from Guid to
 * DocumentValidationResult. Every public method packs the two values in that order and passes them
 * to CreateCall, to CallAsync with callbacks, or to Call with caller state and an optional
 * timeout.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.Data {
  using System.Threading.Tasks;

  internal class OutgoingInvoiceService: IOutgoingInvoiceService {

    private readonly RemoteMethodCaller sellByCostPricesCaller;
    private readonly RemoteMethodCaller sellByLastShipmentCaller;
    private readonly RemoteMethodCaller sellByPriceListCaller;

    /// <summary>
    /// The three callers differ only in remote method name. With identical argument names and
    /// order, the nine public methods share one shape, and a change to one operation's arguments
    /// must be made in all three of its overloads.
    /// </summary>
    internal OutgoingInvoiceService() {
      this.sellByCostPricesCaller = new RemoteMethodCaller("outgoingInvoice", "sellByCostPrices");
      this.sellByCostPricesCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
      this.sellByCostPricesCaller.AddArg("pricingParameters", typeof(PricingParameters));
      this.sellByLastShipmentCaller = new RemoteMethodCaller("outgoingInvoice", "sellByLastShipment");
      this.sellByLastShipmentCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
      this.sellByLastShipmentCaller.AddArg("pricingParameters", typeof(PricingParameters));
      this.sellByPriceListCaller = new RemoteMethodCaller("outgoingInvoice", "sellByPriceList");
      this.sellByPriceListCaller.AddArg("outgoingInvoiceIds", typeof(ICollection<Guid>));
      this.sellByPriceListCaller.AddArg("pricingParameters", typeof(PricingParameters));
    }

    /// <summary>
    /// The CreateCall form carries neither callbacks nor a timeout. It returns the
    /// IServiceMethodCall built from the two-element array.
    /// </summary>
    public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
      return this.sellByCostPricesCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
    }

    public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
      return this.sellByLastShipmentCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
    }

    public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters) {
      return this.sellByPriceListCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters });
    }

    /// <summary>
    /// In the callback form, resultHandler receives the typed dictionary. The handlers go to
    /// CallAsync in result-then-error order, the reverse of this signature.
    /// </summary>
    public void SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
      this.sellByCostPricesCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, resultHandler, errorHandler);
    }

    public void SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
      this.sellByLastShipmentCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, resultHandler, errorHandler);
    }

    public void SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
      this.sellByPriceListCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, resultHandler, errorHandler);
    }

    /// <summary>
    /// In the Task form, asyncState and requestTimeout are forwarded unchanged, and requestTimeout
    /// defaults to null. The returned Task comes straight from Call without being awaited.
    /// </summary>
    public Task<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.sellByCostPricesCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
    }

    public Task<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.sellByLastShipmentCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
    }

    /// <summary>
    /// Nothing here validates outgoingInvoiceIds or pricingParameters, so an empty or null
    /// collection reaches Call as given, as in the other overloads.
    /// </summary>
    public Task<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.sellByPriceListCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { outgoingInvoiceIds, pricingParameters }, asyncState, requestTimeout);
    }
  }
}
