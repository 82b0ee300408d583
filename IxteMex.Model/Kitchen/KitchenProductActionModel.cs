using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Реализация модели представления C "Действия со всеми заказами" кухонного дисплея.
    /// </summary>
    [UsedImplicitly]
    internal sealed class KitchenProductActionModel : DisposableModelBase<KitchenProductActionModel>,
        IKitchenProductActionModel
    {
        /// <summary>
        /// Модели продуктов
        /// </summary>
        private readonly IKitchenOrderItemModel[] productModels;

        /// <summary>
        /// Все видимые статусы.
        /// </summary>
        private KitchenProductStatusFilter VisibleStatuses { get; } = 
            ServiceFactory.Instance.Config.KitchenSettings.ProductRegularStatusesFilter |
            ServiceFactory.Instance.Config.KitchenSettings.ProductRecallStatusesFilter;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KitchenProductActionModel"/>. Для модели одного продукта.
        /// </summary>
        /// <param name="allKitchenProductsModel">Модель со всеми кухонными продуктами.</param>
        /// <param name="orderItemModel">Модель продукта заказа в кухонном дисплее.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="allKitchenProductsModel"/> не должен быть nul.
        /// <paramref name="orderItemModel"/> не должен быть nul.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="orderItemModel"/> продукт заказа не должен быть отменен.
        /// </exception>
        public KitchenProductActionModel(IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenOrderItemModel orderItemModel)
        {
            if (allKitchenProductsModel == null)
            {
                throw new ArgumentNullException("allKitchenProductsModel");
            }

            if (orderItemModel == null)
            {
                throw new ArgumentNullException("orderItemModel");
            }

            // Acting on a cancelled item is refused, so every status flag below reflects a live
            // item.
            if (orderItemModel.Status.CookingStatus == KitchenProductCookingStatus.Cancelled)
            {
                throw new ArgumentException("Cannot execute actions with cancelled order item", "orderItemModel");
            }

            Order = orderItemModel.Order;
            // Always true here, since cancelled items were rejected above; it is kept so the
            // status flags follow the same rule as the group constructor.
            CanChangeStatus = orderItemModel.Status.CookingStatus != KitchenProductCookingStatus.Cancelled;
            IsIdleStatus = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Idle;
            IsProcessing1Status = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Processing1;
            IsProcessing2Status = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Processing2;
            IsProcessing3Status = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Processing3;
            IsProcessing4Status = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Processing4;
            IsProcessedStatus = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Processed;
            IsServedStatus = CanChangeStatus && orderItemModel.ProcessingStatus == ProductProcessingStatus.Served;
            IsPackedStatusEnabled = ServiceFactory.Instance.Config.PackedStatusOnCookingEnabled;

            var compareSettings = KitchenOrderItemCompareSettings.GetCompareSettings(ServiceFactory.Instance.Config.CafeSetup.Instance);
            var orderItemComparer = KitchenOrderItemCompareSettings.GetOrderItemComparer(compareSettings);
            IReadOnlyCollection<IKitchenOrderItemModel> allSameItemModifiers = (orderItemModel as IKitchenOrderItemCookingModel)?.Modifiers.ToList<IKitchenOrderItemModel>()
                ?? (IReadOnlyCollection<IKitchenOrderItemModel>)Array.Empty<IKitchenOrderItemModel>();
            // Acted-on items are the item itself plus only its non-separate modifiers, so separate
            // modifiers never get their status changed together with the dish.
            productModels = allSameItemModifiers
                .Where(mod => !mod.IsSeparate)
                .StartWith(orderItemModel)
                .OrderBy(a => a, orderItemComparer)
                .ToArray();
            // The displayed list keeps all modifiers, separate ones included, so the block shows
            // everything while actions cover only productModels.
            var baseList = allSameItemModifiers
                .StartWith(orderItemModel)
                .OrderBy(a => a, orderItemComparer)
                .ToArray();

            // Must run after productModels is set, because the names are built from the sections
            // of those products.
            InitProcessingStatusNames();

            AllKitchenProducts = allKitchenProductsModel;
            // A single item gets a column capacity of 15; the group constructor uses 50 for the
            // same height of 20.
            ScreenSettings = new KitchenScreenSettings(20, 15, 1, 100d);

            var groupName = string.Format(
                KitchenDisplayLocalResources.OrderNumberAndServeGroupNumberFormat,
                Order.Number,
                orderItemModel.ServeGroupNumber);
            var itemsGroupModel = new ItemsActionGroupModel(orderItemModel.Order, orderItemModel.Status, groupName, baseList);
            // The time-spent column is laid out only when the order data filter includes
            // TimeSpent.
            var isTimeRequired = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.TimeSpent);

            // A modifier opened on its own is shown with its owner (and the matching compound
            // component) instead of the whole list; any other item is laid out by screen height
            // and column capacity.
            KitchenBlock = AddDisposable(new ActionKitchenBlockModel(itemsGroupModel, (orderItemModel as IKitchenOrderItemModifierModel != null 
                ? ConvertSeparateModifierToUiItems((IKitchenOrderItemModifierModel) orderItemModel)
                : baseList.GetBlockItemsFor(ScreenSettings.MaxItemsHeight, ScreenSettings.ColumnCapacity, isTimeRequired)).ToList()));
            
            CurrentItemModel = orderItemModel;
            var modifierModel = orderItemModel as IKitchenOrderItemCookingModel;
            // An amount counts as changeable if any modifier is separate, or is a modifier item
            // whose amount does not follow the parent's amount.
            var isAmountChangeable = modifierModel != null && modifierModel.Modifiers.Any(i => i.IsSeparate || (i is KitchenOrderItemModifierModel && ((IKitchenOrderModifierItem) i.KitchenOrderItem).AmountIndependentOfParentAmount));
            var isCookingCompleteChequeDelayed = Services.Config.CafeSetup.Instance.CookingCompleteChequePrintDelay > TimeSpan.Zero;
            var kitchenOrderProductItem = orderItemModel.KitchenOrderItem as IKitchenOrderProductItem;
            // Quantity is left unset (null) when a separate or independent-amount modifier exists,
            // when the dish allows changing its cooked amount or sells from balance, or when the
            // cooking-complete cheque is delayed; only otherwise are the current and maximum
            // amount both set to the item's own amount.
            if (isAmountChangeable
                || (kitchenOrderProductItem != null && (kitchenOrderProductItem.CanChangeCookedDishAmount || kitchenOrderProductItem.Dish.UseBalanceForSell))
                || isCookingCompleteChequeDelayed)
            {
                return;
            }

            var amount = orderItemModel.GetAmount();
            CurrentAmountToChange = amount;
            CurrentAmountMax = amount;
        }

		private static IEnumerable<IKitchenBlockItemModel> ConvertSeparateModifierToUiItems(IKitchenOrderItemModifierModel modifier)
        {
            if (modifier == null)
                throw new ArgumentNullException(nameof(modifier));

            var owner = modifier.Owner;
            var ownerAsProduct = owner as IKitchenOrderItemProductModel;
            if (ownerAsProduct != null)
            {
                yield return ownerAsProduct.GetUIWrapper(true);
                yield return modifier.GetUIWrapper();
                yield break;
            }

            // Any owner that is not a product is cast as a compound; an owner of another type
            // throws InvalidCastException when the sequence is enumerated.
            var compound = (IKitchenOrderItemCompoundModel) owner;
            if (compound.SecondaryComponent != null)
            {
                yield return compound.GetUIWrapper(true);
            }
            // The primary component is shown when the modifier belongs to it, or when it has no
            // owner component and the compound has no secondary component.
            if (modifier.OwnerComponent == null && compound.SecondaryComponent == null || modifier.OwnerComponent == compound.PrimaryComponent)
            {
                yield return compound.PrimaryComponent.GetUIWrapper(compound, true);
            }
            if (compound.SecondaryComponent != null && modifier.OwnerComponent == compound.SecondaryComponent)
            {
                yield return compound.SecondaryComponent.GetUIWrapper(compound, true);
            }
            yield return modifier.GetUIWrapper();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KitchenProductActionModel"/>. Для модели группы продуктов.
        /// </summary>
        /// <param name="allKitchenProductsModel">Модель со всеми кухонными продуктами</param>
        /// <param name="itemsGroupModel">Модель группы кухонных продуктов</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="allKitchenProductsModel"/> не должен быть nul.
        /// <paramref name="itemsGroupModel"/> не должен быть nul.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="itemsGroupModel"/> должен содержать хотя бы одну незакрытую позицию.
        /// </exception>
        public KitchenProductActionModel(IAllKitchenProductsModel allKitchenProductsModel, IKitchenItemsGroupModel itemsGroupModel)
        {
            if (allKitchenProductsModel == null)
            {
                throw new ArgumentNullException("allKitchenProductsModel");
            }

            if (itemsGroupModel == null)
            {
                throw new ArgumentNullException("itemsGroupModel");
            }

            var compareSettings = KitchenOrderItemCompareSettings.GetCompareSettings(ServiceFactory.Instance.Config.CafeSetup.Instance);
            var orderItemComparer = KitchenOrderItemCompareSettings.GetOrderItemComparer(compareSettings);

            productModels = itemsGroupModel.Items
                .OrderBy(a => a, orderItemComparer)
                .ToArray();
            // Checked after sorting because the group's items are the only source; an empty group
            // cannot supply an order status or block.
            if (productModels.Length == 0)
            {
                throw new ArgumentException("Items group model doesn't contain non-cancelled items", "itemsGroupModel");
            }

            Order = itemsGroupModel.Order;
            CanChangeStatus = itemsGroupModel.Status.CookingStatus != KitchenProductCookingStatus.Cancelled;
            // A group has a common stage only if every item is in that stage; with items in mixed
            // stages every Is...Status flag is false.
            Func<ProductProcessingStatus, bool> commonStatusProvider =
                (x) => CanChangeStatus && productModels.All(productModel => productModel.ProcessingStatus == x);
            IsIdleStatus = commonStatusProvider(ProductProcessingStatus.Idle);
            IsProcessing1Status = commonStatusProvider(ProductProcessingStatus.Processing1);
            IsProcessing2Status = commonStatusProvider(ProductProcessingStatus.Processing2);
            IsProcessing3Status = commonStatusProvider(ProductProcessingStatus.Processing3);
            IsProcessing4Status = commonStatusProvider(ProductProcessingStatus.Processing4);
            IsProcessedStatus = commonStatusProvider(ProductProcessingStatus.Processed);
            IsServedStatus = commonStatusProvider(ProductProcessingStatus.Served);
            IsPackedStatusEnabled = ServiceFactory.Instance.Config.PackedStatusOnCookingEnabled;
            
            // Must run after productModels is set, because the names are built from the sections
            // of those products.
            InitProcessingStatusNames();

            AllKitchenProducts = allKitchenProductsModel;
            ScreenSettings = new KitchenScreenSettings(20, 50, 1, 100d);
            var isTimeRequired = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.TimeSpent);
            KitchenBlock = AddDisposable(new ActionKitchenBlockModel(itemsGroupModel, productModels.GetBlockItemsFor(ScreenSettings.MaxItemsHeight, ScreenSettings.ColumnCapacity, isTimeRequired).ToList()));
        }

        protected override void DisposeCore()
        {
            // Guards against a second dispose so the block is disposed only once.
            if (IsDisposed)
            {
                return;
            }
            // The block is also registered through AddDisposable; it is disposed here before the
            // base cleanup.
            KitchenBlock.Dispose();
            base.DisposeCore();
        }

        /// <summary>
        /// Заказ ресторана, которому принадлежат позиции.
        /// </summary>
        public IKitchenOrderModel Order { get; }

        /// <summary>
        /// Параметры экрана кухонного дисплея.
        /// </summary>
        public KitchenScreenSettings ScreenSettings { get; }

        /// <summary>
        /// Показывает, возможно ли изменять статус для всех продуктов.
        /// </summary>
        public bool CanChangeStatus { get; }

        /// <summary>
        /// Показывает, возможно ли переводить все продукты в состояние Простаивает.
        /// </summary>
        public bool CanSetIdleStatus
        {
            get
            {
                if (!CanChangeStatus)
                {
                    return false;
                }

                var allProductsReadyForCooking = productModels.All(
                    orderItem => orderItem.Kitchen.RestaurantSection.CookingScenario.ReadyForCookingSettings.IsActive);
                // When every product's section has the ready-for-cooking step active, Idle may
                // always be set, since that step is the normal way to reach this status.
                if (allProductsReadyForCooking)
                {
                    // производственный сценарий является той кнопкой, которую в обычном случае нужно использовать устанавливая эти статусы
                    return true;
                }

                // Otherwise Idle is offered only if some item is printed-only or still has more
                // time left than its cooking time, using the peak-time duration when a peak is on
                // now.
                var isTimePeak = Brarovo.CashServer.Services.ServiceFactory.Instance.CookingTime.IsTimePeakNow();

                return productModels.Any(orderItem => orderItem.PrintedOnly || orderItem.TimeLeft > orderItem.GetCookingTime(isTimePeak));
            }
        }

        /// <summary>
        /// Наименование статуса "В процессе 1"
        /// </summary>
        public string Processing1StatusName { get; private set; }

        /// <summary>
        /// Наименование статуса "В процессе 2"
        /// </summary>
        public string Processing2StatusName { get; private set; }

        /// <summary>
        /// Наименование статуса "В процессе 3"
        /// </summary>
        public string Processing3StatusName { get; private set; }

        /// <summary>
        /// Наименование статуса "В процессе 4"
        /// </summary>
        public string Processing4StatusName { get; private set; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии Простаивает.
        /// </summary>
        public bool IsIdleStatus { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии "В процессе 1".
        /// </summary>
        public bool IsProcessing1Status { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии "В процессе 2".
        /// </summary>
        public bool IsProcessing2Status { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии "В процессе 3".
        /// </summary>
        public bool IsProcessing3Status { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии "В процессе 4".
        /// </summary>
        public bool IsProcessing4Status { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии Готовится.
        /// </summary>
        public bool IsProcessedStatus { get; }

        /// <summary>
        /// Показывает, находится ли все продукты заказов в состоянии Готово.
        /// </summary>
        public bool IsServedStatus { get; }

        /// <summary>
        /// Показывает, включен ли статус Упаковано при приготовлении.
        /// </summary>
        public bool IsPackedStatusEnabled { get; }

        /// <summary>
        /// Модели продуктов заказов, на которые действие.
        /// </summary>
        public IEnumerable<IKitchenOrderItemModel> ProductModels
        {
            get { return productModels; }
        }

        /// <summary>
        /// Модель со всеми кухонными продуктами.
        /// </summary>
        public IAllKitchenProductsModel AllKitchenProducts { get; }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "Простаивает".
        /// </summary>
        public bool ShowIdleStatusButton
        {
            // Each stage button is gated by the filter bit of the following stage: Idle by
            // ReadyForCooking, Processing1 by Cooking2 and so on, up to Served gated by
            // ReadyForServing.
            get { return ((VisibleStatuses & KitchenProductStatusFilter.ReadyForCooking) > 0); }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "В процессе 1".
        /// </summary>
        public bool ShowProcessing1StatusButton
        {
            get
            {
                // Also requires at least one item whose section's cooking scenario has the
                // matching status active; Processing1 maps to WillCookLater, then Cooking1 to
                // Cooking3 and Cooking4 for the later buttons.
                return
                    ((VisibleStatuses & KitchenProductStatusFilter.Cooking2) > 0)
                    &&
                    (IsActiveStatus(KitchenProductCookingStatus.ReadyForCooking));
            }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "В процессе 2".
        /// </summary>
        public bool ShowProcessing2StatusButton
        {
            get
            {
                return
                    ((VisibleStatuses & KitchenProductStatusFilter.Cooking3) > 0)
                    &&
                    (IsActiveStatus(KitchenProductCookingStatus.Cooking1));
            }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "В процессе 3".
        /// </summary>
        public bool ShowProcessing3StatusButton
        {
            get
            {
                return
                    ((VisibleStatuses & KitchenProductStatusFilter.Cooking4) > 0)
                    &&
                    (IsActiveStatus(KitchenProductCookingStatus.Cooking2));
            }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "В процессе 4".
        /// </summary>
        public bool ShowProcessing4StatusButton
        {
            get
            {
                return
                    ((VisibleStatuses & KitchenProductStatusFilter.Completed) > 0)
                    &&
                    (IsActiveStatus(KitchenProductCookingStatus.Cooking3));
            }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "Готовится".
        /// </summary>
        public bool ShowProcessedStatusButton
        {
            get
            {
                return
                    ((VisibleStatuses & KitchenProductStatusFilter.Served) > 0)
                    &&
                    (IsActiveStatus(KitchenProductCookingStatus.Cooking4));
            }
        }

        /// <summary>
        /// Показывает, возможно ли показывать клавишу статуса "Готово".
        /// </summary>
        public bool ShowServedStatusButton
        {
            get { return ((VisibleStatuses & KitchenProductStatusFilter.ReadyForServing) > 0); }
        }

        /// <summary>
        /// показывает, является ли модель только для модели одного продукта.
        /// </summary>
        public bool CanShowProductAssemblyChart
        {
            // True for a single item, or when exactly one item is a cooking model, as with one
            // dish plus its non-separate modifiers.
            get { return productModels.Length == 1 || productModels.OfType<IKitchenOrderItemCookingModel>().Count() == 1; }
        }

        /// <summary>
        /// Кухонный блок
        /// </summary>
        public IKitchenBlock KitchenBlock { get; }

        /// <summary>
        /// Максимальное значение доступного количества.
        /// </summary>
        [CanBeNull]
        public decimal? CurrentAmountMax { get; }

        /// <summary>
        /// Модель отображаемой позиции.
        /// </summary>
        [NotNull]
        public IKitchenOrderItemModel CurrentItemModel { get; }

        /// <summary>
        /// Текущее количество для изменения.
        /// </summary>
        public decimal? CurrentAmountToChange
        {
            get { return (decimal?)GetValue(CurrentAmountToChangeProperty); }
            set { SetValue(CurrentAmountToChangeProperty, value); }
        }

        /// <summary>
        /// Регистратор свойства, которое отображает текущее количество для изменения.
        /// </summary>
        public static readonly DependencyProperty CurrentAmountToChangeProperty =
            Register<decimal?>(o => o.CurrentAmountToChange);

        /// <summary>
        /// Есть ли у статуса сценарий
        /// </summary>
        /// <param name="status">Статус</param>
        /// <returns>Есть ли у статуса сценарий</returns>
        private bool IsActiveStatus(KitchenProductCookingStatus status)
        {
            // True if any one product's section has this status active, not all of them.
            return productModels.Any(orderItem => orderItem.Kitchen.RestaurantSection.CookingScenario.GetStatusSettings(status).IsActive);
        }

        /// <summary>
        /// Инициализирует названия статусов обработки в соответствии с производственными сценариями, связанными с этими
        /// статусами.
        /// </summary>
        private void InitProcessingStatusNames()
        {
            // Only the four processing stages get scenario-based names; the names come from the
            // sections of all acted-on products together.
            Processing1StatusName = KitchenProductCookingStatus.ReadyForCooking.GetCookingStatusName(this.ProductModels.Select(p => p.Kitchen.RestaurantSection));
            Processing2StatusName = KitchenProductCookingStatus.Cooking1.GetCookingStatusName(this.ProductModels.Select(p => p.Kitchen.RestaurantSection));
            Processing3StatusName = KitchenProductCookingStatus.Cooking2.GetCookingStatusName(this.ProductModels.Select(p => p.Kitchen.RestaurantSection));
            Processing4StatusName = KitchenProductCookingStatus.Cooking3.GetCookingStatusName(this.ProductModels.Select(p => p.Kitchen.RestaurantSection));
        }
    }
}
