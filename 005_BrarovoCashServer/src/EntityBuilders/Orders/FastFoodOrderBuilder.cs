/*
 * Builds fast-food order entities. A builder is created either empty from an id or preloaded from
 * an existing fast-food order, and its properties are then changed. ToBaseOrder snapshots every
 * base builder value plus the owner terminal id into a new FastFoodOrder that links back to this
 * builder.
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
    /// Строитель для заказов фастфуда.
    /// </summary>
    internal sealed class FastFoodOrderBuilder : BaseOrderBuilder, IFastFoodOrderBuilder
    {
        private Guid ownerTerminalId;

        /// <summary>
        /// Terminal that owns the order; it is copied into the entity as the last constructor
        /// argument.
        /// </summary>
        public Guid OwnerTerminalId
        {
            get { return ownerTerminalId; }
            set
            {
                // Equal values return early, so Invalidate runs only on an actual change.
                if (ownerTerminalId == value)
                    return;

                ownerTerminalId = value;
                Invalidate();
            }
        }

        public FastFoodOrderBuilder(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Copies the owner terminal id from the order; all other state is filled by the base
        /// constructor.
        /// </summary>
        public FastFoodOrderBuilder(IFastFoodOrderEntity fastFoodOrder) : base(fastFoodOrder)
        {
            if (fastFoodOrder == null)
                throw new ArgumentNullException("fastFoodOrder");

            ownerTerminalId = fastFoodOrder.OwnerTerminalId;
        }

        /// <summary>
        /// Overrides the base invalidation with nothing, so the property setters here trigger no
        /// extra work.
        /// </summary>
        public override void Invalidate()
        {
            // noop
        }

        public override IBaseOrderEntity ToBaseOrder()
        {
            // Runs the base flyer update first, so the snapshot below is built from its result.
            UpdateFlyersBeforeSave();
            // Arguments are positional and must follow the FastFoodOrder constructor's parameter
            // order. Items and combos are converted one by one with ToRootOrderItem and
            // ToOrderCombo, and the Builder initializer ties the new entity back to this builder.
            return new FastFoodOrder(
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
                    OwnerTerminalId) { Builder = this };
        }
    }
}
