/*
 * Builds table-service order entities. A builder starts empty from an id or preloaded from an
 * existing table-service order. ToBaseOrder copies all base builder values plus the client card
 * number and payments limit into a new TableServiceOrder linked back to this builder.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderDelayedDeletion;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// Строитель для заказов с обслуживанием столов.
    /// </summary>
    internal sealed class TableServiceOrderBuilder : BaseOrderBuilder, ITableServiceOrderBuilder
    {
        /// <summary>
        /// Both fields are set only by the preloading constructor and the property setters, and
        /// they end up as the last two TableServiceOrder arguments.
        /// </summary>
        private string clientCardNumber;
        private decimal? clientPaymentsLimit;

        public string ClientCardNumber
        {
			get { return clientCardNumber; }
            set
            {
                // Uses string equality, so setting the same text again is a no-op and skips
                // Invalidate.
                if (clientCardNumber == value)
                    return;

                clientCardNumber = value;
                Invalidate();
            }
        }

        public decimal? ClientPaymentsLimit
        {
            get { return clientPaymentsLimit; }
            set
            {
                // Lifted nullable comparison: null equals null, and null never equals a number, so
                // switching between no limit and a limit counts as a change.
                if (clientPaymentsLimit == value)
                    return;

                clientPaymentsLimit = value;
                Invalidate();
            }
        }

        public TableServiceOrderBuilder(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Card number and limit are copied from the entity; everything else is filled by the base
        /// constructor.
        /// </summary>
        public TableServiceOrderBuilder(ITableServiceOrderEntity tableServiceOrder) : base(tableServiceOrder)
        {
            if (tableServiceOrder == null)
                throw new ArgumentNullException("tableServiceOrder");

            clientCardNumber = tableServiceOrder.ClientCardNumber;
            clientPaymentsLimit = tableServiceOrder.ClientPaymentsLimit;
        }

        /// <summary>
        /// Empty override, so the setters' Invalidate calls have no effect in this builder.
        /// </summary>
        public override void Invalidate()
        {
            // noop
        }

        public override IBaseOrderEntity ToBaseOrder()
        {
            // The base flyer update runs before the snapshot is taken, so the order is built from
            // its result.
            UpdateFlyersBeforeSave();
            // Positional arguments must match the TableServiceOrder constructor order exactly.
            // Items and combos are passed as Select projections using ToRootOrderItem and
            // ToOrderCombo.
            return new TableServiceOrder(
                    Id,
                    PricingTime,
                    CloseInfo,
                    VatInvoiceInfo,
                    AppliedPriceCategory,
                    DefaultPriceCategory,
                    Items.Select(i => i.ToRootOrderItem()),
                    Discounts,
                    BonusItems,
                    PrinterCounters,
                    Number,
                    FiscalChequeNumber,
                    OpenTime,
                    Payments,
                    FixedCurrencyRates,
                    Guests,
                    PositionInWaiterOrders,
                    PrechequeTime,
                    RestaurantSection,
                    Status,
                    Tables,
                    Waiter,
                    SessionId,
                    StornoEvent,
                    IsCopyOfStorned,
                    SourceOrderId,
                    GroupOrderId,
                    InitialGuestsAmount,
                    IsEditableOrder,
                    ReserveId,
                    BillInProgress,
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
                    RemovedOrderItems,
                    CustomerIds,
                    Combos.Select(c => c.ToOrderCombo()),
                    ExternalData, 
                    BraratroCard51Info.ToOrderInfo(), 
                    DelayedDeletionInfo,
                    IsTopCookingPriority,
                    CookingPriority,
                    ClientCardNumber,
                    ClientPaymentsLimit) { Builder = this };
        }
    }
}
