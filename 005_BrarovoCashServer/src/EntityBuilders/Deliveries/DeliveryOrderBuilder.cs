/*
 * Builds delivery orders by adding a single delivery value to the shared order builder. The
 * delivery is stored as a DeepClone of the source's value, both in the copy constructor and in
 * Update. ToBaseOrder, through either the public override or the interface method, packs every
 * base property plus the delivery into a new DeliveryOrder that points back at this builder.
 * Invalidate is emptied in this class, so property changes do not trigger any work on their own.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Data.Deliveries;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.EntityBuilders.Deliveries
{
	internal sealed class DeliveryOrderBuilder : Orders.BaseOrderBuilder, IDeliveryOrderBuilder
	{
		#region IDeliveryOrderEntity

		private IDelivery delivery;

		public IDelivery Delivery
		{
			get { return delivery; }
			set
			{
				// Only an actual change of reference calls Invalidate, and that call reaches the
				// empty override below, so it has no effect in this class.
				if(delivery != value)
				{
					delivery = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region Constructors

		public DeliveryOrderBuilder(Guid id)
			: base(id)
		{
		}

		public DeliveryOrderBuilder(IDeliveryOrderEntity deliveryOrder)
			: base(deliveryOrder)
		{
			if(deliveryOrder == null)
				throw new ArgumentNullException("deliveryOrder");

			// A null delivery stays null instead of being cloned.
			delivery = deliveryOrder.Delivery == null ? null : deliveryOrder.Delivery.DeepClone();
		}

		#endregion

		#region Methods

		public override void Update(Services.Data.Orders.IBaseOrderEntity baseOrder)
		{
			if(baseOrder == null)
				throw new ArgumentNullException("baseOrder");

			// Base fields are updated before the cast below, so a baseOrder that is not an
			// IDeliveryOrderEntity throws InvalidCastException after the base state has already
			// changed.
			base.Update(baseOrder);

			var serverDeliveryOrder = (IDeliveryOrderEntity) baseOrder;

			// Assigns the field directly, bypassing the Delivery setter's comparison and its
			// Invalidate call.
			delivery = serverDeliveryOrder.Delivery == null ? null : serverDeliveryOrder.Delivery.DeepClone();
		}

		#endregion

		#region IBaseOrder

        public override void Invalidate()
		{
			// Do not invalidate parent - it will lead to recalculation of each changed event,
			// and we need only one recalculation per service request
		}

		/// <summary>
		/// Creates a fresh DeliveryOrder on every call. Items and combos are converted one by one,
		/// and Builder is set so the entity can refer back to this builder.
		/// </summary>
		IDeliveryOrderEntity IDeliveryOrderBuilder.ToBaseOrder()
		{
			return new DeliveryOrder(
				Id,
				PricingTime,
				CloseInfo,
				VatInvoiceParameters,
				DetailedVatInvoiceParameters,
                VatInvoiceInfo,
                DetailedVatInvoiceInfo,
				AppliedPriceCategory,
				DefaultPriceCategory,
				Items.Select(i => i.ToRootOrderItem()),
				Discounts,
				BonusItems,
				PrinterCounters,
				Number,
				FiscalChequeNumbers,
				OpenTime,
				Payments,
				Donations,
				FixedCurrencyRates,
				Guests,
				PositionInWaiterOrders,
				PrechequeTime,
				RepeatBillNumber,
				RestaurantSection,
				Status,
				Tables,
				Waiter,
				SessionId,
				StornoEvent,
				SourceOrderInfo,
				GroupOrderInfo,
				ChildOrderInfo,
				InitialGuestsAmount,
				ReserveId,
				BillInProgress,
				BillCancelledWithoutConfirmation,
				CashRegisterIdPaymentFailed,
				CashRegisterIdPrepayFailed,
				IsShutdownOnClosing,
				NeedHideOnCashRegister, 
				WasPrepaid,
				DeletedNewItemsAmount,
				DeletedNewItemsSum,
				NextServeGroupNumber,
				OrderType,
				OriginName,
				Comment,
				RemovedOrderItems,
				CustomerIds,
				Combos.Select(c => c.ToOrderCombo()),
				ExternalData,
				BraratroCard51Info.ToOrderInfo(),
        DelayedDeletionInfo,
                IsTopCookingPriority,
                CookingPriority,
				TabName,
				IsVatIncludedOverride,
				LastChangeTimeByWaiter,
				PaymentSplitMode,
				ExternalNumber,
				null,
				ChequeAdditionalInfo,
				Delivery)
			{Builder = this};
		}

		/// <summary>
		/// Forwards to the explicit interface implementation, so both entry points build the same
		/// DeliveryOrder.
		/// </summary>
		public override IBaseOrderEntity ToBaseOrder()
		{
			return ((IDeliveryOrderBuilder) this).ToBaseOrder();
		}

		#endregion
	}
}
