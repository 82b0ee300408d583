/*
 * Declares three pricing calls over outgoing invoices. Each takes a collection of invoice Guids
 * plus PricingParameters and returns a dictionary of DocumentValidationResult keyed by Guid. Each
 * also exists as a callback form and as a Task form with asyncState and an optional timeout.
 */
using System;
using System.Threading.Tasks;

using System.Collections.Generic;

namespace Brarovo.Data
{
    public interface IOutgoingInvoiceService
    {
        /// <summary>
        /// The result is keyed by Guid, so callers match each validation outcome back to the id
        /// they sent.
        /// </summary>
        IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters);
        IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters);
        IServiceMethodCall<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters);
        /// <summary>
        /// The callback forms take the same arguments and hand the same dictionary to
        /// resultHandler.
        /// </summary>
        void SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, System.Action<Dictionary<Guid, DocumentValidationResult>> resultHandler);
        void SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, System.Action<Dictionary<Guid, DocumentValidationResult>> resultHandler);
        void SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, System.Action<Dictionary<Guid, DocumentValidationResult>> resultHandler);
        /// <summary>
        /// The Task forms add asyncState and an optional requestTimeout that defaults to null.
        /// </summary>
        Task<Dictionary<Guid, DocumentValidationResult>> SellByCostPrices(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<Guid, DocumentValidationResult>> SellByLastShipment(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<Guid, DocumentValidationResult>> SellByPriceList(ICollection<Guid> outgoingInvoiceIds, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = null);
    }
}
