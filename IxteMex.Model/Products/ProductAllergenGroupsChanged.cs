using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// Which products now have allergen groups (by product id), on the UI thread.
    /// </summary>
    internal static class ProductAllergenGroupsChanged
    {
        public static IObservable<IDictionary<Guid, bool>> GetObservable()
        {
            return ServiceFactory.Instance.AllergenGroup.ProductAllergensChangedObservable.ObserveOn(UiDispatcher.DispatcherScheduler);
        }
    }
}
