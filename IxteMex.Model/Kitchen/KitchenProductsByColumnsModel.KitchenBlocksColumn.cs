/*
 * Models one column of kitchen blocks and a group of order items that share a tag. The column
 * places a block vertically by summing the heights of the blocks above it, and exposes a read-only
 * snapshot of separate order items. The group holds the items and mirrors its status and display
 * flags into read-only dependency properties. It re-runs UpdateBlocks whenever the comparer
 * subject emits, and re-runs its time or status updates on order updates and on status changes of
 * separate items. Items from adjacent sections are added to or removed from the group by methods
 * that each return a batch-update handle from InBatchUpdate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Базавая модель списка продуктов на кухне.
    /// </summary>
    /// <typeparam name="TKitchenItemsGroupKey">группы продуктов с одинаковым тэгом.</typeparam>
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel, IKitchenProductsByColumnsModel
    {
        #region Kitchen blocks

        private sealed partial class KitchenBlocksColumn : DependencyObject, IKitchenBlocksColumn
        {
            /// <summary>
            /// Walks the blocks in order until it reaches the given block, comparing references,
            /// and adds each earlier block's height plus the padding. Example: blocks of height 10
            /// and 20 before the target give (10 + 0.36) + (20 + 0.36) = 30.72. The first block
            /// gets 0, and a block not in the column gets the total of all blocks.
            /// </summary>
            public double GetVerticalOffset(IKitchenBlock block)
            {
                if (block == null)
                    throw new ArgumentNullException("block");

                const double additionalPadding = 0.36;
                return blocks.TakeWhile(b => b != block).Sum(b => b.Height + additionalPadding);
            }

            /// <summary>
            /// Exposes a fixed list of order items for the column, built once at construction.
            /// </summary>
            private sealed class ReadOnlyObservableKitchenBlocksColumnItemsCollection :
                ReadOnlyCollection<IKitchenOrderItemModel>, IKitchenBlocksColumnItemsCollection, INotifyCollectionChanged
            {
                public event NotifyCollectionChangedEventHandler CollectionChanged;

                /// <summary>
                /// GetSeparateOrderItems flattens the block items, and ToList copies the result, so
                /// later changes to the source sequence do not reach this collection.
                /// </summary>
                public ReadOnlyObservableKitchenBlocksColumnItemsCollection(IEnumerable<IKitchenBlockItemModel> items) : base(items.GetSeparateOrderItems().ToList())
                {
                }
            }
        }

        #endregion Kitchen blocks

        #region KitchenItemsGroupModel

        /// <summary>
        /// Группа блюд с общм тэгом.
        /// </summary>
        protected abstract partial class KitchenItemsGroupModel : DisposableModelBase<KitchenItemsGroupModel>,
            IKitchenItemsGroupModel
        {
            #region Properties

            public abstract string GroupNumber { get; }

            /// <summary>
            /// Derived groups decide whether an order update, given as a set of group numbers,
            /// concerns them; true makes OrderOnItemsUpdateEvent recalculate the rounded time left.
            /// </summary>
            protected abstract bool CheckServeGroupNumber(HashSet<int> groupNumbers);

            /// <summary>
            /// Модель с коллекцией продуктов.
            /// </summary>
            protected IAllKitchenProductsModel AllKitchenProducts { get; }

            /// <summary>
            /// Оставшееся время.
            /// </summary>
            public TimeSpan TimeLeft
            {
                get { return (TimeSpan) GetValue(TimeLeftProperty); }
                // Writes go through the property key, so only this class can change the value,
                // while bindings still see the change.
                private set { SetValue(TimeLeftPropertyKey, value); }
            }

            protected KitchenModelType KitchenModelType { get; }

            /// <summary>
            /// Прошедшее время с момента последнего изменения (Status).
            /// </summary>
            public TimeSpan ElapsedTime
            {
                get { return (TimeSpan) GetValue(ElapsedTimeProperty); }
                private set { SetValue(ElapsedTimePropertyKey, value); }
            }

            /// <summary>
            /// Продукты группы.
            /// </summary>
            private readonly ObservableCollectionEx<IKitchenOrderItemModel> items =
                new ObservableCollectionEx<IKitchenOrderItemModel>();

            /// <summary>
            /// Кешированный статус.
            /// </summary>
            private KitchenProductStatus cachedStatus;

            private readonly IList<IKitchenBlock> blocks = new List<IKitchenBlock>();

            /// <summary>
            /// Статус приготовления блюд на кухне.
            /// </summary>
            public KitchenProductStatus Status
            {
                // Reads come from the cached field rather than the dependency property.
                get { return cachedStatus; }
                private set
                {
                    // Skips SetValue when the value is unchanged, so no redundant change
                    // notification is raised; every flag property below follows the same rule.
                    if (cachedStatus == value)
                        return;

                    cachedStatus = value;
                    SetValue(StatusPropertyKey, value);
                }
            }

            private bool showDeliveryComment;

            /// <summary>
            /// Показывать комментарии к доставке.
            /// </summary>
            public bool ShowDeliveryComment
            {
                get { return showDeliveryComment; }
                private set
                {
                    if (showDeliveryComment == value)
                        return;

                    showDeliveryComment = value;
                    SetValue(ShowDeliveryCommentPropertyKey, value);
                }
            }

            private bool showTabName;

            public bool ShowTabName
            {
                get { return showTabName; }
                private set
                {
                    if (showTabName == value)
                        return;

                    showTabName = value;
                    SetValue(ShowTabNamePropertyKey, value);
                }
            }

            private bool showOriginName;

            public bool ShowOriginName
            {
                get { return showOriginName; }
                private set
                {
                    if (showOriginName == value)
                        return;

                    showOriginName = value;
                    SetValue(ShowOriginNamePropertyKey, value);
                }
            }

            private bool showExternalNumber;

            /// <summary>
            /// Показывать внешний номер.
            /// </summary>
            public bool ShowExternalNumber
            {
                get { return showExternalNumber; }
                private set
                {
                    if (showExternalNumber == value)
                        return;

                    showExternalNumber = value;
                    SetValue(ShowExternalPropertyKey, value);
                }
            }

            private bool showGuestsByItems;

            /// <summary>
            /// Показывать информацию по гостям в заказе.
            /// </summary>
            public bool ShowGuestsByItems
            {
                get { return showGuestsByItems; }
                private set
                {
                    if (showGuestsByItems == value)
                        return;

                    showGuestsByItems = value;
                    SetValue(ShowGuestsByItemsPropertyKey, value);
                }
            }

            private bool showCombo;

            /// <summary>
            /// Показывать комбо.
            /// </summary>
            public bool ShowCombo
            {
                get { return showCombo; }
                // Unlike the other flags, this setter is public, so code outside the group can
                // switch combo display.
                set
                {
                    if (showCombo == value)
                        return;

                    showCombo = value;
                    SetValue(ShowComboPropertyKey, value);
                }
            }

            private KitchenProductSortMode productSortMode;

            /// <summary>
            /// Способ сортировки внутри блоков.
            /// </summary>
            public KitchenProductSortMode ProductSortMode
            {
                get { return productSortMode; }
                private set
                {
                    if (productSortMode == value)
                        return;

                    productSortMode = value;
                    SetValue(ProductSortModePropertyKey, value);
                }
            }

            public IKitchenOrderModel Order => order;

            public IEnumerable<IKitchenOrderItemModel> Items => items;

            /// <summary>
            /// This group type always reports that it is not an action group.
            /// </summary>
            public bool IsActionGroupModel => false;
            internal IEnumerable<IKitchenBlock> Blocks => blocks;

            private readonly IKitchenOrderModel order;
            private int batchUpdatesCount;
            private readonly KitchenScreenSettings screenSettings;
            /// <summary>
            /// Sort order for items; each value it publishes makes the group rebuild its blocks.
            /// </summary>
            private readonly BehaviorSubject<IComparer<IKitchenOrderItemModel>> orderItemComparer;

            #endregion Properties
            #region Constructor

            /// <summary>
            /// Группа блюд с общм тэгом.
            /// </summary>
            protected KitchenItemsGroupModel(IAllKitchenProductsModel allKitchenProducts,
                IKitchenOrderModel order, KitchenScreenSettings screenSettings,
                BehaviorSubject<IComparer<IKitchenOrderItemModel>> orderItemComparer, KitchenModelType kitchenModelType)
            {
                // Every reference argument is required; kitchenModelType is stored without a
                // check.
                if (allKitchenProducts == null)
                    throw new ArgumentNullException(nameof(allKitchenProducts));
                if (order == null)
                    throw new ArgumentNullException(nameof(order));
                if (screenSettings == null)
                    throw new ArgumentNullException(nameof(screenSettings));
                if (orderItemComparer == null)
                    throw new ArgumentNullException(nameof(orderItemComparer));
                AllKitchenProducts = allKitchenProducts;
                this.order = order;
                this.screenSettings = screenSettings;
                this.orderItemComparer = orderItemComparer;
                items.CollectionChanged += ItemsOnCollectionChanged;
                KitchenModelType = kitchenModelType;
                // The order's item updates reach the group through OrderOnItemsUpdateEvent until
                // DisposeCore detaches it.
                order.ItemsUpdateEvent += OrderOnItemsUpdateEvent;

                // A BehaviorSubject pushes its current value to a new subscriber, so UpdateBlocks
                // already runs here, during construction. The subscription is released together
                // with the group.
                AddDisposable(orderItemComparer.Subscribe(_ => UpdateBlocks()));
            }

            #endregion

            /// <summary>
            /// One multicast delegate that collects a removal action for every status watcher
            /// currently attached to a separate item.
            /// </summary>
            private Action unsubscribeItemEvents;

            protected override void DisposeCore()
            {
                if (IsDisposed)
                    return;
                items.CollectionChanged -= ItemsOnCollectionChanged;
                order.ItemsUpdateEvent -= OrderOnItemsUpdateEvent;
                // Exchange takes the delegate and clears it in one step, so the watchers are
                // removed at most once.
                Interlocked.Exchange(ref unsubscribeItemEvents, null)?.Invoke();
                base.DisposeCore();
            }

            /// <summary>
            /// &amp;&amp; binds tighter than ||, so an item counts as hidden when it comes from an
            /// adjacent section, or when it is deleted while recall mode is off and deleted
            /// products are shown. Example: one adjacent item and one deleted item, with recall off
            /// and deleted products shown, make the group empty.
            /// </summary>
            internal bool IsEmpty()
            {
                return items.Count == 0 ||
                       items.All(i => i.IsFromAdjacentSection ||
                                      i.Deleted && !AllKitchenProducts.IsRecallMode && AllKitchenProducts.IsShowDeletedProducts);
            }

            /// <summary>
            /// Обработкчик события изменения состава группы продуктов.
            /// </summary>
            private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Any change first removes all existing watchers and then rebuilds them for the
                // current separate items, so no item is watched twice.
                Interlocked.Exchange(ref unsubscribeItemEvents, null)?.Invoke();

                var separateItems = items.Where(i => i.IsSeparate).ToArray();
                // With no separate items the method returns before RecalculateStatus, so the
                // status is not recomputed here.
                if (separateItems.Length == 0)
                    return;
                foreach (var item in separateItems)
                {
                    var localKitchenOrderItemModel = item;
                    // Registers OnItemStatusChanged for changes of the item's Status dependency
                    // property.
                    DependencyPropertyDescriptor.FromProperty(KitchenOrderItemModel.StatusProperty,
                        typeof(KitchenOrderItemModel)).AddValueChanged(localKitchenOrderItemModel, OnItemStatusChanged);

                    // The lambda captures this particular item, so the later removal targets the
                    // same item and handler that were registered.
                    unsubscribeItemEvents += () =>
                        DependencyPropertyDescriptor.FromProperty(KitchenOrderItemModel.StatusProperty,
                            typeof(KitchenOrderItemModel)).RemoveValueChanged(localKitchenOrderItemModel,
                            OnItemStatusChanged);
                }

                RecalculateStatus();
            }

            /// <summary>
            /// Обработчик события изменения состояния продукта.
            /// </summary>
            private void OnItemStatusChanged(object sender, EventArgs e)
            {
                RecalculateStatus();
            }
            private void OrderOnItemsUpdateEvent(object sender, HashSet<int> e)
            {
                // Only updates whose group numbers are accepted by the derived group change the
                // time left.
                if (CheckServeGroupNumber(e))
                    RecalculateRoundedTimeLeft();
            }
            #region Collection state manipulation

            internal IDisposable RemoveAdjacentMany(bool resetFlag = true)
            {
                // ToList takes a snapshot first, because items.Remove changes the collection being
                // filtered. Passing resetFlag as false leaves the adjacency flag set on the
                // removed items.
                items.WithSeparates().Where(i => i.IsFromAdjacentSection).ToList().ForEach(item =>
                {
                    if (resetFlag)
                        item.UpdateAdjacentFlag(false);
                    items.Remove(item);
                });
                return InBatchUpdate();
            }

            internal IDisposable AddAdjacentMany()
            {
                // Candidates are all products, separates included, that belong to the same order,
                // compared by Id.
                var possibleAdjacentItems = AllKitchenProducts.AllProducts.WithSeparates().Where(p => p.Order.Id == order.Id);
                CheckItemsToAdjacent(possibleAdjacentItems);
                return InBatchUpdate();
            }

            /// <summary>
            /// The checked item is adjacent when an item already in the group lists the checked
            /// item's section as adjacent and that section is not one of the configured kitchen
            /// sections. In that case its flag is set, and it is added only if no item with the
            /// same Id is present. Otherwise the flag is cleared, but only when the group has
            /// items; an empty group leaves the flag as it was.
            /// </summary>
            protected virtual bool CheckItemToAdjacent(IKitchenOrderItemModel checkedItem, IReadOnlyCollection<IKitchenOrderItemModel> kitchenOrderItemModels)
            {
                if (checkedItem == null)
                    throw new ArgumentNullException(nameof(checkedItem));
                if (kitchenOrderItemModels.Any(i => i.Kitchen.RestaurantSection.AdjacentSections.Contains(checkedItem.Kitchen.RestaurantSection) && !Services.Config.KitchenSettings.Sections.Contains(checkedItem.Kitchen.RestaurantSection)))
                {
                    checkedItem.UpdateAdjacentFlag(true);
                    return kitchenOrderItemModels.All(item => item.Id != checkedItem.Id);
                }

                if (!items.IsEmpty())
                    checkedItem.UpdateAdjacentFlag(false);
                return false;
            }

            /// <summary>
            /// Changes nothing in the collection; it only opens a batch-update scope for the
            /// caller.
            /// </summary>
            internal IDisposable ChangeCourses()
            {
                return InBatchUpdate();
            }

            internal IDisposable AddMany(IEnumerable<IKitchenOrderItemModel> itemsToAdd)
            {
                if (itemsToAdd == null)
                    throw new ArgumentNullException(nameof(itemsToAdd));

                // This local list shadows the field, so from here on items means the incoming
                // items and this.items means the group's collection.
                var items = itemsToAdd.ToList();

                // Drops items already in the group. Example: adding [A, B] when A is present
                // leaves only B, which is then added with its dependents, without duplicates.
                items.RemoveAll(item => this.items.Contains(item));

                this.items.AddRange(items.WithDependents().Distinct());
                // Adjacency is only checked for the newly added items and their separates.
                var possibleAdjacentItems = items.WithSeparates();

                CheckItemsToAdjacent(possibleAdjacentItems);

                return InBatchUpdate();
            }

            private void CheckItemsToAdjacent(IEnumerable<IKitchenOrderItemModel> possibleAdjacentItems)
            {
                // Candidates whose cooking status is in the recall-status filter are skipped.
                // Because CheckItemToAdjacent runs before the recall-mode test, it updates the
                // flags even in recall mode, though nothing is added then. The filters are lazy,
                // so each candidate is checked against the group as it stands at that moment,
                // including items added for earlier candidates.
                foreach (var checkedItem in possibleAdjacentItems
                    .Where(checkedItem => !Services.Config.KitchenSettings.ProductRecallStatusesFilter
                        .StatusFilterToKitchenStatus().Contains(checkedItem.Status.CookingStatus))
                    .Where(checkedItem =>
                        CheckItemToAdjacent(checkedItem, items) && !AllKitchenProducts.IsRecallMode))
                {
                    // A cooking item is added together with its dependents, and all of them are
                    // flagged as adjacent. Other items are added alone, with the flag already set
                    // by CheckItemToAdjacent.
                    if (checkedItem is IKitchenOrderItemCookingModel checkedItemCooking)
                    {
                        var withDependents = checkedItemCooking.WithDependents().ToList();
                        withDependents.ForEach(i => i.UpdateAdjacentFlag(true));
                        items.AddRange(withDependents);
                    }
                    else
                        items.Add(checkedItem);
                }
            }
            #endregion
        }
        #endregion

    }
}
