/*
 * Represents one product line of an opened order. The id, name and amount are fixed, and read-only
 * dependency properties hold its state, its cooking start and finish times and its owning order.
 * State is read from a private cache, not from the dependency property. The property's change
 * callback refreshes the cache, then rejects any return to Added and notifies the shared
 * all-orders model.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Data;

namespace IxteMex.Model.Orders
{
    internal class OrderInfoItem : ModelBase<OrderInfoItem>, IOrderInfoItem, IEntity, IWithId<Guid>
	{
		private static readonly DependencyPropertyKey StatePropertyKey = RegisterReadOnly(o => o.State, OrderProductState.Added, StateChanged_UpdateCache);
		public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey CookingStartTimePropertyKey = RegisterReadOnly(o => o.CookingStartTime);
		public static readonly DependencyProperty CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey CookingFinishTimePropertyKey = RegisterReadOnly(o => o.CookingFinishTime);
		public static readonly DependencyProperty CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey OrderPropertyKey = RegisterReadOnly(o => o.Order);
		public static readonly DependencyProperty OrderProperty = OrderPropertyKey.DependencyProperty;

		/// <summary>
		/// Mirror of StateProperty used by the State getter; only StateChanged_UpdateCache writes
		/// it.
		/// </summary>
		private OrderProductState stateCached;

		public OrderInfoItem(IOpenedOrderInfoModel order, Guid id, string name,
			decimal amount, OrderProductState state, DateTime? cookingStartTime, DateTime? cookingFinishTime)
		{			
			Id = id;
			Name = name;

			Amount = amount;
			// State is set before Order, so a change notification raised here still sees Order
			// unset.
			State = state;
			Order = order;
            CookingStartTime = cookingStartTime;
            CookingFinishTime = cookingFinishTime;
		}

		public string Name { get; }

		public decimal Amount { get; }

	    public Guid Id { get; }

		public OrderProductState State
		{
			get { return stateCached; }
			private set
			{
				// Comparing with the cache skips SetValue when the value is unchanged, so no
				// callback or notification follows.
				if (value.Equals(stateCached))
				{
					return;
				}
				SetValue(StatePropertyKey, value);
			}
		}

		public DateTime? CookingStartTime
		{
			get { return (DateTime?)GetValue(CookingStartTimeProperty); }
			private set { SetValue(CookingStartTimePropertyKey, value); }
		}

		public DateTime? CookingFinishTime
		{
			get { return (DateTime?)GetValue(CookingFinishTimeProperty); }
			private set { SetValue(CookingFinishTimePropertyKey, value); }
		}

		public IOpenedOrderInfoModel Order
		{
			get { return (IOpenedOrderInfoModel)GetValue(OrderProperty); }
			private set { SetValue(OrderPropertyKey, value); }
		}

		/// <summary>
		/// Keeps stateCached in step with StateProperty before the transition check and the
		/// AllOrders notification run.
		/// </summary>
		private static void StateChanged_UpdateCache(OrderInfoItem self, DpChangedEventArgs<OrderProductState> e)
		{
			self.stateCached = e.NewValue;
			self.OnStateChanged(e);
		}

	    private void OnStateChanged(DpChangedEventArgs<OrderProductState> e)
        {
            // Once an item leaves Added it may never go back. The exception comes after the cache
            // is updated, so the caller sees a failure while the new value is already stored.
            if (e.OldValue != OrderProductState.Added && e.NewValue == OrderProductState.Added)
            {
                throw new InvalidOperationException();
            }

            // Reached only for allowed transitions, so the all-orders model hears of each accepted
            // state change of this item.
            ModelFactory.AllOrders.NotifyCookingItemStateChanged(this);
        }
    }
}
