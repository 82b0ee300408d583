/*
 * Exposes an observable stream that pushes read-only collections of price list item keys to
 * subscribers.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IPriceListChangedNotifierModel
    {
        /// <summary>
        /// Each notification carries a batch of keys as one collection, not a single key.
        /// </summary>
        IObservable<IReadOnlyCollection<PriceListItemKey>> PriceListChanged { get; }
    }
}
