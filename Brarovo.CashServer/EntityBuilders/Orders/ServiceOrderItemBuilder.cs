/*
 * Accumulates the state of a "service" order line on top of the product-line builder and produces
 * an IServiceOrderItem from it. The result is cached: a setter that actually changes a value, or a
 * call to Invalidate, drops the cache and passes the invalidation up to Parent. ToServiceOrderItem
 * and ToProductOrderItem rebuild the item on demand and return the same instance until the next
 * change. The payment system and data are fixed at construction, while status and card transaction
 * stay editable.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Data.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders {
    /// <summary>
    /// Билдер позиции заказа типа "Услуга".
    /// </summary>
    public sealed class ServiceOrderItemBuilder : ProductOrderItemBuilder, IServiceOrderItemBuilder {
        #region Поля

        private readonly IPaymentSystem paymentSystem;
        private readonly IServiceOrderItemData data;
        private ServiceOrderItemState status;
        private CardTransaction transaction;
        /// <summary>
        /// Cached build result; null means the next ToServiceOrderItem call constructs a new item.
        /// </summary>
        private IServiceOrderItem serviceOrderItem;

        #endregion

        #region Свойства

        /// <summary>
        /// Платежна система.
        /// </summary>
        public IPaymentSystem PaymentSystem {
            get { return paymentSystem; }
        }

        /// <summary>
        /// Данные.
        /// </summary>
        public IServiceOrderItemData Data {
            get { return data; }
        }

        /// <summary>
        /// Состояние.
        /// </summary>
        public ServiceOrderItemState Status {
            get { return status; }
            set {
                // An equal value returns early, so re-assigning the current status keeps the
                // cached item and does not invalidate the parent chain.
                if (status == value) {
                    return;
                }
                status = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Транзакция карты.
        /// </summary>
        public CardTransaction Transaction {
            get { return transaction; }
            set {
                // Only a value that is not == to the current transaction clears the cache and
                // notifies Parent.
                if (transaction == value) {
                    return;
                }
                transaction = value;
                Invalidate();
            }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализует новый экземпляр <see cref="ServiceOrderItemBuilder"/>.
        /// </summary>
        /// <param name="id">Айди.</param>
        /// <param name="dish">Блюдо.</param>
        /// <param name="paymentSystem">Платежна система.</param>
        /// <param name="data">Данные.</param>
        public ServiceOrderItemBuilder(Guid id, IProduct dish, bool canSetOpenPrice, bool canChangeCookedDishAmount,
            [CanBeNull] ReadOnlyCollection<IContainer> fixedContainers, [CanBeNull] String barcode, IPaymentSystem paymentSystem, IServiceOrderItemData data)
            : base(id, dish, canSetOpenPrice, canChangeCookedDishAmount, fixedContainers, barcode) {
            if (paymentSystem == null) {
                throw new ArgumentNullException("paymentSystem");
            }
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            this.paymentSystem = paymentSystem;
            // The builder keeps the object returned by Clone, not the caller's argument itself.
            this.data = data.Clone();
            // A new service line always starts as New.
            status = ServiceOrderItemState.New;
        }

        /// <summary>
        /// Инициализует новый экземпляр <see cref="ServiceOrderItemBuilder"/>.
        /// </summary>
        /// <param name="serviceOrderItem">Позиция заказа типа "Услуга".</param>
        public ServiceOrderItemBuilder(IServiceOrderItem serviceOrderItem)
            : base(serviceOrderItem) {
            if (serviceOrderItem == null) {
                throw new ArgumentNullException("serviceOrderItem");
            }

            // A plain item that is not itself a builder is taken as the ready result, so
            // ToServiceOrderItem returns that same object until something changes. When the source
            // is a builder, the cache stays empty and the first call builds a fresh item.
            if (!(serviceOrderItem is IEntityBuilder)) {
                this.serviceOrderItem = serviceOrderItem;
            }
            paymentSystem = serviceOrderItem.PaymentSystem;
            status = serviceOrderItem.Status;
            data = serviceOrderItem.Data.Clone();
            // Transaction is read through the concrete ServiceOrderItem class rather than the
            // interface, so an argument of another class makes this cast throw
            // InvalidCastException.
            transaction = ((ServiceOrderItem)serviceOrderItem).Transaction;
        }

        #endregion

        /// <summary>
        /// Инвалидировать данные.
        /// </summary>
        public override void Invalidate() {
            // After this builder's own cache is cleared, Parent.Invalidate tells the builder above
            // it about the change as well.
            serviceOrderItem = null;
            if (Parent != null) {
                Parent.Invalidate();
            }
        }

        /// <summary>
        /// Возвращает результат, сгенерированный билдером.
        /// </summary>
        public IServiceOrderItem ToServiceOrderItem() {
            // Built lazily from the root, product and service state. Choice binding entry builders
            // are converted with ToChoiceBindingEntry at build time, and the result is stored, so
            // repeated calls without changes return one instance.
            return serviceOrderItem ?? (serviceOrderItem = new ServiceOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces, CookingPlaceType, PrintTime, Waiter, OrderRank, DeletionMethod,
                ServeGroupNumber, HasMix, MixDeleted, CookingStartTime, CookingFinishTime, PackedTime, ServeTime, AutoServicePrintDelayStart, CookingStartedByWaiter, ServedOrUnservedByUser, Course, FastCode, Comment, CookingRequiredTime, ProductSize, CopiedFromItemId, ServiceCheques,
                Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, FixedAllTaxesSum, FixedLocalTaxes, ItemSaleEventId, ItemCookingEventId, Category, PriceListDocumentId, CanSetOpenPrice, CanChangeCookedDishAmount, OpenPrice,
                PredefinedPrice, ChoiceBindingEntries.Select(i => i.ToChoiceBindingEntry()), FixedSimpleModifiers, FixedGroupModifiers, FixedContainers, SelectedContainerIndex, FlyerDiscount, ReleasedProductId, CommodityMark,
                Barcode, IsCommodityMarkScanningSkipped, Codes, PaymentSystem, Data, Status, Transaction));
        }

        /// <summary>
        /// Sealed, so the product-level accessor goes through ToServiceOrderItem and returns the
        /// same cached service item.
        /// </summary>
        public sealed override IProductOrderItem ToProductOrderItem() {
            return ToServiceOrderItem();
        }
    }
}
