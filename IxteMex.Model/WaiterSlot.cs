/*
 * Models one numbered position in a waiter's slot list, holding the opened order placed there, if
 * any. Position and waiter are fixed at construction, and the order can be set freely. A static
 * tracker derives IsCarryingOver from this slot's order, the globally selected order and the
 * global waiters mode, and recomputes it when any of the three changes. Tracking starts only after
 * the constructor has filled in the position and the waiter.
 */
using System;
using System.Windows;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Model {
	sealed internal class WaiterSlot : DisposableModelBase<WaiterSlot>, IWaiterSlot {
		private static readonly DependenciesTracker<WaiterSlot> Tracker;
		private static readonly DependencyPropertyKey PositionPropertyKey = RegisterReadOnly(o => o.Position, default(Int32));
		[UsedImplicitly]
		public static readonly DependencyProperty PositionProperty = PositionPropertyKey.DependencyProperty;
		[UsedImplicitly]
		public static readonly DependencyProperty OrderProperty = Register(o => o.Order);
		private static readonly DependencyPropertyKey WaiterPropertyKey = RegisterReadOnly(o => o.Waiter);
		[UsedImplicitly]
		public static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsCarryingOverPropertyKey = RegisterReadOnly(o => o.IsCarryingOver);
		[UsedImplicitly]
		public static readonly DependencyProperty IsCarryingOverProperty = IsCarryingOverPropertyKey.DependencyProperty;

		static WaiterSlot() {
			Tracker = new DependenciesTracker<WaiterSlot>();
			// IsCarryingOver has no public setter, so this dependency is the only thing that
			// writes it, through the property key.
			Tracker.AddDependency(IsCarryingOverPropertyKey,
			                      m => m.CalcIsCarryingOver(),
			                      OrderProperty,
			                      ObjectPath.Create((WaiterSlot _) => ModelFactory.AllOrders).Combine(AllOrdersModel.SelectedOrderInfoProperty),
			                      ObjectPath.Create((WaiterSlot _) => ModelFactory.AllWaiters).Combine(AllWaitersModel.ModeProperty));
		}


		/// <summary>
		/// A null waiter is rejected before any state is set. Position and Waiter are assigned
		/// before tracking begins, so the first calculation sees a complete slot.
		/// </summary>
		internal WaiterSlot(Int32 position, IWaiterModel waiter) {
			if(waiter == null) {
				throw new ArgumentNullException(nameof(waiter));
			}
			Position = position;
			Waiter = waiter;
			StartTracking(Tracker);
		}

		/// <summary>
		/// Only CarryOver mode can produce true, and then only when this slot holds an order that
		/// is the same instance as the globally selected order. The four other listed modes always
		/// give false. An unlisted mode value throws NotSupportedException, and that exception is
		/// raised during recalculation.
		/// </summary>
		private Boolean CalcIsCarryingOver() {
			switch(ModelFactory.AllWaiters.Mode) {
				case ManageOrdersMode.Normal:
				case ManageOrdersMode.Delete:
				case ManageOrdersMode.PrintBill:
				case ManageOrdersMode.PayOrderOnWaiter:
					return default(Boolean);
				case ManageOrdersMode.CarryOver:
					return Order != null && Order == ModelFactory.AllOrders.SelectedOrderInfo;
				default:
					throw new NotSupportedException();
			}
		}

		public override string ToString() {
			// Waiter cannot be null after the constructor, but an empty string is still used in
			// that case; for position 3 the text reads "Waiter: <waiter text>, Position: 3".
			return string.Format("Waiter: {0}, Position: {1}", Waiter != null ? Waiter.ToString() : string.Empty, Position);
		}

		/// <summary>
		/// Положение слота
		/// </summary>
		public Int32 Position {
			get { return (Int32)GetValue(PositionProperty); }
			private set { SetValue(PositionPropertyKey, value); }
		}

		/// <summary>
		/// Заказ в слоте
		/// </summary>
		public IOpenedOrderInfoModel Order {
			get { return (IOpenedOrderInfoModel)GetValue(OrderProperty); }
			set { SetValue(OrderProperty, value); }
		}

		/// <summary>
		/// Официант с которым связан слот
		/// </summary>
		public IWaiterModel Waiter {
			get { return (IWaiterModel)GetValue(WaiterProperty); }
			private set { SetValue(WaiterPropertyKey, value); }
		}

		/// <summary>
		/// true, если сейчас в данный слот переносится заказ, иначе false.
		/// </summary>
		public Boolean IsCarryingOver {
			get { return (Boolean)GetValue(IsCarryingOverProperty); }
		}
	}
}
