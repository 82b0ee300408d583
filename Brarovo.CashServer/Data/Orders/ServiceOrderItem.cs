/*
 * Represents an order item of a service document. It extends ProductOrderItem with a payment
 * system, service document data, a service status and an optional card transaction. The public
 * constructor forwards every product-level argument unchanged to the base class, then checks and
 * stores the four service-specific values. These are held in readonly fields and exposed only
 * through getters, so this class never changes them after construction. The stored data is the
 * result of data.Clone(), not the instance the caller passed.
 */
namespace Brarovo.CashServer.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;

    /// <summary>Элемент сервисных документов (онлайн-оплата, продажа карт, и т.д.)</summary>
    [CashServerDataClass]
    public sealed class ServiceOrderItem : ProductOrderItem, IServiceOrderItem
    {
        /// <summary>Платежная система</summary>
        [NotNull]
        private readonly IPaymentSystem paymentSystem;

        /// <summary>Данные сервисного документаc</summary>
        [NotNull]
        private readonly IServiceOrderItemData data;

        /// <summary>Статус услуги</summary>
        private readonly ServiceOrderItemState status;

        /// <summary>Данные платежа по пластику</summary>
        [CanBeNull]
        private readonly CardTransaction transaction;

        /// <summary> Платежная система </summary>
        [NotNull]
        public IPaymentSystem PaymentSystem =>
            paymentSystem;

        /// <summary>Данные сервисного документаc</summary>
        [NotNull]
        public IServiceOrderItemData Data =>
            data;

        /// <summary>Статус услуги</summary>
        public ServiceOrderItemState Status =>
            status;

        /// <summary>Данные платежа по пластику</summary>
        [CanBeNull]
        public CardTransaction Transaction =>
            transaction;

        /// <summary>
        /// Leaves every field at its default value. The null checks of the public constructor do
        /// not run on this path, so paymentSystem and data stay null here. It can only be called
        /// from inside the class or through reflection.
        /// </summary>
        private ServiceOrderItem()
        {
        }

        /// <summary> Конструктор. </summary>
        public ServiceOrderItem(
            Guid id,
            Guid guestId,
            IRestaurantSection cookingPlace,
            [CanBeNull] IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
            ICookingPlaceType cookingPlaceType,
            DateTime? printTime,
            IUser waiter,
            int orderRank,
            [CanBeNull] IOrderDeletionMethod deletionMethod,
            int serveGroupNumber,
            bool hasMix,
            bool mixDeleted,
            DateTime? cookingStartTime,
            DateTime? cookingFinishTime,
            DateTime? packedTime,
            DateTime? serveTime,
            DateTime? autoServicePrintDelayStart,
            bool cookingStartedByWaiter,
            bool servedOrUnservedByUser,
            int course,
            string fastCode,
            IProductOrderItemComment comment,
            TimeSpan? cookingRequiredTime,
            IProductSize productSize,
            Guid copiedFromItemId,
            IEnumerable<int> serviceCheques,
            decimal amount,
            IProduct dish,
            string dishCustomName,
            decimal? fixedPrice,
            decimal? confirmedResultSum,
            VatData fixedVat,
            bool? fixedIncludeNdsInDishPrice,
            decimal? fixedVatSum,
            decimal? fixedAllTaxesSum,
            IOrderEntryLocalTax fixedLocalTaxes,
            Guid itemSaleEventId,
            Guid itemCookingEventId,
            IProductCategory category,
            Guid? priceListDocumentId,
            bool canSetOpenPrice,
            bool canChangeCookedDishAmount,
            decimal? openPrice,
            decimal? predefinedPrice,
            IEnumerable<IChoiceBindingEntry> choiceBindingEntries,
            IEnumerable<IFixedSimpleChoiceBinding> fixedSimpleModifiers,
            IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers,
            ReadOnlyCollection<IContainer> fixedContainers,
            int selectedContainerIndex,
            IFlyerDiscountItem flyerDiscount,
            Guid releasedProductId,
            [CanBeNull] ICommodityMarkInfo commodityMark,
            [CanBeNull] string barcode,
            bool isCommodityMarkScanningSkipped,
            IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes,
            [NotNull] IPaymentSystem paymentSystem,
            [NotNull] IServiceOrderItemData data,
            ServiceOrderItemState status,
            [CanBeNull] CardTransaction transaction) :

            base(
                id,
                guestId,
                cookingPlace,
                additionalCookingPlaces,
                cookingPlaceType,
                printTime,
                waiter,
                orderRank,
                deletionMethod,
                serveGroupNumber,
                hasMix,
                mixDeleted,
                cookingStartTime,
                cookingFinishTime,
                packedTime,
                serveTime,
                autoServicePrintDelayStart,
                cookingStartedByWaiter,
                servedOrUnservedByUser,
                course,
                fastCode,
                comment,
                cookingRequiredTime,
                productSize,
                copiedFromItemId,
                serviceCheques,
                amount,
                dish,
                dishCustomName,
                fixedPrice,
                confirmedResultSum,
                fixedVat,
                fixedIncludeNdsInDishPrice,
                fixedVatSum,
                fixedAllTaxesSum,
                fixedLocalTaxes,
                itemSaleEventId,
                itemCookingEventId,
                category,
                priceListDocumentId,
                canSetOpenPrice,
                canChangeCookedDishAmount,
                openPrice,
                predefinedPrice,
                choiceBindingEntries,
                fixedSimpleModifiers,
                fixedGroupModifiers,
                fixedContainers,
                selectedContainerIndex,
                flyerDiscount,
                releasedProductId,
                commodityMark,
                barcode,
                isCommodityMarkScanningSkipped,
                codes)
        {
            // These checks run only after the base constructor has finished with all the product
            // arguments. A null paymentSystem or data therefore throws after base initialization,
            // and the object is never returned.
            if (paymentSystem == null)
                throw new ArgumentNullException("paymentSystem");
            // data has to be non-null here, because the line that stores it calls Clone on it.
            if (data == null)
                throw new ArgumentNullException("data");
            
            // The payment system is stored as the same instance the caller passed.
            this.paymentSystem = paymentSystem;
            // Stores the result of Clone instead of the caller's instance, so later reassignment
            // of the caller's reference does not affect this item.
            this.data = data.Clone();
            // The status is stored as given, with no check on its value.
            this.status = status;
            // The transaction may be null, for example for a service item with no card payment,
            // and is stored without checks.
            this.transaction = transaction;
        }

    }
}
