/*
 * Groups kitchen order items into blocks keyed by their order and lays them out in columns through
 * the base class. It also keeps up to ten product counters when they are enabled in the cash
 * server config. The constructor builds each counter from the stored list of counted product ids.
 * Each counter's amount is the sum of the ReadyForCooking or Queued focusable items for its
 * product across all blocks in the columns. That sum is recomputed whenever the all-products model
 * reports added, status-changed or removed items that touch the product. SetDishForProductCounter
 * lets the user assign or clear a counter's product through a chooser popup and saves the choice
 * to the config.
 */
namespace IxteMex.Model.Kitchen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Subjects;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
    using Brarovo.Framework.Common;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
    using static IxteMex.Common.Ui.MvcFramework.View;
    using IxteMex.Localization.Resources;

    using Action = System.Action;

    /// <summary>
    /// Модель для отображения списка блюд по заказам
    /// </summary>
    internal sealed class KitchenProductsByOrderModel : KitchenProductsByColumnsModel<IKitchenOrderModel>, IKitchenProductsByOrderModel
    {
        /// <summary>
        /// Total number of counter slots. With the fixed 5 columns it gives 10 / 5 = 2 rows, and it
        /// is also the size of the id list created in the config.
        /// </summary>
        private const int KitchenItemCountersMaxNumber = 10;

        /// <summary>
        /// Stays null when counters are disabled in the config, because InitCounters returns before
        /// assigning it; KitchenProductCounters then returns null.
        /// </summary>
        private List<IKitchenProductCounterModel> kitchenProductCounters;

        /// <summary>
        /// Конструктор модели с заказами по столбцам.
        /// </summary>
        /// <param name="allKitchenProducts">Модель со всеми блюдами на кухне.</param>
        internal KitchenProductsByOrderModel(IAllKitchenProductsModel allKitchenProducts)
            : base(allKitchenProducts, false)
        {
            // Runs after the base constructor, so Columns and AllKitchenProducts already exist
            // when GetAmount computes the initial counter amounts.
            InitCounters();
        }

        /// <summary>
        /// Счётчики блюд
        /// </summary>
        public IReadOnlyCollection<IKitchenProductCounterModel> KitchenProductCounters
        {
            get { return this.kitchenProductCounters; }
        }

        /// <summary>
        /// Количество строк счётчиков блюд
        /// </summary>
        public int KitchenProductCountersRows { get; private set; }

        /// <summary>
        /// Количество столбцов счётчиков блюд
        /// </summary>
        public int KitchenProductCountersColumns
        {
            // With 10 slots, slot i goes to row i / 5 and column i % 5; for example, slot 7 lands
            // in row 1, column 2.
            get { return 5; }
        }

        /// <summary>
        /// Создать заказ по блоку
        /// </summary>
        /// <param name="kitchenOrderItem">Блюдо</param>
        /// <returns>Заказ</returns>
        protected override IKitchenOrderModel CreateFromKitchenItemsGroupKey(IKitchenOrderItemModel kitchenOrderItem)
        {
            // The item's order is the grouping key, so all items of one order fall into the same
            // group.
            return kitchenOrderItem.Order;
        }

        /// <summary>
        /// Создать модель заказа
        /// </summary>
        /// <param name="key">Заказ</param>
        /// <returns>Модель заказа</returns>
        protected override KitchenItemsGroupModel CreateKitchenItemsGroupModel(IKitchenOrderModel key)
        {
            // Each order group shares this model's screen settings and comparer subject, so its
            // items are sorted the same way as in the other groups.
            return new KitchenFilteredOrderModel(this.AllKitchenProducts, key, this.ScreenSettings, this.OrderItemComparer);
        }

        /// <summary>
        /// Получить блоки заказа
        /// </summary>
        /// <param name="firstBlock">Первый блок заказа</param>
        /// <returns>Блоки заказа</returns>
        public override IReadOnlyCollection<IKitchenBlock> GetKitchenBlocks(IKitchenBlock firstBlock)
        {
            if (firstBlock == null)
            {
                throw new ArgumentNullException("firstBlock");
            }

            // An order whose items span several blocks or columns is gathered here by matching
            // each block's group order against the order of the given block, in column then block
            // order.
            return this.Columns.SelectMany(column => column.Blocks)
                .Where(block => block.ItemsGroup.Order == firstBlock.ItemsGroup.Order)
                .ToList();
        }

        /// <summary>
        /// Инициализация счётчиков блюд
        /// </summary>
        private void InitCounters()
        {
            // When counters are disabled, no subscription is made, KitchenProductCountersRows
            // stays 0 and the counter list stays null.
            if (!Services.Config.CashServerConfig.ShowKitchenProductCounters)
            {
                return;
            }

            // The subscription is passed to AddDisposable. Change notifications from the
            // all-products model are what keep the counter amounts up to date.
            AddDisposable(
                this.AllKitchenProducts.NotificationProductsChanged
                    .Subscribe(this.OnNotificationProductsChanged));
            // 10 / 5 gives 2 rows.
            this.KitchenProductCountersRows = KitchenItemCountersMaxNumber / this.KitchenProductCountersColumns;

            // A missing or empty id list is replaced with ten null slots and saved at once. This
            // gives every counter index a slot that the loop below and SetDishForProductCounter
            // can read and write.
            if (Services.Config.CashServerConfig.CountedKitchenProductsIds == null
                || (Services.Config.CashServerConfig.CountedKitchenProductsIds.Count == 0))
            {
                Services.Config.CashServerConfig.CountedKitchenProductsIds = new List<Guid?>(KitchenItemCountersMaxNumber);
                Services.Config.CashServerConfig.CountedKitchenProductsIds.AddRange(
                    Enumerable.Repeat((Guid?)null, KitchenItemCountersMaxNumber));
                Services.Config.CashServerConfig.Save();
            }
            this.kitchenProductCounters = new List<IKitchenProductCounterModel>();
            for (int i = 0; i < KitchenItemCountersMaxNumber; i++)
            {
                // A null slot means the counter has no product assigned. If the lookup by id
                // yields null, the counter is also shown as empty, with a null name and amount 0.
                var product = Services.Config.CashServerConfig.CountedKitchenProductsIds[i] == null
                                  ? null
                                  : Services.ServerEntities.TryGet<IProduct>(
                                      Services.Config.CashServerConfig.CountedKitchenProductsIds[i].Value);
                // Each counter gets its slot index, which maps back to its position in the config
                // id list, plus its row, column, product, kitchen name and current amount.
                this.kitchenProductCounters.Add(new KitchenProductCounterModel(
                                                    i,
                                                    i / KitchenProductCountersColumns,
                                                    i % KitchenProductCountersColumns,
                                                    product,
                                                    product != null ? product.GetKitchenNameOrDefault() : null,
                                                    GetAmount(product)));
            }
        }

        /// <summary>
        /// Назначить блюдо счётчику
        /// </summary>
        /// <param name="itemModel">Модель счётчика</param>
        public void SetDishForProductCounter(IKitchenProductCounterModel itemModel)
        {
            if (itemModel == null)
            {
                throw new ArgumentNullException("itemModel");
            }

            // Products already assigned to any counter, including the one being edited, are
            // collected so that the chooser does not offer them again.
            var dishes = this.KitchenProductCounters.Where(p => p.Dish != null).Select(p => p.Dish).ToList();
            // Only non-deleted products of type DISH or MODIFIER that are not already counted are
            // offered.
            var allProducts = Services.ServerEntities.GetAllNotDeleted<IProduct>(
                p => (p.Type == ProductType.DISH || p.Type == ProductType.MODIFIER) && dishes.All(d => !d.Equals(p)));
            var chooserSearchResult = ViewManager.ShowChooserWithSearchPopup(allProducts, p => p.GetKitchenNameOrDefault(), KitchenDisplayLocalResources.SelectDishOrModificator);

            // Ok assigns the chosen product, NotChosen clears the counter, and Cancel leaves both
            // the counter and the config unchanged.
            switch (chooserSearchResult.DialogResult)
            {
                case ChooserSearchDialogResult.Ok:
                    itemModel.Dish = chooserSearchResult.Item;
                    itemModel.Name = chooserSearchResult.Item.GetKitchenNameOrDefault();
                    itemModel.Amount = this.GetAmount(chooserSearchResult.Item);
                    // The counter's Index is its position in the config id list, so this
                    // overwrites exactly that counter's slot.
                    Services.Config.CashServerConfig.CountedKitchenProductsIds[itemModel.Index] = chooserSearchResult.Item.Id;
                    break;
                case ChooserSearchDialogResult.NotChosen:
                    itemModel.Dish = null;
                    itemModel.Name = null;
                    itemModel.Amount = 0;
                    Services.Config.CashServerConfig.CountedKitchenProductsIds[itemModel.Index] = null;
                    break;
                // Cancel returns before saving, so the settings are written only after Ok or
                // NotChosen.
                case ChooserSearchDialogResult.Cancel:
                    return;
            }
            // Saves the config right after the change, so the assignment is kept in the settings.
            Services.Config.CashServerConfig.Save();
        }
        /// <summary>
        /// Обработчик изменения товаров
        /// </summary>
        /// <param name="info">Информация об изменениях</param>
        private void OnNotificationProductsChanged(KitchenOrderItemsChangesInfo info)
        {
            // Counters without a product are skipped; a matching counter is recounted from scratch
            // rather than adjusted by the size of the change.
            this.KitchenProductCounters.ForEach(item =>
                {
                    if (item.Dish != null)
                    {
                        // The second element of each status-change pair is checked, along with
                        // added and removed items. A match on dish id with any of them triggers a
                        // recount; for example, removing one portion of a counted dish recomputes
                        // the whole sum from the columns.
                        if (info.AddedIndependentItems.Concat(info.AddedDependentItems).Concat(info.AddedToCookingStatusIndependentItems.Select(p => p.Second))
                                .Concat(info.AddedToCookingStatusDependentItems.Select(p => p.Second)).Concat(info.RemovedIndependentItems)
                                .Any(i => GetDish(i.KitchenOrderItem)?.Id == item.Dish.Id))
                        {
                            item.Amount = this.GetAmount(item.Dish);
                        }
                    }
                });
        }

        /// <summary>
        /// Получить количество блюда во всех заказах
        /// </summary>
        /// <param name="dish">Блюдо</param>
        /// <returns>Количество блюда во всех заказах</returns>
        private decimal GetAmount(IProduct dish)
        {
            // Unassigned counters show 0.
            if (dish == null)
            {
                return 0;
            }

            // Only items that are ReadyForCooking or Queued are summed, so portions in other cooking
            // states do not count. Items are taken from the blocks laid out in the columns, and
            // only the focusable items returned by GetFocusableBlockItems.
            return this.Columns
                .SelectMany(column => column.Blocks)
                .SelectMany(block => block.Items.GetFocusableBlockItems())
                .Where(item =>
                    (item.OrderItem.Status.CookingStatus == KitchenProductCookingStatus.ReadyForCooking
                    || item.OrderItem.Status.CookingStatus == KitchenProductCookingStatus.Queued)
                    && GetDish(item.OrderItem.KitchenOrderItem)?.Id == dish.Id)
                .Sum(item => GetOrderItemAmount(item.OrderItem));
        }

        /// <summary>
        /// Получить блюдо
        /// </summary>
        /// <param name="orderItem">Блюдо на кухонном экране</param>
        /// <returns>Блюдо</returns>
        private static IProduct GetDish(IKitchenOrderItem orderItem)
        {
            // Only product and modifier items carry a dish. Any other item kind returns null, and
            // its null id never equals a counter's product id, so it is never counted.
            switch (orderItem)
            {
                case IKitchenOrderProductItem productItem:
                    return productItem.Dish;
                case IKitchenOrderModifierItem modifierItem:
                    return modifierItem.Dish;
            }

            return null;
        }

        /// <summary>
        /// Получить количество блюда в моделе
        /// </summary>
        /// <param name="orderItem">Модель блюда</param>
        /// <returns>Количество блюда в моделе</returns>
        private static decimal GetOrderItemAmount(IKitchenOrderItemModel orderItem)
        {
            // The amount is read only from these two concrete model types; any other item model
            // adds 0 to the sum.
            switch (orderItem)
            {
                case KitchenOrderItemProductModel productItem:
                    return productItem.Amount;
                case KitchenOrderItemModifierModel modifierItem:
                    return modifierItem.Amount;
            }

            return 0;
        }

        /// <summary>
        /// Отфильтрованная модель заказа
        /// </summary>
        private sealed class KitchenFilteredOrderModel : KitchenItemsGroupModel
        {
            /// <summary>
            /// Конструктор модели отфильтрованного заказа
            /// </summary>
            /// <param name="allKitchenProducts">Модель со всеми блюдами на кухне.</param>
            /// <param name="order">Заказ</param>
            /// <param name="screenSettings">Настройки кухонного экрана</param>
            /// <param name="orderItemComparer">Компаратор блюд</param>
            internal KitchenFilteredOrderModel(IAllKitchenProductsModel allKitchenProducts, IKitchenOrderModel order, KitchenScreenSettings screenSettings, BehaviorSubject<IComparer<IKitchenOrderItemModel>> orderItemComparer)
                : base(allKitchenProducts, order, screenSettings, orderItemComparer, KitchenModelType.KitchenFilteredOrderModel)
            {
            }

            /// <summary>
            /// Порядковый номер заказа
            /// </summary>
            public override string GroupNumber
            {
                // The order's number is used as the group's displayed number.
                get { return this.Order.Number.ToString(); }
            }

            /// <summary>
            /// Проверить номера обслужевания заказа
            /// </summary>
            /// <param name="groupNumbers">Номера обслужевания</param>
            /// <returns>Результат проверки</returns>
            protected override bool CheckServeGroupNumber(HashSet<int> groupNumbers)
            {
                // The check always succeeds whatever numbers are passed, so a filtered order group
                // is never excluded by serve group number.
                return true;
            }
        }
    }
}
