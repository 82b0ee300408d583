using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Orders {
	///<summary>
	///Order interface
	///</summary>
	public interface IBaseOrder : IEntity, IWithId<Guid> {
		///<summary>
		///PricingTime
		///</summary>
		DateTime? PricingTime { get; }

		///<summary>
		///CloseInfo
		///</summary>
		IOrderCloseInfo CloseInfo { get; }

		///<summary>
		///VatInvoiceParameters
		///</summary>
		VatInvoiceParameters VatInvoiceParameters { get; }

		///<summary>
		///DetailedVatInvoiceParameters
		///</summary>
		IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; }

		///<summary>
		///VatInvoiceInfo
		///</summary>
		OrderVatInvoiceInfo VatInvoiceInfo { get; }

		///<summary>
		///DetailedVatInvoiceInfo
		///</summary>
		IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo { get; }

		///<summary>
		///AppliedPriceCategory
		///</summary>
		IAppliedPriceCategory AppliedPriceCategory { get; }

		///<summary>
		///DefaultPriceCategory
		///</summary>
		IClientPriceCategory DefaultPriceCategory { get; }
		
		///<summary>
		///Items
		///</summary>
		IReadOnlyList<IRootOrderItem> Items { get; }

		///<summary>
		///Discounts
		///</summary>
		IDiscountsContainer Discounts { get; }

		///<summary>
		///BonusItems
		///</summary>
		IReadOnlyList<BaseBonusItem> BonusItems { get; }

		/// <summary>
		/// Counter values keyed by a Guid; the key type is not named here, so treat the int as an
		/// opaque per-key counter that is stored with the order.
		/// </summary>
		IDictionary<Guid, int> PrinterCounters { get; }

		///<summary>
		///Number
		///</summary>
		int Number { get; }

		///<summary>
		///FiscalChequeNumbers
		///</summary>
		IReadOnlyList<string> FiscalChequeNumbers { get; }

		///<summary>
		///FiscalChequeNumbersInt
		///</summary>
		IReadOnlyList<int> FiscalChequeNumbersInt { get; }

		///<summary>
		///FiscalDocumentSign
		///</summary>
		string FiscalDocumentSign { get; }

		///<summary>
		///OpenTime
		///</summary>
		DateTime OpenTime { get; }

		///<summary>
		///Payments
		///</summary>
		IReadOnlyList<IPaymentItem> Payments { get; }

		///<summary>
		///Donations
		///</summary>
		IReadOnlyList<IPaymentItem> Donations { get; }

		///<summary>
		///Fixed currency rates
		///</summary>
		IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates { get; }

		///<summary>
		///Guests
		///</summary>
		IReadOnlyList<IBaseOrderGuest> Guests { get; }

		///<summary>
		///CustomerIds
		///</summary>
		IReadOnlyList<Guid> CustomerIds { get; }

		///<summary>
		///PositionInWaiterOrders
		///</summary>
		int PositionInWaiterOrders { get; }

		///<summary>
		///PrechequeTime
		///</summary>
		DateTime? PrechequeTime { get; }

		///<summary>
		///Bill number
		///</summary>
		int RepeatBillNumber { get; }

		///<summary>
		///Restaurant section
		///</summary>
		IRestaurantSection RestaurantSection { get; }

		///<summary>
		///Status
		///</summary>
		OrderStatus Status { get; }

		///<summary>
		///ProcessingStatus
		///</summary>
		OrderProcessingStatus? ProcessingStatus { get; }

		///<summary>
		///Tables
		///</summary>
		TablesList Tables { get; }

		///<summary>
		///Waiter
		///</summary>
		IUser Waiter { get; }

		///<summary>
		///SessionId
		///</summary>
		Guid SessionId { get; }

		/// <summary>
		/// Storno event for the order; it is set only when the order has been reversed, so a null
		/// value is normal for ordinary orders.
		/// </summary>
		IOrderStornoEvent StornoEvent { get; }
		
		///<summary>
		///OrderIdAndNumber that this order was copied from
		///</summary>
		OrderIdAndNum SourceOrderInfo { get;  }
		///<summary>
		///OrderIdAndNumber of group order for this order if it is a child one
		///</summary>
		OrderIdAndNum GroupOrderInfo { get;  }
		///<summary>
		///OrderIdAndNumber of the last child order for this order
		///</summary>
		OrderIdAndNum ChildOrderInfo { get; }

		///<summary>
		///Number of guests specified when order open
		///</summary>
		int InitialGuestsAmount { get; }

		/// <summary>
		/// Reservation this order was opened from; Guid.Empty means the order is not bound to any
		/// reservation.
		/// </summary>
		Guid ReserveId { get; }

		/// <summary>
		/// Send bill to cashier only at PreCheck step
		/// Possible workflow:
		/// Waiter open order, add some dishes, pres pre-check button -> status changed to WaitingPreCheck
		/// Cashier get order in ReadyToCash status, send it to CashRegister
		/// If bill cancel -> status changed to WaitingPreCheck
		/// Workflow Bill -> payments -> success -> status changed to Closed
		/// </summary>
		bool BillInProgress { get; }

		/// <summary>
		/// Send bill to cashier when need print dialog
		/// Possible workflow:
		/// Waiter open order , add some dishes, pres close order button, region pass. ->
        /// status changed to ReadyToCash
        /// Cashier get order in ReadyToCash status, send it to CashRegister
        /// Workflow Bill -> payments -> success -> status changed to Closed
		/// Pay by card wait print
		/// If rise cancel error on the stage of bill printing -> BillCancelledAfterFiscalization = true ->
		/// status changed to WaitingCheckCancellation -> appropriate operations are made when confirmation of bill cancellation is received
		/// If user explicitly cancel the bill of payment stage -> BillCancelledWithoutConfirmation = true ->
		/// status changed to Closed -> voidMoney operation is made
		/// If bill is cancelled correctly -> status changed to WaitingPreCheck
        /// </summary>
		bool BillCancelledAfterFiscalization { get; }

		///<summary>
		///bill was explicitly cancelled and status changed to CLOSED, where to send after successful void operation?
		///</summary>
		bool BillCancelledWithoutConfirmation { get; }

		///<summary>
		///Payment for this order failed at some point, order is closed and should not be shown on any cash registers
		///</summary>
		Guid CashRegisterIdPaymentFailed { get; }

		///<summary>
		///Prepay for this order failed at some point, order is closed and should not be shown on any cash registers
		///</summary>
		Guid CashRegisterIdPrepayFailed { get; }

		///<summary>
		///True if desktop was wiped-off during order closing.
		///</summary>
		bool IsShutdownOnClosing { get; }

		///<summary>
		///True if this order must be hidden on cash register screen
		///</summary>
		bool NeedHideOnCashRegister { get; }

		///<summary>
		///Wait for payment confirmation
		///</summary>
		bool WasPrepaid { get; }

		///<summary>
		///True if prepay was registered in cashier management system
		///</summary>
		bool WasPrepayed { get; }

		///<summary>
		///Deleted order items amount that were never printed
		///</summary>
		decimal DeletedNewItemsAmount { get; }

		///<summary>
		///Deleted order items sum that were never printed
		///</summary>
		decimal DeletedNewItemsSum { get;  }

		///<summary>
		///Auto increment serve group counter to omit serve group numbers collision after change cash register terminal
		///</summary>
		int NextServeGroupNumber { get; }

		///<summary>
		///OrderType
		///</summary>
		IOrderType OrderType { get; }

		///<summary>
		///Identifies instance that created this order.
		///For debug and logging only. Should not be used in any functional logic.
		///</summary>
		string OriginName { get; }

		/// <summary>
		/// Generic order comment
		/// </summary>
		string Comment { get; }

		///<summary>
		///Removed order items list (ordered by deleting time)
		///</summary>
		IReadOnlyList<IRemovedOrderItem> RemovedOrderItems { get; }

		///<summary>
		///Manual combos list
		///</summary>
		IReadOnlyList<IOrderCombo> Combos { get; }

		///<summary>
		///Linked external data stored for this order
		///</summary>
		Dictionary<string, ExternalDataItem> ExternalData { get; }

		///<summary>
		///BraratroCard 5.1 custom info for calculating order.
		///</summary>
		ICard51OrderInfo BraratroCard51Info { get; }

		///<summary>
		///Delayed deletion info for delayed deletion
		///</summary>
		IDelayedDeletionInfo DelayedDeletionInfo { get; }

		///<summary>
		///Is order's cooking is top priority
		///</summary>
		bool IsTopCookingPriority { get; }

		///<summary>
		///Order's cooking priority level.
		///</summary>
		int CookingPriority { get; }

		///<summary>
		///TabName
		///</summary>
		string TabName { get; }

		///<summary>
		///IsVatIncludedOverride
		///</summary>
		bool? IsVatIncludedOverride { get; }

        /// <summary>
        /// LastChangeTimeByWaiter
        /// </summary>
        DateTime? LastChangeTimeByWaiter { get; }

        /// <summary>
        /// Order payment split mode
        /// </summary>
        PaymentSplitMode PaymentSplitMode { get; }

        /// <summary>
        /// External number
        /// </summary>
        string ExternalNumber { get; }

        /// <summary>
        /// Parent order id
        /// </summary>
        Guid? ParentOrderId { get; }

        /// <summary>
        /// Additional cheque info set during closing
        /// </summary>
        ChequeAdditionalInfo ChequeAdditionalInfo { get; }

        /// <summary>
        /// EINVOICE: id of legal organization for customer
        /// </summary>
        Guid EInvoiceOrganizationId { get; }

        /// <summary>
        /// Users who clicked exit and had their users ignored until full re-login
        /// </summary>
        IReadOnlyList<Guid> ExitNoPrintUsers { get; }
    }

    ///<summary>
    ///Base class for order and its entries
    ///</summary>
    public interface IBaseOrderEntity: IBaseOrder, ISynchronizedFrontEntity, ILockable
    {
        ///<summary>
        ///Create mutable builder for this object
        ///</summary>
        ///<returns>new builder</returns>
        IBaseOrderBuilder CreateBuilder();

        /// <summary>
        /// Kept only for compatibility; new code calls CreateBuilder() so that each caller works on
        /// its own mutable builder.
        /// </summary>
        [Obsolete("Use CreateBuilder()")]
        IBaseOrderBuilder Builder { get; }
    }
}
