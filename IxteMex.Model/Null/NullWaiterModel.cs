/*
 * Stands in for a waiter where there is no real one. Every scalar member returns a fixed empty
 * value (empty Guid, null, zero, false, DateTime.MinValue), and the three collections are empty
 * read-only views. Its one working member, CreateCashServerOrder, gets a new locked order from the
 * shared order service, sets the guest data, adds guest entries, saves the order and returns the
 * lock wrapped around the saved order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;

namespace IxteMex.Model.Null
{
	internal sealed class NullWaiterModel : DisposableModelBase<NullWaiterModel>, IWaiterModel, IEntity, IWithId<Guid>, IWaiterItem, ITreeItem<IWaiterItem>, IDisposable
	{
	    /// <summary>
	    /// Each writable ObservableCollectionEx is thrown away once its read-only view is taken, so
	    /// these lists stay empty.
	    /// </summary>
	    public NullWaiterModel()
		{
			Orders = new ObservableCollectionEx<IWaiterSlot>().ReadOnlyView;
			OpenedOrders = new ObservableCollectionEx<IOpenedOrderInfoModel>().ReadOnlyView;
            SlotGroups = new ObservableCollectionEx<ISlotGroup>().ReadOnlyView;
		}

		public Guid Id => Guid.Empty;

		public string Name => null;

		public IWaiterTeamModel WaiterTeam => null;

		public DateTime SessionStartDate => DateTime.MinValue;

		public decimal SessionCashAmount => decimal.Zero;

		public int AllOpenedOrdersCount => 0;

		public int NewOrdersCount => 0;

		public int BillOrdersCount => 0;

		public bool CanHaveOrders => false;

		public bool IsVisible => false;

		public bool IsSessionOpen => false;

		public IUser User => null;

        public ISlotGroup SelectedGroup { get; set; }

		public bool IsCurrentUser => false;

		public bool CanFlushGroups => false;

    	public IReadOnlyObservableCollection<IWaiterSlot> Orders { get; }

		public IReadOnlyObservableCollection<IOpenedOrderInfoModel> OpenedOrders { get; }

		public IReadOnlyObservableCollection<ISlotGroup> SlotGroups { get; }

		public IReadOnlyList<IWaiterItem> Children => Array.Empty<IWaiterItem>();

		public bool HasChildren => false;

		public bool IncludeInLinearList => false;

		public Brarovo.CashServer.Services.Data.LockInfo.ILockHolder<IBaseOrderEntity> CreateCashServerOrder(
			TablesList tables,
			int position,
			int guestCount,
			IOrderType orderType,
			OrderIdAndNum groupOrderInfo = null,
			Guid? parentOrderId = null)
		{
			// Counts above 1000 are rejected before any order is requested, so this failure leaves
			// no new order behind.
			const int MaxGuestCountForCashServerOrder = 1000;
			if (guestCount > MaxGuestCountForCashServerOrder)
				throw new ArgumentOutOfRangeException(nameof(guestCount), guestCount,
					$"Guest count cannot be greater than {MaxGuestCountForCashServerOrder}");

			var lockHolder = Services.Orders.GetNewOrder(null, tables, orderType, parentOrderId: parentOrderId);
			// If the lock is not obtained, a generic failed lock is returned and no guest data is
			// written.
			if (!lockHolder.IsSuccessLock)
			{
				return LockableExtensions.GetFailedLock<IBaseOrderEntity>();
			}

			lockHolder.Target.InitialGuestsAmount = guestCount;
			lockHolder.Target.GroupOrderInfo = groupOrderInfo;
			// If the section hides guests, at most one guest entry is added; otherwise at most the
			// configured initial maximum. For guestCount 4 with guests hidden, one guest numbered
			// 1 is added, while InitialGuestsAmount still records 4.
			var guestCountToShow = Math.Min(guestCount,
				lockHolder.Target.RestaurantSection.ShowGuestsInOrder ? Services.Config.MaxInitialRealGuestCount : 1);
			foreach (var i in Enumerable.Range(0, guestCountToShow))
			{
				Services.Orders.AddGuest(lockHolder.Target,
					string.Format(System.Globalization.CultureInfo.CurrentUICulture, OrderScreenLocalResources.GuestNumFormat, i + 1));
			}
			// The order is converted and saved with the objects held by the lock, then the same
			// lock is rewrapped around the saved order so the caller keeps holding it.
			var newOrder = lockHolder.Target.ToBaseOrder();
			newOrder.Save(lockHolder.LockedObjects);
			return lockHolder.WrapWith(newOrder);
		}

		public void FlushGroups()
		{
		}
	}
}
