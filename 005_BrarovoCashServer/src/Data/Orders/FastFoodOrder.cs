/*
 * Defines the fast-food order entity, a sealed BaseOrder that adds a single field, the owner
 * terminal id, to the order state kept by the base class. The public constructor passes its long
 * argument list to the BaseOrder constructor in the same order and then stores ownerTerminalId,
 * which is exposed through a getter-only property. The private parameterless constructor creates
 * an instance with no arguments and leaves the field at its default. CreateBuilder pairs the
 * entity with FastFoodOrderBuilder, so code that holds only an IBaseOrderBuilder still gets the
 * builder for this order type.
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
using Brarovo.Framework.Common.XmlSerialization.Serializators.Containers;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.OnlineOrdering;

namespace Brarovo.CashServer.Data.Orders
{
    /// <summary>
    /// Заказ экспресс-кухни.
    /// §3068
    /// </summary>
    [CashServerDataClass]
    internal sealed class FastFoodOrder : 
        BaseOrder,
        IFastFoodOrderEntity
    {
        /// <summary>
        /// Readonly, so it is set only by the public constructor; the private parameterless
        /// constructor leaves it at the default Guid value.
        /// </summary>
        private readonly Guid ownerTerminalId;

        /// <summary>
        /// Getter only, so the owner terminal cannot be changed on an existing instance through
        /// this property.
        /// </summary>
        public Guid OwnerTerminalId
        {
            get { return ownerTerminalId; }
        }

        #region Constructors

        /// <summary>
        /// Создаёт экзеспляр <see cref="FastFoodOrder"/> без параметров.
        /// </summary>
        private FastFoodOrder()
        {
        }

        /// <summary>
        /// Every argument except ownerTerminalId is forwarded positionally to BaseOrder, so adding,
        /// removing or reordering a BaseOrder parameter means changing this signature, the base
        /// call below and the matching list in TableServiceOrder together. The attributes on
        /// reserveId, the two cash register ids and customerIds are metadata on this signature and
        /// do not change what is passed to the base constructor.
        /// </summary>
        public FastFoodOrder(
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
            Guid ownerTerminalId
            ) :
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
            // Assigned only after the BaseOrder constructor has finished, so code running inside
            // the base constructor sees this field at its default value.
            this.ownerTerminalId = ownerTerminalId;
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Each call returns a new FastFoodOrderBuilder over this instance rather than a shared
        /// one.
        /// </summary>
        public override IBaseOrderBuilder CreateBuilder()
        {
            return new FastFoodOrderBuilder(this);
        }
        #endregion
    }
}
