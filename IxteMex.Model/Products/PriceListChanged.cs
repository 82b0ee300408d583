using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// The price list's changes (the changed items' keys), on the UI thread: the product models
    /// they update are bound to the views.
    /// </summary>
    internal static class PriceListChanged
    {
        public static IObservable<IReadOnlyCollection<PriceListItemKey>> GetObservable()
        {
            return ServiceFactory.Instance.PriceList.ChangesOnDispatcherThread;
        }
    }
}
