/*
 * Lays kitchen blocks out in screen-height columns and keeps the block and item selection in step
 * with them. UpdateColumns sorts the item groups with a comparer picked by recall or serve mode,
 * flattens their blocks and packs them into columns with SplitByColumns. It then reconciles
 * columnsInternal in place, so leading columns that did not change keep their instances. The
 * nested comparer ranks groups through a chain of criteria, some of them switched by cash-server
 * configuration. The counting helpers report how many products lie before, inside and after the
 * visible column window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.Framework;

namespace IxteMex.Model.Kitchen
{
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel,
        IKitchenProductsByColumnsModel
    {
        /// <summary>
        /// update columns collection
        /// </summary>
        /// <param name="changedOrders">orders which have to recalculate it's position</param>
        private void UpdateColumns([NotNull] HashSet<IKitchenOrderModel> changedOrders)
        {
            using (Tracker.WithoutTrackingOf(this))
            {
                // updatingSelection stays true for the whole rebuild and is cleared just before
                // the one UpdateSelection call at the end.
                updatingSelection = true;
                // Recall mode overrides the serve flag, so the serve and order comparers are used
                // only outside recall mode.
                var comparer = AllKitchenProducts.IsRecallMode
                    ? RecallModeKitchenItemsGroupComparer.Instance
                    : isServeModel
                        ? RegularModeKitchenItemsGroupComparer.ByServeInstance
                        : RegularModeKitchenItemsGroupComparer.ByOrderInstance;

                var blocks = groupModels
                    .Values
                    .OrderBy(a => a, comparer)
                    .SelectMany(itemsGroupModel => itemsGroupModel.Blocks)
                    .ToArray();
                var newColumns = SplitByColumns(blocks).ToList();

                // The three loops share i. For example, old [A,B,C] and new [A,B'] gives: the
                // first loop keeps A and stops at 1, the second replaces index 1 with B' and
                // leaves i at 2, and the while loop removes C.
                var i = 0;
                for (; i < newColumns.Count && i < columnsInternal.Count; ++i)
                {
                    if (!newColumns[i].SequenceEqual(columnsInternal[i].Blocks))
                        break;
                    // Even when its blocks are equal, a column that holds a block of a changed
                    // order gets a fresh KitchenBlocksColumn instance.
                    if (newColumns[i].Select(block => block.ItemsGroup.Order).Any(changedOrders.Contains))
                        columnsInternal[i] = new KitchenBlocksColumn(newColumns[i]);
                }

                for (; i < newColumns.Count; ++i)
                {
                    var column = new KitchenBlocksColumn(newColumns[i]);
                    if (columnsInternal.Count > i)
                        columnsInternal[i] = column;
                    else
                        columnsInternal.Add(column);
                }

                // Removes from the tail until only the i columns built above remain.
                while (i < columnsInternal.Count)
                    columnsInternal.RemoveAt(columnsInternal.Count - 1);

                updatingSelection = false;
                UpdateSelection();
            }
        }

        private void OnOrderItemsComparerChanged(IComparer<IKitchenOrderItemModel> comparer)
        {
            // With an empty set, only columns whose block sequence differs are replaced.
            UpdateColumns(new HashSet<IKitchenOrderModel>());
        }

        private sealed partial class RegularModeKitchenItemsGroupComparer : IComparer<KitchenItemsGroupModel>
        {
            /// <summary>
            /// These values are read once, when each comparer instance is constructed.
            /// </summary>
            private readonly bool isServe;
            private readonly bool isSortingByTimeOfTransitionToStatus =
                Services.Config.CashServerConfig.EnableKitchenOrdersSortingByTimeOfTransitionToStatus;

            private readonly ProductProcessingStatus sortingStatus =
                Services.Config.CashServerConfig.KitchenOrdersSortingStatus;

            private readonly bool isSortingByOrderNumberEnabled =
                Services.Config.CashServerConfig.EnableKitchenOrdersSortingByOrderNumber;

            private RegularModeKitchenItemsGroupComparer(bool isServe) => this.isServe = isServe;

            /// <summary>
            /// Criteria are tried in turn and the first nonzero result wins. Order number goes
            /// first only when it is enabled and this is not the serve comparer, and status-change
            /// time applies only to the serve comparer.
            /// </summary>
            public int Compare(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                if (isSortingByOrderNumberEnabled && !isServe)
                {
                    var comparisonResultByOrderNumber = CompareByOrderNumber(x, y);
                    if (comparisonResultByOrderNumber != 0)
                        return comparisonResultByOrderNumber;
                }

                var comparisonResultByTopCookingPriority = CompareByTopCookingPriority(x, y);
                if (comparisonResultByTopCookingPriority != 0)
                    return comparisonResultByTopCookingPriority;

                var comparisonResultByCookingPriority = CompareByCookingPriority(x, y);
                if (comparisonResultByCookingPriority != 0)
                    return comparisonResultByCookingPriority;

                if (isServe)
                {
                    var comparisonResultByStatusChangingTime = CompareByStatusChangingTime(x, y);
                    if (comparisonResultByStatusChangingTime != 0)
                        return comparisonResultByStatusChangingTime;
                }

                var comparisonResultByVipCourse = CompareByVipCourse(x, y);
                if (comparisonResultByVipCourse != 0)
                    return comparisonResultByVipCourse;

                var comparisonResultByTimeLeft = CompareByTimeLeft(x, y);
                if (comparisonResultByTimeLeft != 0)
                    return comparisonResultByTimeLeft;

                return CompareByGroupNumber(x, y);
            }

            /// <summary>
            /// The arguments are reversed, so true sorts first: if x is top priority and y is not,
            /// false.CompareTo(true) is -1 and x comes first.
            /// </summary>
            private static int CompareByTopCookingPriority(KitchenItemsGroupModel x, KitchenItemsGroupModel y) =>
                y.Order.IsTopCookingPriority.CompareTo(x.Order.IsTopCookingPriority);

            /// <summary>
            /// Reversed as well, so a higher CookingPriority comes first.
            /// </summary>
            private static int CompareByCookingPriority(KitchenItemsGroupModel x, KitchenItemsGroupModel y) =>
                y.Order.CookingPriority.CompareTo(x.Order.CookingPriority);
        }

        /// <summary>
        /// Packs blocks greedily in order. The fit test checks only the block height, but each
        /// block added also uses a 0.36 gap. With capacity 10 and heights 4, 4, 3, the capacity
        /// drops to 5.64 and then 1.28, so 3 opens a new column with 6.64 left. A block taller than
        /// the full capacity still gets a column of its own.
        /// </summary>
        private IEnumerable<ICollection<IKitchenBlock>> SplitByColumns(
            [NotNull] IEnumerable<IKitchenBlock> blocks)
        {
            var column = new List<IKitchenBlock>();
            var columnCapacity = ScreenSettings.ColumnCapacity;
            foreach (var currentBlock in blocks)
                if (columnCapacity >= currentBlock.Height)
                {
                    column.Add(currentBlock);
                    columnCapacity -= currentBlock.Height + 0.36;
                }
                else
                {
                    // When the very first block does not fit, the column is still empty, so
                    // nothing is yielded for it.
                    if (column.Count > 0)
                        yield return column;

                    // A new list is made rather than the old one cleared, so a column already
                    // yielded is not changed afterwards.
                    column = new List<IKitchenBlock> {currentBlock};
                    columnCapacity =
                        ScreenSettings.ColumnCapacity - (currentBlock.Height + 0.36);
                }

            if (column.Count > 0)
                yield return column;
        }

        /// <summary>
        /// Comment models count their ConventionalHeight and every other item counts 2. An empty
        /// sequence sums to 0.
        /// </summary>
        private static double GetBlockItemsHeight([NotNull] IEnumerable<IKitchenBlockItemModel> blockItems) => blockItems.Sum(
            blockItem =>
            {
                switch (blockItem)
                {
                    case KitchenBlockProductCommentModel a:
                        return a.ConventionalHeight;
                    case IKitchenBlockCourseItemModel _:
                    default:
                        return 2d;
                }
            });

        /// <summary>
        /// A selected item takes precedence over selected blocks.
        /// </summary>
        private KitchenProductsSelectionMode CalculateSelectionMode()
        {
            if (SelectedItem != null)
                return KitchenProductsSelectionMode.Item;
            if (SelectedBlocks.Any())
                return KitchenProductsSelectionMode.Block;

            return KitchenProductsSelectionMode.None;
        }

        public KitchenProductsSelectionMode SelectionMode =>
            (KitchenProductsSelectionMode)GetValue(SelectionModeProperty);

        public IReadOnlyCollection<IKitchenBlock> SelectedBlocks
        {
            get => (IReadOnlyCollection<IKitchenBlock>)GetValue(SelectedBlocksProperty);
            private set => SetValue(SelectedBlocksPropertyKey, value);
        }

        public IKitchenBlockOrderItemModel SelectedItem
        {
            get => (IKitchenBlockOrderItemModel)GetValue(SelectedItemProperty);
            private set => SetValue(SelectedItemPropertyKey, value);
        }

        /// <summary>
        /// Static dependency-property callbacks that only forward to the instance handlers.
        /// </summary>
        private static void SelectedBlocksChanged_UpdateCache(
            KitchenProductsByColumnsModel<TKitchenItemsGroupKey> self,
            DpChangedEventArgs<IReadOnlyCollection<IKitchenBlock>> e) => self.SelectedBlocksChanged(e);

        private static void SelectedItemChanged_UpdateCache(KitchenProductsByColumnsModel<TKitchenItemsGroupKey> self,
            DpChangedEventArgs<IKitchenBlockOrderItemModel> e) => self.SelectedItemChanged(e);

        /// <summary>
        /// Counts products in the columns to the left of the first visible column.
        /// </summary>
        private int CalcPreviousVisibleProductsCount() =>
            Columns.Take(FirstVisibleColumnIndex).SelectMany(column => column.SeparateOrderItems).Count();

        private int CalcCurrentVisibleProductsCount() =>
            VisibleColumns.SelectMany(column => column.SeparateOrderItems).Count();

        /// <summary>
        /// Skips the columns before the window and then the window itself, capped at the columns
        /// remaining. With 10 columns, a first visible index of 8 and a width of 4, Min(2, 4) is 2,
        /// so the count is 0.
        /// </summary>
        private int CalcNextVisibleProductsCount() => Columns
            .Skip(FirstVisibleColumnIndex)
            .Skip(Math.Min(Columns.Count - FirstVisibleColumnIndex, ScreenSettings.ScreenWidth))
            .SelectMany(column => column.SeparateOrderItems)
            .Count();
    }
}
