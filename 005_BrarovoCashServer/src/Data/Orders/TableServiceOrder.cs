/*
 * Defines the table-service order entity, a sealed BaseOrder that adds two pieces of client info:
 * a card number and a nullable payments limit. The public constructor forwards all shared order
 * parameters to BaseOrder in the same order as FastFoodOrder does, then stores the two client
 * values, which are exposed only through getter-only properties. The private parameterless
 * constructor creates an instance without arguments and leaves both client fields at their
 * defaults. CreateBuilder pairs the entity with TableServiceOrderBuilder, so callers that work
 * through IBaseOrderBuilder get the builder matching this order type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using BLToolkit.EditableObjects;
using BLToolkit.Mapping;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.Deserializators;
using Brarovo.Framework.Common.XmlSerialization.Serializators.Containers;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.OnlineOrdering;
using Brarovo.CashServer.Services.Data.Restaurant;

namespace Brarovo.CashServer.Data.Orders
{
    /// <summary>
    /// Заказ обслуживания за столом.
    /// </summary>
    [CashServerDataClass]
    internal sealed class TableServiceOrder :
        BaseOrder,
        ITableServiceOrderEntity
    {
        /// <summary>
        /// Readonly and stored as passed, with no null check, so it may be null and readers of
        /// ClientCardNumber have to allow for that.
        /// </summary>
        private readonly string clientCardNumber;
        /// <summary>
        /// As a decimal?, it tells an absent value (null) apart from a limit of 0; the constructor
        /// stores it as given, with no range check.
        /// </summary>
        private readonly decimal? clientPaymentsLimit;

        /// <summary>
        /// Returns a new TableServiceOrderBuilder wrapping this instance on each call, so two calls
        /// give two independent builders over the same order.
        /// </summary>
        public override IBaseOrderBuilder CreateBuilder()
        {
            return new TableServiceOrderBuilder(this);
        }

        #region Client info

        /// <summary>
        /// Getter only: the card number is fixed once the order is constructed.
        /// </summary>
        public string ClientCardNumber
        {
            get { return clientCardNumber; }
        }

        /// <summary>
        /// Returns the stored value as it is, so a caller must check HasValue before using the
        /// limit as a number.
        /// </summary>
        public decimal? ClientPaymentsLimit
        {
            get { return clientPaymentsLimit; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Создаёт экзеспляр <see cref="TableServiceOrder"/> без параметров.
        /// </summary>
        private TableServiceOrder()
        {
        }

        /// <summary>
        /// Создаёт экзеспляр <see cref="TableServiceOrder"/> с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор класса.</param>
        public TableServiceOrder(
            Guid id,
            DateTime? pricingTime,
            IOrderCloseInfo closeInfo, 
            OrderVatInvoiceInfo vatInvoiceInfo,
            IAppliedPriceCategory appliedPriceCategory,
            IClientPriceCategory defaultPriceCategory,
            IEnumerable<IRootOrderItem> items,
            IDiscountsContainer discounts,
            IEnumerable<BaseBonusItem> bonusItems,
            IDictionary<Guid, int> printerCounters,
            int number,
            int? fiscalChequeNumber,
            DateTime openTime,
            IEnumerable<IPaymentItem> payments,
            IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates,
            IEnumerable<IBaseOrderGuest> guests,
            int positionInWaiterOrders,
            DateTime? prechequeTime,
            IRestaurantSection restaurantSection,
            OrderStatus status,
            TablesList tables,
            IUser waiter,
            Guid sessionId,
            IOrderStornoEvent stornoEvent,
            bool isCopyOfStorned,
            Guid? sourceOrderId,
            Guid? groupOrderId,
            int initialGuestsAmount,
            bool isEditableOrder,
            [NoMergeContainer] Guid reserveId,
            bool billInProgress,
            [NoMergeContainer] Guid cashRegisterIdPaymentFailed,
            [NoMergeContainer] Guid cashRegisterIdPrepayFailed,
            bool isShutdownOnClosing,
            bool needHideOnCashRegister,
            bool wasPrepayed,
            decimal deletedNewItemsAmount,
            decimal deletedNewItemsSum,
            int nextServeGroupNumber,
            IOrderType orderType,
            string originName,
            IEnumerable<IRemovedOrderItem> removedOrderItems,
            [DeepCloneNoMergeContainerCollection]
            IEnumerable<Guid> customerIds,
            IEnumerable<IOrderCombo> combos,
            Dictionary<string, string> externalData,
            ICard51OrderInfo braratroCard51Info,
            IDelayedDeletionInfo delayedDeletionInfo,
            bool isTopCookingPriority,
            int cookingPriority,
            string clientCardNumber,
            decimal? clientPaymentsLimit) :
            base(
                id,
                pricingTime,
                closeInfo,
                vatInvoiceInfo,
                appliedPriceCategory,
                defaultPriceCategory,
                items,
                discounts,
                bonusItems,
                printerCounters,
                number,
                fiscalChequeNumber,
                openTime,
                payments,
                fixedCurrencyRates,
                guests,
                positionInWaiterOrders,
                prechequeTime,
                restaurantSection,
                status,
                tables,
                waiter,
                sessionId,
                stornoEvent,
                isCopyOfStorned,
                sourceOrderId,
                groupOrderId,
                initialGuestsAmount,
                isEditableOrder,
                reserveId,
                billInProgress,
                cashRegisterIdPaymentFailed,
                cashRegisterIdPrepayFailed,
                isShutdownOnClosing,
                needHideOnCashRegister,
                wasPrepayed,
                deletedNewItemsAmount,
                deletedNewItemsSum,
                nextServeGroupNumber,
                orderType,
                originName,
                removedOrderItems,
                customerIds,
                combos,
                externalData,
                braratroCard51Info,
                delayedDeletionInfo,
                isTopCookingPriority,
                cookingPriority)
        {
            // Set after the BaseOrder constructor has run, so nothing in the base constructor can
            // read the client fields.
            this.clientCardNumber = clientCardNumber;
            // The limit is assigned unchanged; null stays null rather than being turned into 0.
            this.clientPaymentsLimit = clientPaymentsLimit;
        }

        #endregion
    }
}
