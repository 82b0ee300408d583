/*
 * Builds a mutable common order on top of the shared order builder, adding an owner terminal id, a
 * client card number and a client payments limit. The builder is filled from an existing
 * ICommonOrderEntity by the constructor or later by Update, and edited through the property
 * setters. ToBaseOrder turns it back into an immutable CommonOrder. The setters skip equal values
 * and otherwise call Invalidate, whose override in this class has an empty body.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// Общий заказ
    /// </summary>
    internal sealed class CommonOrderBuilder : BaseOrderBuilder, ICommonOrderBuilder
    {
        private Guid? ownerTerminalId;
        /// <summary>
        /// All three properties share this setter pattern: assigning the current value returns
        /// early, and any other value changes the field and calls Invalidate.
        /// </summary>
        public Guid? OwnerTerminalId
        {
            get { return ownerTerminalId; }
            set
            {
                if (ownerTerminalId == value) return;
                ownerTerminalId = value;
                Invalidate();
            }
        }
        
        private string clientCardNumber;
        /// <inheritdoc />
        public string ClientCardNumber
        {
            get { return clientCardNumber; }
            set
            {
                if (clientCardNumber == value) return;
                clientCardNumber = value;
                Invalidate();
            }
        }

        private decimal? clientPaymentsLimit;
        /// <inheritdoc />
        public decimal? ClientPaymentsLimit
        {
            get { return clientPaymentsLimit; }
            set
            {
                if (clientPaymentsLimit == value) return;
                clientPaymentsLimit = value;
                Invalidate();
            }
        }

        public CommonOrderBuilder(Guid id)
            : base(id)
        {
        }
        
        /// <summary>
        /// The base constructor runs with commonOrder before the null check below, so a null
        /// argument reaches the base first. The three fields are then set directly rather than
        /// through the setters, so no Invalidate call happens during construction.
        /// </summary>
        public CommonOrderBuilder(ICommonOrderEntity commonOrder)
            : base(commonOrder)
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

            // The cast throws InvalidCastException when baseOrder is not an ICommonOrderEntity. By
            // that point base.Update has already copied the shared fields.
            var commonOrder = (ICommonOrderEntity) baseOrder;

            ownerTerminalId = commonOrder.OwnerTerminalId;
            clientCardNumber = commonOrder.ClientCardNumber;
            clientPaymentsLimit = commonOrder.ClientPaymentsLimit;
        }

        public override void Invalidate()
        {
        }

        public override IBaseOrderEntity ToBaseOrder()
        {
            // UpdateFlyersBeforeSave runs before any property is read for the new order. Each call
            // creates a new CommonOrder, with items and combos converted to their immutable forms
            // and Builder pointing back to this builder.
            UpdateFlyersBeforeSave();
            return new CommonOrder(Id, PricingTime, CloseInfo, VatInvoiceParameters, DetailedVatInvoiceParameters,
                                   VatInvoiceInfo, DetailedVatInvoiceInfo, AppliedPriceCategory, DefaultPriceCategory,
                                   Items.Select(i => i.ToRootOrderItem()), Discounts, BonusItems, PrinterCounters, Number,
                                   FiscalChequeNumbers, OpenTime, Payments, Donations, FixedCurrencyRates, Guests,
                                   PositionInWaiterOrders, PrechequeTime, RepeatBillNumber, RestaurantSection, Status,
                                   Tables, Waiter, SessionId, StornoEvent, SourceOrderInfo, GroupOrderInfo,
                                   ChildOrderInfo, InitialGuestsAmount, ReserveId, BillInProgress,
                                   BillCancelledWithoutConfirmation, CashRegisterIdPaymentFailed,
                                   CashRegisterIdPrepayFailed, IsShutdownOnClosing, NeedHideOnCashRegister,
                                   WasPrepaid, DeletedNewItemsAmount, DeletedNewItemsSum, NextServeGroupNumber,
                                   OrderType, OriginName, Comment, RemovedOrderItems, CustomerIds,
                                   Combos.Select(c => c.ToOrderCombo()), ExternalData, BraratroCard51Info.ToOrderInfo(),
                                   DelayedDeletionInfo, IsTopCookingPriority, CookingPriority, TabName,
                                   IsVatIncludedOverride, LastChangeTimeByWaiter, PaymentSplitMode,
                                   ExternalNumber, ParentOrderId, ChequeAdditionalInfo, OwnerTerminalId, ClientCardNumber,
                                   ClientPaymentsLimit) { Builder = this
            };
        }
    }
}
