/*
 * Declares the mutable order contract that the other order builders extend. Header fields such as
 * number, times, status, waiter, tables, pricing, VAT invoice data, bill and prepayment flags, and
 * cooking priority are settable. Items, guests, payments, donations, fiscal cheque numbers,
 * combos, customer ids, external data and printer counters are get-only collections that callers
 * change in place. ToBaseOrder gives the IBaseOrderEntity form, Clone returns another builder
 * under a given id, and Update accepts an existing order entity.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface IBaseOrderBuilder : IEntityBuilder, IBaseOrder {
        DateTime? PricingTime { get; set; }
        IOrderCloseInfo CloseInfo { get; set; }
        VatInvoiceParameters VatInvoiceParameters { get; set; }
        /// <summary>
        /// Keyed by Guid, next to the single VatInvoiceParameters value above;
        /// DetailedVatInvoiceInfo pairs with VatInvoiceInfo the same way.
        /// </summary>
        IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }
        OrderVatInvoiceInfo VatInvoiceInfo { get; set; }
        IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo { get; set; }
        IAppliedPriceCategory AppliedPriceCategory { get; set; }
        IClientPriceCategory DefaultPriceCategory { get; set; }
        IDiscountsContainer Discounts { get; set; }
        int Number { get; set; }
        DateTime OpenTime { get; set; }
        int PositionInWaiterOrders { get; set; }
        DateTime? PrechequeTime { get; set; }
        int RepeatBillNumber { get; set; }
        IRestaurantSection RestaurantSection { get; set; }
        OrderStatus Status { get; set; }
        /// <summary>
        /// Nullable, unlike Status, so an order may have no processing status at all.
        /// </summary>
        OrderProcessingStatus? ProcessingStatus { get; set; }
        TablesList Tables { get; set; }
        IUser Waiter { get; set; }
        Guid SessionId { get; set; }
        IOrderStornoEvent StornoEvent { get; set; }
        OrderIdAndNum SourceOrderInfo { get; set; }
        OrderIdAndNum GroupOrderInfo { get; set; }
        OrderIdAndNum ChildOrderInfo { get; set; }
        int InitialGuestsAmount { get; set; }
        Guid ReserveId { get; set; }
        bool BillInProgress { get; set; }
        bool BillCancelledAfterFiscalization { get; set; }
        bool BillCancelledWithoutConfirmation { get; set; }
        Guid CashRegisterIdPaymentFailed { get; set; }
        Guid CashRegisterIdPrepayFailed { get; set; }
        bool IsShutdownOnClosing { get; set; }
        bool NeedHideOnCashRegister { get; set; }
        bool WasPrepaid { get; set; }
        decimal DeletedNewItemsAmount { get; set; }
        decimal DeletedNewItemsSum { get; set; }
        int NextServeGroupNumber { get; set; }
        IOrderType OrderType { get; set; }
        string OriginName { get; set; }
        string Comment { get; set; }
        /// <summary>
        /// Holds a nested builder rather than a finished ICard51OrderInfo, so it can be edited in
        /// place; its ToOrderInfo gives the entity form.
        /// </summary>
        ICard51OrderInfoBuilder BraratroCard51Info { get; set; }
        IDelayedDeletionInfo DelayedDeletionInfo { get; set; }
        bool IsTopCookingPriority { get; set; }
        int CookingPriority { get; set; }
        string TabName { get; set; }
        /// <summary>
        /// Nullable, so it has three states: null, true or false.
        /// </summary>
        bool? IsVatIncludedOverride { get; set; }
        DateTime? LastChangeTimeByWaiter { get; set; }
        PaymentSplitMode PaymentSplitMode { get; set; }
        string ExternalNumber { get; set; }
        ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        /// <summary>
        /// Get-only: the list reference cannot be replaced through this interface, so items are
        /// added to and removed from the returned list. The same holds for the other get-only lists
        /// below.
        /// </summary>
        IList<IRootOrderItemBuilder> Items { get; }
        IList<IBaseOrderGuest> Guests { get; }
        IList<BaseBonusItem> BonusItems { get; }
        IList<IPaymentItem> Payments { get; }
        string FiscalDocumentSign { get; set; }
        IList<string> FiscalChequeNumbers { get; }
        IList<IPaymentItem> Donations { get; }

        IList<IRemovedOrderItem> RemovedOrderItems { get; }

        IList<Guid> CustomerIds { get; }

        IList<IOrderComboBuilder> Combos { get; }

        /// <summary>
        /// Exposed as the concrete Dictionary type, while PrinterCounters and FixedCurrencyRates
        /// use IDictionary.
        /// </summary>
        Dictionary<String, ExternalDataItem> ExternalData { get; } 
        
        IDictionary<Guid, int> PrinterCounters { get; }

        /// <summary>
        /// Unlike PrinterCounters, this map has a setter, so it can be replaced whole as well as
        /// edited.
        /// </summary>
        IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates { get; set; }

        Guid EInvoiceOrganizationId { get; set; }

        IList<Guid> ExitNoPrintUsers { get; }

        IBaseOrderEntity ToBaseOrder();

        /// <summary>
        /// Takes the id for the returned builder and returns it as IBaseOrderBuilder.
        /// </summary>
        IBaseOrderBuilder Clone(Guid newId);

        void Update(IBaseOrderEntity order);
    }
}
