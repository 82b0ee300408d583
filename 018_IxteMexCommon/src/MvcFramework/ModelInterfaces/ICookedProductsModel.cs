using System;
using System.Reactive;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Products being cooked that are visible on the terminal.
    /// </summary>
    public interface ICookedProductsModel
    {
        IReadOnlyObservableCollection<ICookedProductModel> VisibleCookedProducts { get; }

        /// <summary>
        /// Никакие заказы не ожидают приготовления. 
        /// Количество приготавливаемых позиций стало 0. Подана последняя позиция.
        /// </summary>
        IObservable<Unit> CookedProductsCountBecomeZero { get; }

        /// <summary>
        /// Появилась хотя бы одна готоваящаяся позиция.
        /// </summary>
        IObservable<Unit> NewCookedProductAppeared { get; }

        bool ShowCookedProductsNotification { get; set; }

        /// <summary>
        /// True when any product in the list is dead.
        /// </summary>
        bool CookedProductsContainsDeadProducts { get; }
    }
}
