/*
 * Builds common orders: the builder keeps three common-order fields on top of the BaseOrderBuilder
 * state and turns all of it into a new CommonOrder on request. It is created empty from an id or
 * filled from an existing entity, and Update reloads its state from another entity. No result is
 * cached, so Invalidate has nothing to clear and the setters' calls to it have no effect here.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
	public sealed class CommonOrderBuilder : BaseOrderBuilder, ICommonOrderBuilder
	{
		/// <summary>
		/// Left empty because ToBaseOrder keeps no cached order and builds a new one on every call.
		/// </summary>
		public override void Invalidate()
		{
		}

		public override IBaseOrderEntity ToBaseOrder()
		{
			// Called first so the state read by the constructor call below reflects whatever it
			// updates.
			UpdateFlyersBeforeSave();
			// Items and combos are turned into entities through their own builders by LINQ
			// projections, and Builder links the new order back to this builder.
			return new Brarovo.CashServer.Data.Orders.CommonOrder(Id, PricingTime, CloseInfo, VatInvoiceParameters, DetailedVatInvoiceParameters, VatInvoiceInfo, DetailedVatInvoiceInfo, AppliedPriceCategory, DefaultPriceCategory, Items.Select(i => i.ToRootOrderItem()), Discounts, BonusItems, PrinterCounters, Number, FiscalChequeNumbers, FiscalDocumentSign, OpenTime, Payments, Donations, FixedCurrencyRates, Guests, PositionInWaiterOrders, PrechequeTime, RepeatBillNumber, RestaurantSection, Status, ProcessingStatus, Tables, Waiter, SessionId, StornoEvent, SourceOrderInfo, GroupOrderInfo, ChildOrderInfo, InitialGuestsAmount, ReserveId, BillInProgress, BillCancelledAfterFiscalization, BillCancelledWithoutConfirmation, CashRegisterIdPaymentFailed, CashRegisterIdPrepayFailed, IsShutdownOnClosing, NeedHideOnCashRegister, WasPrepaid, DeletedNewItemsAmount, DeletedNewItemsSum, NextServeGroupNumber, OrderType, OriginName, Comment, RemovedOrderItems, CustomerIds, Combos.Select(c => c.ToOrderCombo()), ExternalData, BraratroCard51Info.ToOrderInfo(), DelayedDeletionInfo, IsTopCookingPriority, CookingPriority, TabName, IsVatIncludedOverride, LastChangeTimeByWaiter, PaymentSplitMode, ExternalNumber, ParentOrderId, ChequeAdditionalInfo, EInvoiceOrganizationId, ExitNoPrintUsers, OwnerTerminalId, ClientCardNumber, ClientPaymentsLimit) { Builder = this };
		}

		#region ICommonOrderBuilder

		private Guid? ownerTerminalId;

		public Guid? OwnerTerminalId
		{
			get { return ownerTerminalId; }
			set
			{
				if (ownerTerminalId == value)
					return;
				ownerTerminalId = value;
				Invalidate();
			}
		}

		private string clientCardNumber;

		public string ClientCardNumber
		{
			get { return clientCardNumber; }
			set
			{
				// String equality compares by value, so assigning an equal string is a no-op.
				if (clientCardNumber == value)
					return;
				clientCardNumber = value;
				Invalidate();
			}
		}

		private decimal? clientPaymentsLimit;

		public decimal? ClientPaymentsLimit
		{
			get { return clientPaymentsLimit; }
			set
			{
				if (clientPaymentsLimit == value)
					return;
				clientPaymentsLimit = value;
				Invalidate();
			}
		}

		#endregion

		public CommonOrderBuilder(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Copies the three common-order fields straight into the backing fields, so no setter or
		/// Invalidate call runs during construction.
		/// </summary>
		public CommonOrderBuilder(ICommonOrderEntity commonOrder) : base(commonOrder)
		{
			if (commonOrder == null)
				throw new ArgumentNullException("commonOrder");

			ownerTerminalId = commonOrder.OwnerTerminalId;
			clientCardNumber = commonOrder.ClientCardNumber;
			clientPaymentsLimit = commonOrder.ClientPaymentsLimit;
		}

		public override void Update(IBaseOrderEntity baseOrder)
		{
			if (baseOrder == null)
				throw new ArgumentNullException("baseOrder");

			base.Update(baseOrder);
			// The cast throws InvalidCastException if baseOrder is not an ICommonOrderEntity, by
			// which point base.Update has already run; the fields below are assigned directly, so
			// no Invalidate call is made.
			var commonOrder = (ICommonOrderEntity) baseOrder;
			ownerTerminalId = commonOrder.OwnerTerminalId;
			clientCardNumber = commonOrder.ClientCardNumber;
			clientPaymentsLimit = commonOrder.ClientPaymentsLimit;
		}
	}
}
