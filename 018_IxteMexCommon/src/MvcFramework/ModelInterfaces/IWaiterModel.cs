/*
 * A waiter and their open session: name, team, session start and cash, order counts, and orders
 * laid out in slot groups with one selected group. CreateCashServerOrder creates an order for
 * given tables and a slot position. CanFlushGroups pairs with FlushGroups.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWaiterModel : IEntity, IWithId<Guid>, IWaiterItem
    {
        string Name { get; }

        IWaiterTeamModel WaiterTeam { get; }

        DateTime SessionStartDate { get; }

        decimal SessionCashAmount { get; }

        int AllOpenedOrdersCount { get; }

        int NewOrdersCount { get; }

        int BillOrdersCount { get; }

        bool CanHaveOrders { get; }

        bool IsVisible { get; }

        bool IsSessionOpen { get; }

        bool CanFlushGroups { get; }

        IUser User { get; }

        IReadOnlyObservableCollection<ISlotGroup> SlotGroups { get; }

        ISlotGroup SelectedGroup { get; set; }

        IReadOnlyObservableCollection<IWaiterSlot> Orders { get; }

        IReadOnlyObservableCollection<IOpenedOrderInfoModel> OpenedOrders { get; }

        bool IsCurrentUser { get; }

        /// <summary>
        /// orderType must not be null; groupOrderInfo and parentOrderId default to null. The caller
        /// gets the created order wrapped in a lock holder.
        /// </summary>
        ILockHolder<IBaseOrderEntity> CreateCashServerOrder(TablesList tables, int position, int guestCount,
            [NotNull] IOrderType orderType, [CanBeNull] OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = null);

        void FlushGroups();
    }
}
