/*
 * Represents an order that carries a delivery, built on BaseOrder. The public constructor passes
 * every order field to the base constructor, then rejects a null delivery, stores the result of
 * Serializer.DeepClone for it and runs CheckInvariants. The lock-message overrides supply
 * delivery-specific texts from LockServiceLocalResources. CreateBuilder sends both the BaseOrder
 * entry point and the IDeliveryOrderEntity entry point to a DeliveryOrderBuilder over this
 * instance. The delivery sits in a readonly field and is read back only through the Delivery
 * getter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;

using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;

namespace Brarovo.CashServer.Data.Deliveries
{
    /// <summary>
    /// Доставка
    /// </summary>
    [CashServerDataClass]
    public sealed class DeliveryOrder : BaseOrder, IDeliveryOrderEntity, IDeliveryOrder
    {
        /// <summary>
        /// Доставка
        /// </summary>
        [DefaultType(typeof(Entities.CashServerEntities.Delivery))]
        private readonly  IDelivery delivery;

        /// <summary>
        /// Текстовое сообщение о невозможности захвата доставки в данном статусе
        /// </summary>
        /// <param name="terminalName">Название терминала</param>
        /// <param name="userName">Имя пользователя</param>
        public override string GetAlreadyLockedMessage(string terminalName, string userName)
        {
            // Chooses between two resource formats. A non-empty userName selects
            // DeliveryLockedOnTerminalByUser, formatted with terminalName and then userName. A
            // null or empty userName selects DeliveryLockedOnTerminal, formatted with terminalName
            // alone. For example, terminalName "Kitchen 2" with userName "" gives the
            // terminal-only text.
            if (!string.IsNullOrEmpty(userName))
            {
                return string.Format(IxteMex.Localization.Resources.LockServiceLocalResources.DeliveryLockedOnTerminalByUser, terminalName, userName);
            }
            return string.Format(IxteMex.Localization.Resources.LockServiceLocalResources.DeliveryLockedOnTerminal, terminalName);
        }

        /// <summary>
        /// Текстовое сообщение о невозможности захвата доставки в данном статусе
        /// </summary>
        public override string GetTooSmallRevisionMessage()
        {
            // Returns the localized resource as it is, with no formatting. The same
            // delivery-specific resource set backs all four message overrides of this class.
            return IxteMex.Localization.Resources.LockServiceLocalResources.DeliveryRevisionIsTooSmall;
        }

        /// <summary>
        /// Текстовое сообщение о невозможности захвата доставки в данном статусе
        /// </summary>
        public override string GetObjectNotFoundMessage()
        {
            return IxteMex.Localization.Resources.LockServiceLocalResources.DeliveryNotFound;
        }
        /// <summary>
        /// Текстовое сообщение о захвате нового заказа кухонным терминалом
        /// </summary>
        public override string GetNewObjectIsFoundMessage()
        {
            return IxteMex.Localization.Resources.LockServiceLocalResources.NewDeliveryIsFound;
        }

        /// <summary>
        /// Проверяет статус доставки
        /// </summary>
        /// <param name="statuses">Статусы для проверки</param>
        private void CheckDeliveryStatusIn(params DeliveryStatus[] statuses)
        {
            // Throws ArgumentException when the delivery's status is not among the statuses passed
            // in. For example, a call with statuses a and b passes only if Delivery.Status is a or
            // b. The message carries the order status, delivery status, Number and Id, so a
            // failure identifies the order.
            if (Delivery.Status.NotIn(statuses)) 
            {
                throw new ArgumentException(string.Format(@"Order status is {0} while delivery status is {1} for №{2} ({3}).", Status, Delivery.Status, Number, Id));
            }
        }

        /// <summary>
        /// Создает BaseOrderBuilder
        /// </summary>
        public override IBaseOrderBuilder CreateBuilder()
        {
            // The cast is needed because IDeliveryOrderEntity.CreateBuilder is an explicit
            // interface implementation, reachable only through the interface type. Both entry
            // points therefore return a DeliveryOrderBuilder, typed here as IBaseOrderBuilder.
            return ((IDeliveryOrderEntity) this).CreateBuilder();
        }

        IDeliveryOrderBuilder IDeliveryOrderEntity.CreateBuilder()
        {
            // Each call creates a new builder wrapping this order; nothing is cached between
            // calls.
            return new DeliveryOrderBuilder(this);
        }

        /// <summary>
        /// Доставка
        /// </summary>
        public IDelivery Delivery
        {
            // Returns the value stored by the constructor, which is what Serializer.DeepClone
            // returned, not the argument itself.
            get { return delivery; }
        }
        /// <summary>
        /// Assigns nothing, so an instance created through this constructor has a null delivery.
        /// Only the public constructor enforces a non-null delivery.
        /// </summary>
        private DeliveryOrder()
        {
        }

        /// <summary>
        /// Конструктор, который вызывается при десериализации XML
        /// </summary>
        public DeliveryOrder(Guid id, DateTime? pricingTime, IOrderCloseInfo closeInfo, VatInvoiceParameters vatInvoiceParameters,
                             IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters, Services.OrderVatInvoiceInfo vatInvoiceInfo,
                             IDictionary<Guid, Services.OrderVatInvoiceInfo> detailedVatInvoiceInfo, IAppliedPriceCategory appliedPriceCategory,
                             IClientPriceCategory defaultPriceCategory, IEnumerable<IRootOrderItem> items, IDiscountsContainer discounts,
                             IEnumerable<BaseBonusItem> bonusItems, IDictionary<Guid, int> printerCounters, int number, IEnumerable<string> fiscalChequeNumbers,
                             string fiscalDocumentSign, DateTime openTime,
                             IEnumerable<IPaymentItem> payments, IEnumerable<IPaymentItem> donations, IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates,
                             IEnumerable<IBaseOrderGuest> guests, int positionInWaiterOrders, DateTime? prechequeTime, int repeatBillNumber, IRestaurantSection restaurantSection, OrderStatus status, OrderProcessingStatus? processingStatus,
                             TablesList tables, IUser waiter, Guid sessionId, IOrderStornoEvent stornoEvent, OrderIdAndNum sourceOrderInfo, OrderIdAndNum groupOrderInfo,
                             OrderIdAndNum childOrderInfo, int initialGuestsAmount, Guid reserveId, bool billInProgress,
                             bool billCancelledAfterFiscalization, bool billCancelledWithoutConfirmation, Guid cashRegisterIdPaymentFailed, Guid cashRegisterIdPrepayFailed, bool isShutdownOnClosing,
                             bool needHideOnCashRegister, bool wasPrepayed, decimal deletedNewItemsAmount, decimal deletedNewItemsSum, int nextServeGroupNumber,
                             IOrderType orderType, string originName, string comment, IEnumerable<IRemovedOrderItem> removedOrderItems, IEnumerable<Guid> customerIds,
                             IEnumerable<IOrderCombo> combos, Dictionary<string, ExternalDataItem> externalData, ICard51OrderInfo braratroCard51Info, IDelayedDeletionInfo delayedDeletionInfo,
                             bool isTopCookingPriority, int cookingPriority, string tabName, bool? isVatIncludedOverride, DateTime? lastChangeTimeByWaiter,
                             PaymentSplitMode paymentSplitMode, string externalNumber, Guid? parentOrderId, ChequeAdditionalInfo chequeAdditionalInfo,
                             Guid eInvoiceOrganizationId, IEnumerable<Guid> exitNoPrintUsers, IDelivery delivery) :
                                 base(id, pricingTime, closeInfo, vatInvoiceParameters, detailedVatInvoiceParameters, vatInvoiceInfo, detailedVatInvoiceInfo, appliedPriceCategory,
                                     defaultPriceCategory, items, discounts, bonusItems, printerCounters, number, fiscalChequeNumbers, fiscalDocumentSign, openTime, payments, donations, fixedCurrencyRates, guests,
                                     positionInWaiterOrders, prechequeTime, repeatBillNumber, restaurantSection, status, processingStatus, tables, waiter, sessionId, stornoEvent,
                                     sourceOrderInfo, groupOrderInfo, childOrderInfo, initialGuestsAmount, reserveId, billInProgress,
                                     billCancelledAfterFiscalization, billCancelledWithoutConfirmation, cashRegisterIdPaymentFailed, cashRegisterIdPrepayFailed, isShutdownOnClosing, needHideOnCashRegister,
                                     wasPrepayed, deletedNewItemsAmount, deletedNewItemsSum, nextServeGroupNumber, orderType, originName, comment, removedOrderItems, customerIds,
                                     combos, externalData, braratroCard51Info, delayedDeletionInfo, isTopCookingPriority, cookingPriority, tabName, isVatIncludedOverride, lastChangeTimeByWaiter,
                                     paymentSplitMode, externalNumber, parentOrderId, chequeAdditionalInfo, eInvoiceOrganizationId, exitNoPrintUsers)
        {
            // C# runs the base constructor call first, so a null delivery is rejected only after
            // all the order fields have already been passed to BaseOrder.
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }
            // The field takes the value returned by Serializer.DeepClone rather than the caller's
            // reference.
            this.delivery = Serializer.DeepClone(delivery);
            // Called last so that CheckInvariants runs with both the base order state and the
            // delivery field assigned.
            CheckInvariants();
        }
    }
}
