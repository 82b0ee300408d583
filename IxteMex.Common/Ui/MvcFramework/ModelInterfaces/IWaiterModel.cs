/*
 * Defines a waiter in the waiter tree. It holds the name, team, session start and cash amount, and
 * the order counts. It also carries slot groups with a selected one, slots, opened orders, and
 * visibility and session flags. It can create a cash server order and flush its slot groups.
 */
using System;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterModel : IEntity, IWithId<Guid>, IWaiterItem, ITreeItem<IWaiterItem>, IDisposable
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
        /// Returns a lock holder around the new order. groupOrderInfo and parentOrderId are
        /// optional and default to null.
        /// </summary>
        ILockHolder<IBaseOrderEntity> CreateCashServerOrder(TablesList tables, int position, int guestCount, IOrderType orderType,
			OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = null);

        void FlushGroups();
	}
}
