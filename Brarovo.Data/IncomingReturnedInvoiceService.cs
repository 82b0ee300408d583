/*
 * Exposes two remote operations of the "incomingReturnedInvoice" service through
 * IIncomingReturnedInvoiceService. One reads cost prices for one outgoing invoice id, and the
 * other updates cost prices for a collection of incoming returned invoice ids. The constructor
 * registers each operation's single argument on its own RemoteMethodCaller. Every public method
 * wraps its parameter in a one-element array for CreateCall, CallAsync or Call.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.Data {
  using System.Threading.Tasks;

  internal class IncomingReturnedInvoiceService: IIncomingReturnedInvoiceService {

    private readonly RemoteMethodCaller getCostPricesByDocumentCaller;
    private readonly RemoteMethodCaller updateCostPricesCaller;

    internal IncomingReturnedInvoiceService() {
      this.getCostPricesByDocumentCaller = new RemoteMethodCaller("incomingReturnedInvoice", "getCostPricesByDocument");
      // The id is a nullable Guid, so a null id is passed on as a null array element rather than
      // rejected here.
      this.getCostPricesByDocumentCaller.AddArg("outgoingInvoiceId", typeof(Guid?));
      this.updateCostPricesCaller = new RemoteMethodCaller("incomingReturnedInvoice", "updateCostPrices");
      this.updateCostPricesCaller.AddArg("incomingReturnedInvoicesIds", typeof(ICollection<Guid>));
    }

    /// <summary>
    /// The result is typed as a dictionary from Product to ProductValue, and the same type argument
    /// appears in all three overloads of this operation.
    /// </summary>
    public IServiceMethodCall<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId) {
      return this.getCostPricesByDocumentCaller.CreateCall<Dictionary<Product, ProductValue>>(new object[] { outgoingInvoiceId });
    }

    /// <summary>
    /// The update returns DocumentValidationResult values keyed by Guid. No check is made here on
    /// the id collection, so an empty or null collection goes to the caller as given.
    /// </summary>
    public IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds) {
      return this.updateCostPricesCaller.CreateCall<Dictionary<Guid, DocumentValidationResult>>(new object[] { incomingReturnedInvoicesIds });
    }

    public void GetCostPricesByDocument(Guid? outgoingInvoiceId, AsyncErrorHandler errorHandler, Action<Dictionary<Product, ProductValue>> resultHandler) {
      this.getCostPricesByDocumentCaller.CallAsync<Dictionary<Product, ProductValue>>(new object[] { outgoingInvoiceId }, resultHandler, errorHandler);
    }

    public void UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, DocumentValidationResult>> resultHandler) {
      this.updateCostPricesCaller.CallAsync<Dictionary<Guid, DocumentValidationResult>>(new object[] { incomingReturnedInvoicesIds }, resultHandler, errorHandler);
    }

    public Task<Dictionary<Product, ProductValue>> GetCostPricesByDocument(Guid? outgoingInvoiceId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.getCostPricesByDocumentCaller.Call<Dictionary<Product, ProductValue>>(new object[] { outgoingInvoiceId }, asyncState, requestTimeout);
    }

    public Task<Dictionary<Guid, DocumentValidationResult>> UpdateCostPrices(ICollection<Guid> incomingReturnedInvoicesIds, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.updateCostPricesCaller.Call<Dictionary<Guid, DocumentValidationResult>>(new object[] { incomingReturnedInvoicesIds }, asyncState, requestTimeout);
    }
  }
}
