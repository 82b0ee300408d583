/*
 * Removes order items from one kitchen column group and rebuilds the group's display blocks from
 * what remains. RemoveMany takes out related items and hands back a batch handle from
 * InBatchUpdate, and the blocks are rebuilt only when the last open handle is disposed.
 * UpdateBlocks first refreshes display flags from the kitchen settings, because they steer both
 * the sort order and the subheader height. It then sorts the items, places modifiers after their
 * parents, and packs chunks into blocks whose height fits the screen's maximum item height minus
 * the subheader height. The items, blocks, batchUpdatesCount and screenSettings fields are shared
 * state across these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Model.Kitchen.Helpers;

namespace IxteMex.Model.Kitchen
{
    // ReSharper disable once InconsistentNaming
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel, IKitchenProductsByColumnsModel
    {
        #region Protected classes

        protected abstract partial class KitchenItemsGroupModel : DisposableModelBase<KitchenProductsByColumnsModel<TKitchenItemsGroupKey>.KitchenItemsGroupModel>, IKitchenItemsGroupModel
        {
            #region Work with items

            /// <summary>
            /// Removes separate items linked to the given ones whose restaurant section is not one
            /// of the configured kitchen sections, plus their dependent modifiers. The caller must
            /// dispose the returned handle for the blocks to be rebuilt.
            /// </summary>
            internal IDisposable RemoveMany(IEnumerable<IKitchenOrderItemModel> itemsToRemove)
            {
                if (itemsToRemove == null) throw new ArgumentNullException("itemsToRemove");

                // Materialized so the input is enumerated once and then reused by both the
                // separates and the dependents passes.
                var itemsToRemoveList = itemsToRemove.ToList();

                var sections = Services.Config.KitchenSettings.Sections.ToList(); // Копим список здесь, чтобы не делать это в каждой итерации цикла

                // Удалить от удаленной очереди связанные позиции
                itemsToRemoveList.WithSeparates().Except(itemsToRemoveList)
                    .Where(i => !sections.Contains(i.Kitchen.RestaurantSection))
                    .ForEach(item => items.Remove(item));

                // Удалить от удаленной очереди её зависимые модификаторы
                itemsToRemoveList.WithDependents().ForEach(item => items.Remove(item));


                // The rebuild is deferred until the returned handle is disposed, so several
                // removals can share one rebuild.
                return InBatchUpdate();
            }

            /// <summary>
            /// Nested batches are counted. For example, two open handles give a count of 2;
            /// disposing the first leaves 1 and does nothing, and disposing the second reaches 0
            /// and runs UpdateBlocks once.
            /// </summary>
            private IDisposable InBatchUpdate()
            {
                batchUpdatesCount++;
                return Disposable.Create(() =>
                {
                    batchUpdatesCount--;
                    if (batchUpdatesCount == 0) 
                        UpdateBlocks();
                });
            }

            private void UpdateBlocks()
            {
                // Blocks are rebuilt from scratch, and the appearance flags are refreshed before
                // sorting because ShowCombo changes the sort keys.
                blocks.Clear();
                UpdateAppearance();

                // Ordering by the negated flag puts adjacent-section items first, because false
                // sorts before true; with combos shown, items are grouped by combo id before that.
                var orderedItems = ShowCombo 
                    ? items.OrderBy(i => i.GetComboId()).ThenBy(i => !i.IsFromAdjacentSection).ThenBy(i => i.GetCompareKey())
                    : items.OrderBy(i => !i.IsFromAdjacentSection).ThenBy(i => i.GetCompareKey());

                CheckItemsToAdjacent(orderedItems);

                if (!AllKitchenProducts.IsRecallMode && ProductSortMode == KitchenProductSortMode.FastCode)
                {
                    // ThenBy keeps the earlier keys, so the fast code only breaks ties; it is
                    // skipped in recall mode.
                    orderedItems = orderedItems.ThenBy(i => i.FastCode, KitchenModelHelper.FastCodeComparer); // We need stable sort
                }

                // A fixed list is needed because chunking walks it by index.
                var sortedItems = orderedItems.ThenBy(i => i, orderItemComparer.Value).ToList(); // We can't work with items changing order when grouping, so we need to materialize result

                var itemsAndModifiers = new List<IKitchenOrderItemModel>();
                var addedModifiers = new HashSet<IKitchenOrderItemModel>();
                foreach (var item in sortedItems.Where(item => !(item is IKitchenOrderItemModifierModel)))
                {
                    if (item is IKitchenOrderItemModifierModel modifier)
                    {
                        var parent = sortedItems.FirstOrDefault(p => p.AllowToChain(modifier));

                        if ((parent == null && Services.Config.KitchenSettings.Sections.Contains(modifier.Kitchen.RestaurantSection) 
                            || parent != null && parent.IsFromAdjacentSection != modifier.IsFromAdjacentSection) 
                            && addedModifiers.Add(modifier))
                        {
                            itemsAndModifiers.Add(modifier);
                        }
                    }
                    else
                    {
                        // Each non-modifier item is followed directly by every modifier that
                        // chains to it, in sorted order.
                        itemsAndModifiers.Add(item);
                        var orderItemModifiers = sortedItems.OfType<IKitchenOrderItemModifierModel>().Where(item.AllowToChain);
                        itemsAndModifiers.AddRange(orderItemModifiers);
                    }
                }

                const double MAIN_BOND_EXTRA_HEIGHT = 1.3;
                const double ADDITIONAL_BOND_EXTRA_HEIGHT = 2.1; 

                var currentPosition = 0;
                // For example, with the tab name and delivery comment shown but no origin or
                // external number, the height is (1.3 + 0 + 2.1) × 1.08 = 3.672 units reserved
                // from each block.
                var subheaderConventionHeight = (MAIN_BOND_EXTRA_HEIGHT * (order.TabName != null && ShowTabName ? 1 : 0) +
                                                 MAIN_BOND_EXTRA_HEIGHT * (order.OriginName != null && ShowOriginName || order.ExternalNumber != null && ShowExternalNumber ? 1 : 0) +
                                                 ADDITIONAL_BOND_EXTRA_HEIGHT * (order.DeliveryComment != null && ShowDeliveryComment ? 1 : 0)) * 1.08;

                var needShowHeader = true;
                var needShowFooter = false;
                var notEmpty = true;

                // Each outer pass builds one block, and the inner loop keeps adding chunks until
                // the next one no longer fits.
                while (currentPosition < itemsAndModifiers.Count)
                {
                    var currentBlockHeight = 0.0;
                    // The starting course is -1 when any item has a non-default course, otherwise
                    // 1; it is passed to GetChunk as the previous course.
                    var currentCourse = KitchenOrderItemModelExtensions.HasItemsWithNonDefaultCourses(items) ? -1 : 1;
                    IKitchenOrderCombo currentCombo = null;
                    var currentBlockItems = new List<IKitchenBlockItemModel>();
                    var isFromAdjacentSection = false;
                    while (currentPosition < itemsAndModifiers.Count)
                    {
                        var result = itemsAndModifiers.GetChunk(currentPosition, currentCourse, currentCombo, isFromAdjacentSection);
                        // notEmpty is true when the chunk fits into the height still left in this
                        // block.
                        notEmpty = result.Height + currentBlockHeight <= screenSettings.MaxItemsHeight - subheaderConventionHeight;
                       
                        // A chunk that does not fit closes a block that already holds content, and
                        // that block gets a footer.
                        if (!notEmpty && currentBlockHeight > 0)
                        {
                            needShowFooter = true;
                            break;
                        }

                        // A chunk too tall even for an empty block is cut to the full available
                        // height, so progress is still made.
                        var height = notEmpty ? result.Height : screenSettings.MaxItemsHeight - subheaderConventionHeight;
                        var blockItems = result.GetBlockItemsFor(height, screenSettings.ColumnCapacity, ShowCombo).ToList();
                        currentBlockHeight += GetBlockItemsHeight(blockItems);
                        currentBlockItems.AddRange(blockItems);

                        // condition is needed because if all components are small, we could get exception that block is empty
                        var productsCount = blockItems.Count(x => !(x is KitchenBlockCourseItemModel));
                        var first = blockItems.First(x => !(x is KitchenBlockCourseItemModel));
                        var completeProducts = first is IKitchenBlockProductModel || first is IKitchenBlockCompoundModel || first is IKitchenBlockCompoundComponentModel ? 1 : 0;
                        // The position advances by the number of non-course block items, plus one
                        // when the first such item is a product, compound or compound component.
                        currentPosition += completeProducts + productsCount;

                        // The chunk's cooking state carries into the next GetChunk call, so the
                        // continuation keeps its course, combo and section.
                        currentCourse = result.Cooking.Course;
                        currentCombo = result.Cooking.ComboInfo;
                        isFromAdjacentSection = result.Cooking.IsFromAdjacentSection;
                    }

                    // Overflow is tolerated only when the block holds a product comment shown in
                    // full; otherwise the block is rejected.
                    if (currentBlockHeight > screenSettings.MaxItemsHeight - subheaderConventionHeight
                        && !currentBlockItems.OfType<KitchenBlockProductCommentModel>().Any(x => x.IsShowFull))
                    {
                        throw new InvalidOperationException(
                            $"currentBlockHeight must be less or equal to screenSettings.MaxItemsHeight. Current block height: {currentBlockHeight}; MaxItemsHeight: {screenSettings.MaxItemsHeight}");
                    }
                    
                    var newBlock = new KitchenBlock(this, currentBlockItems, currentBlockHeight, subheaderConventionHeight, needShowHeader, needShowFooter);
                    needShowFooter = false;
                    // The next block shows a header only when the last chunk fitted.
                    needShowHeader = notEmpty;
                    blocks.Add(newBlock);
                }
                // Status and time left are recalculated only after all blocks exist.
                RecalculateStatus();
                RecalculateRoundedTimeLeft();
            }

            private void UpdateAppearance()
            {
                ProductSortMode = Services.Config.KitchenSettings.ProductSortMode;

                // The delivery comment shows only when at least one item is separate and the
                // filter flag is set.
                ShowDeliveryComment = items.Any(item => item.IsSeparate) && Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.DeliveryComment);

                ShowTabName = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.TabName);

                ShowOriginName = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.SourceOrder);

                ShowExternalNumber = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.ExternalOrderNumber);

                ShowGuestsByItems = Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.GuestName);

                ShowCombo = GetShowCombo();
            }

            /// <summary>
            /// Combos show only in the table service routine with the combo filter flag set; the
            /// method is virtual, so subclasses can change this.
            /// </summary>
            public virtual bool GetShowCombo() => Services.Config.Routine == CashServerRoutine.TableService && Services.Config.KitchenSettings.OrderDataFilter.HasFlag(KitchenOrderDataFilter.Combo);

            #endregion

        }

        #endregion
    }
}
