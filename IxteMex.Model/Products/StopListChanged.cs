using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// The whole stop list after each change, on the UI thread (the product models' stop-list
    /// flags are bound to the views).
    /// </summary>
    internal static class StopListChanged
    {
        public static IObservable<IReadOnlyDictionary<FrontBalancesKey, StopListItem>> GetObservable()
        {
            return ServiceFactory.Instance.StopList.StopListChanged.ObserveOn(UiDispatcher.DispatcherScheduler);
        }
    }
}
