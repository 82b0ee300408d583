/*
 * Describes the waiter list model: a sorted set of waiters, a filtered read-only view of them, a
 * flat list of waiter items, the selected waiter, and a settable order-management mode with a
 * ModeChanged event.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAllWaitersModel
    {
        SortedEntityObservableSet<IWaiterModel> Waiters { get; }
        ReadOnlyFilterCollection<IWaiterModel> VisibleWaiters { get; }
        IReadOnlyObservableCollection<IWaiterItem> Linear { get; }
        IWaiterModel SelectedWaiter { get; set; }
        ManageOrdersMode Mode { get; set; }
        bool IsNormalMode { get; }
        bool IsPayOnWaiterConfigured { get; }

        event EventHandler ModeChanged;
        bool IsTabsByWaiterActive { get; set; }

        void UpdatePosition(IWaiterModel waiter);
    }
}
