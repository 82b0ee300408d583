/*
 * Exposes the visible cooked products as a read-only observable collection, with Unit streams
 * fired when their count becomes zero and when a new one appears, plus notification and
 * dead-product flags.
 */
using System;
using System.Reactive;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICookedProductsModel
    {
        IReadOnlyObservableCollection<ICookedProductModel> VisibleCookedProducts { get; }

        IObservable<Unit> CookedProductsCountBecomeZero { get; }

        IObservable<Unit> NewCookedProductAppeared { get; }

        bool ShowCookedProductsNotification { get; set; }

        bool CookedProductsContainsDeadProducts { get; }
    }
}
