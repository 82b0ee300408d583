/*
 * Describes an ordinary order: all shared order state is handled by BaseOrder, and this type adds
 * only an optional owner terminal id, a client card number and an optional client payment limit.
 * The public constructor forwards every parameter but the last three unchanged to the base
 * constructor and keeps those three itself. A static helper finds the private owner terminal field
 * by name through reflection and returns its FieldInfo, and CreateBuilder returns a
 * CommonOrderBuilder given this order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal sealed class CommonOrder : BaseOrder, ICommonOrderEntity, ICommonOrder
    {
        /// <summary>
        /// Null when no terminal id was supplied; the reflection helper below exposes this value's
        /// backing field.
        /// </summary>
        public Guid? OwnerTerminalId
        {
            get { return ownerTerminalId; }
        }

        public string ClientCardNumber
        {
            get { return clientCardNumber; }
        }

        public decimal? ClientPaymentsLimit
        {
            get { return clientPaymentsLimit; }
        }

        /// <summary>
        /// The name of this field is looked up as a string in
        /// TryGetFastFoodOrderOwnerTerminalIdField, so renaming it makes that method throw at run
        /// time instead of failing to compile.
        /// </summary>
        private readonly Guid? ownerTerminalId;

        private readonly string clientCardNumber;

        private readonly decimal? clientPaymentsLimit;

        /// <summary>
        /// Assigns nothing of its own and implicitly calls the base parameterless constructor, so
        /// all three added fields stay null.
        /// </summary>
        private CommonOrder()
        {
        }

        /// <summary>
        /// The base call is positional and many neighbouring parameters share a type, such as
        /// cashRegisterIdPaymentFailed and cashRegisterIdPrepayFailed (both Guid) or billInProgress
        /// and billCancelledWithoutConfirmation (both bool), so the order here must match the base
        /// constructor exactly or values land in the wrong fields without any compiler error.
        /// </summary>
        public CommonOrder(
            Guid id,
            DateTime? pricingTime,
            IOrderCloseInfo closeInfo,
            VatInvoiceParameters vatInvoiceParameters,
            IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters,
            OrderVatInvoiceInfo vatInvoiceInfo,
            IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo,
            IAppliedPriceCategory appliedPriceCategory,
            IClientPriceCategory defaultPriceCategory,
            IEnumerable<IRootOrderItem> items,
            IDiscountsContainer discounts,
            IEnumerable<BaseBonusItem> bonusItems,
            IDictionary<Guid, int> printerCounters,
            int number,
            IEnumerable<int> fiscalChequeNumbers,
            DateTime openTime,
            IEnumerable<IPaymentItem> payments,
            IEnumerable<IPaymentItem> donations,
            IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates,
            IEnumerable<IBaseOrderGuest> guests,
            int positionInWaiterOrders,
            DateTime? prechequeTime,
            int repeatBillNumber,
            IRestaurantSection restaurantSection,
            OrderStatus status,
            TablesList tables,
            IUser waiter,
            Guid sessionId,
            IOrderStornoEvent stornoEvent,
            OrderIdAndNum sourceOrderInfo,
            OrderIdAndNum groupOrderInfo,
            OrderIdAndNum childOrderInfo,
            int initialGuestsAmount,
            Guid reserveId,
            bool billInProgress,
            bool billCancelledWithoutConfirmation,
            Guid cashRegisterIdPaymentFailed,
            Guid cashRegisterIdPrepayFailed,
            bool isShutdownOnClosing,
            bool needHideOnCashRegister,
            bool wasPrepayed,
            decimal deletedNewItemsAmount,
            decimal deletedNewItemsSum,
            int nextServeGroupNumber,
            IOrderType orderType,
            string originName,
            string comment,
            IEnumerable<IRemovedOrderItem> removedOrderItems,
            IEnumerable<Guid> customerIds,
            IEnumerable<IOrderCombo> combos,
            Dictionary<string, ExternalDataItem> externalData,
            ICard51OrderInfo braratroCard51Info,
            IDelayedDeletionInfo delayedDeletionInfo,
            bool isTopCookingPriority,
            int cookingPriority,
            string tabName,
            bool? isVatIncludedOverride,
            DateTime? lastChangeTimeByWaiter,
            PaymentSplitMode paymentSplitMode,
            string externalNumber,
            Guid? parentOrderId,
            ChequeAdditionalInfo chequeAdditionalInfo,
            Guid? ownerTerminalId,
            string clientCardNumber,
            decimal? clientPaymentsLimit)
            : base(
                id,
                pricingTime,
                closeInfo,
                vatInvoiceParameters,
                detailedVatInvoiceParameters,
                vatInvoiceInfo,
                detailedVatInvoiceInfo,
                appliedPriceCategory,
                defaultPriceCategory,
                items,
                discounts,
                bonusItems,
                printerCounters,
                number,
                fiscalChequeNumbers,
                openTime,
                payments,
                donations,
                fixedCurrencyRates,
                guests,
                positionInWaiterOrders,
                prechequeTime,
                repeatBillNumber,
                restaurantSection,
                status,
                tables,
                waiter,
                sessionId,
                stornoEvent,
                sourceOrderInfo,
                groupOrderInfo,
                childOrderInfo,
                initialGuestsAmount,
                reserveId,
                billInProgress,
                billCancelledWithoutConfirmation,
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
                comment,
                removedOrderItems,
                customerIds,
                combos,
                externalData,
                braratroCard51Info,
                delayedDeletionInfo,
                isTopCookingPriority,
                cookingPriority,
                tabName,
                isVatIncludedOverride,
                lastChangeTimeByWaiter,
                paymentSplitMode,
                externalNumber,
                parentOrderId,
                chequeAdditionalInfo)
        {
            // No checks are made on these three: a null terminal id, card number or limit is
            // stored as is.
            this.ownerTerminalId = ownerTerminalId;
            this.clientCardNumber = clientCardNumber;
            this.clientPaymentsLimit = clientPaymentsLimit;
        }

        /// <summary>
        /// Попытаться получить доступ к полю, хранящему id терминала,
        /// который создал fast-food заказ
        /// </summary>
        /// <returns>Информация об искомом поле</returns>
        /// <exception cref="InvalidOperationException">Не найдено искомое поле</exception>
        internal static FieldInfo TryGetFastFoodOrderOwnerTerminalIdField()
        {
            // Instance and NonPublic flags match the private readonly field declared on this
            // class; the name must be spelled exactly, as GetField compares it case-sensitively by
            // default.
            FieldInfo ownerTerminalIdField = typeof(CommonOrder).GetField("ownerTerminalId",
                                                                            BindingFlags.Instance |
                                                                            BindingFlags.NonPublic);
            // A failed lookup throws InvalidOperationException instead of returning null, so
            // callers get either a usable FieldInfo or an exception.
            if (ownerTerminalIdField == null)
            {
                throw new InvalidOperationException(
                    "“" + typeof(CommonOrder).Name + "” type hasn't “ownerTerminalId” field.");
            }
            // The returned FieldInfo reads the value from any CommonOrder instance passed to
            // GetValue.
            return ownerTerminalIdField;
        }

        /// <summary>
        /// Each call creates a new CommonOrderBuilder that is given this instance.
        /// </summary>
        public override IBaseOrderBuilder CreateBuilder()
        {
            return new CommonOrderBuilder(this);
        }
    }
}
