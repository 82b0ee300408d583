/*
 * Orders kitchen item groups and packs them into blocks and columns for display, all as private
 * types nested in the generic column model. A regular-mode comparer is offered as two preset
 * instances, each built with a different flag. A recall-mode comparer puts groups with the most
 * recent status activity first and falls back on the regular order preset for ties. KitchenBlock
 * wraps one group with a read-only item list, a computed height and a selection flag that raises
 * change notification. KitchenBlocksColumn keeps its own list of blocks and a flattened item
 * collection built from those blocks.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Brarovo.Common.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;
using IxteMex.Common.Globalization;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common.Threading;
using IxteMex.Common.Ui.Model.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Services.Api;

namespace IxteMex.Model.Kitchen
{
    internal abstract partial class KitchenProductsByColumnsModel<TKitchenItemsGroupKey> : KitchenProductsBaseModel, IKitchenProductsByColumnsModel
    {
        #region IKitchenItemsGroupModel comparers

        private sealed partial class RegularModeKitchenItemsGroupComparer : IComparer<KitchenItemsGroupModel>
        {
            /// <summary>
            /// Shared preset built with a true flag; ByOrderInstance below is built with false, and
            /// the recall comparer uses that one for its final tie-break.
            /// </summary>
            internal static readonly IComparer<KitchenItemsGroupModel> ByServeInstance =
                new RegularModeKitchenItemsGroupComparer(true);

            internal static readonly IComparer<KitchenItemsGroupModel> ByOrderInstance =
                new RegularModeKitchenItemsGroupComparer(false);

            /// <summary>
            /// Orders two groups by when their items entered the current sorting status, earliest
            /// first; it returns 0, meaning no preference, when sorting by transition time is
            /// turned off.
            /// </summary>
            private int CompareByStatusChangingTime(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                if (!isSortingByTimeOfTransitionToStatus)
                    return 0;

                // MaxValue is the fallback for a group with no item carrying the timestamp, so
                // that group sorts after every group that has one.
                var xTimeOfTransitionToStatus = DateTime.MaxValue;
                var yTimeOfTransitionToStatus = DateTime.MaxValue;

                // Each group's items are copied into a list once, so the Any and Min calls below
                // do not enumerate Items again.
                var xItems = x.Items.ToList();
                var yItems = y.Items.ToList();

                switch (sortingStatus)
                {
                    // For Idle the earliest PrintTime is compared directly. Min throws on a
                    // group with no items, so every group is assumed non-empty here.
                    case ProductProcessingStatus.Idle:
                        return xItems.Min(x1 => x1.PrintTime).CompareTo(yItems.Min(y1 => y1.PrintTime));
                    case ProductProcessingStatus.Processing1:
                        // Min over nullable DateTime skips nulls and gives null only when every
                        // value is null, so the Any check guarantees .Value has a value. For
                        // example, x with Processing1BeginTime 10:05 and null, and y with only
                        // nulls, gives 10:05 against MaxValue, so x sorts first.
                        if (xItems.Any(x1 => x1.Processing1BeginTime.HasValue))
                            xTimeOfTransitionToStatus = xItems.Min(x1 => x1.Processing1BeginTime).Value;
                        if (yItems.Any(y1 => y1.Processing1BeginTime.HasValue))
                            yTimeOfTransitionToStatus = yItems.Min(y1 => y1.Processing1BeginTime).Value;
                        return xTimeOfTransitionToStatus.CompareTo(yTimeOfTransitionToStatus);
                    case ProductProcessingStatus.Processing2:
                        if (xItems.Any(x1 => x1.Processing2BeginTime.HasValue))
                            xTimeOfTransitionToStatus = xItems.Min(x1 => x1.Processing2BeginTime).Value;
                        if (yItems.Any(y1 => y1.Processing2BeginTime.HasValue))
                            yTimeOfTransitionToStatus = yItems.Min(y1 => y1.Processing2BeginTime).Value;
                        return xTimeOfTransitionToStatus.CompareTo(yTimeOfTransitionToStatus);
                    case ProductProcessingStatus.Processing3:
                        if (xItems.Any(x1 => x1.Processing3BeginTime.HasValue))
                            xTimeOfTransitionToStatus = xItems.Min(x1 => x1.Processing3BeginTime).Value;
                        if (yItems.Any(y1 => y1.Processing3BeginTime.HasValue))
                            yTimeOfTransitionToStatus = yItems.Min(y1 => y1.Processing3BeginTime).Value;
                        return xTimeOfTransitionToStatus.CompareTo(yTimeOfTransitionToStatus);
                    case ProductProcessingStatus.Processing4:
                        if (xItems.Any(x1 => x1.Processing4BeginTime.HasValue))
                            xTimeOfTransitionToStatus = xItems.Min(x1 => x1.Processing4BeginTime).Value;
                        if (yItems.Any(y1 => y1.Processing4BeginTime.HasValue))
                            yTimeOfTransitionToStatus = yItems.Min(y1 => y1.Processing4BeginTime).Value;
                        return xTimeOfTransitionToStatus.CompareTo(yTimeOfTransitionToStatus);
                    case ProductProcessingStatus.Processed:
                        if (xItems.Any(x1 => x1.ProcessingCompletedTime.HasValue))
                            xTimeOfTransitionToStatus = xItems.Min(x1 => x1.ProcessingCompletedTime).Value;
                        if (yItems.Any(y1 => y1.ProcessingCompletedTime.HasValue))
                            yTimeOfTransitionToStatus = yItems.Min(y1 => y1.ProcessingCompletedTime).Value;
                        return xTimeOfTransitionToStatus.CompareTo(yTimeOfTransitionToStatus);
                    // Served groups are never told apart by time here.
                    case ProductProcessingStatus.Served:
                        return 0;
                    default:
                        // Any status without a case above, including values added to the enum
                        // later, stops the sort with an exception instead of falling back to 0.
                        throw new BrarovoException(string.Format("There is no sorting for {0} status.", sortingStatus));
                }
            }

            /// <summary>
            /// A group that holds any cooking item with Course 0 sorts ahead of groups that hold
            /// none. Negating the flags makes that group false, and false sorts before true: x with
            /// a Course 0 item and y without give false.CompareTo(true) = -1.
            /// </summary>
            private static int CompareByVipCourse(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                // OfType skips items that are not cooking items, so a group with no cooking items
                // counts as having no Course 0 products.
                var xContainsVipProducts = x.Items.OfType<IKitchenOrderItemCookingModel>().Any(p => p.Course == 0);
                var yContainsVipProducts = y.Items.OfType<IKitchenOrderItemCookingModel>().Any(p => p.Course == 0);
                return (!xContainsVipProducts).CompareTo(!yContainsVipProducts);
            }

            /// <summary>
            /// Ascending, so the group with the least time left comes first.
            /// </summary>
            private static int CompareByTimeLeft(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                return x.TimeLeft.CompareTo(y.TimeLeft);
            }

            private static int CompareByGroupNumber(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                // Ordinal comparison works char by char with no numeric meaning, so "10" sorts
                // before "9" because '1' is below '9'.
                return String.Compare(x.GroupNumber, y.GroupNumber, StringComparison.Ordinal);
            }

            private static int CompareByOrderNumber(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                // Ascending order number; Order must be non-null on both groups.
                return x.Order.Number.CompareTo(y.Order.Number);
            }
        }

        /// <summary>
        /// Orders groups in recall mode with the most recently updated first. It has one shared
        /// instance and a private constructor, so callers must use Instance.
        /// </summary>
        private sealed class RecallModeKitchenItemsGroupComparer : IComparer<KitchenItemsGroupModel>
        {
            internal static readonly IComparer<KitchenItemsGroupModel> Instance = new RecallModeKitchenItemsGroupComparer();

            private RecallModeKitchenItemsGroupComparer()
            {
            }

            public int Compare(KitchenItemsGroupModel x, KitchenItemsGroupModel y)
            {
                // Max throws on a group with no items, so both groups must be non-empty.
                var xLastItemTimeStamp = x.Items.Max(item => item.LastStatusUpdateTick);
                var yLastItemTimeStamp = y.Items.Max(item => item.LastStatusUpdateTick);
                // y is compared to x so that larger ticks come first. For example, ticks 500
                // against 300 give -1, which puts x first.
                var result = yLastItemTimeStamp.CompareTo(xLastItemTimeStamp);
                if (result != 0) return result;

                // Groups tied on tick are split by the latest status change time, again in
                // descending order.
                var xLastUpdateTime = x.Items.Max(item => item.LastStatusChangeTime());
                var yLastUpdateTime = y.Items.Max(item => item.LastStatusChangeTime());
                result = yLastUpdateTime.CompareTo(xLastUpdateTime);
                if (result != 0) return result;

                // A full tie falls back to the regular by-order preset, so recall order stays
                // deterministic wherever that comparer is.
                result = RegularModeKitchenItemsGroupComparer.ByOrderInstance.Compare(x, y);
                return result;
            }
        }

        #endregion

        #region KitchenBlock

        /// <summary>
        /// One display block for a single item group. Its list of items and its height are fixed at
        /// construction, and only IsSelected can change afterwards.
        /// </summary>
        private sealed class KitchenBlock : DisposableModelBase<KitchenBlock>, IKitchenBlock
        {
            private readonly ReadOnlyCollection<IKitchenBlockItemModel> items;
            private bool isSelected;

            /// <summary>
            /// itemsHeight must be positive, while subheadersRelativeHeight is added unchecked;
            /// addHeader and hasChild are stored as given.
            /// </summary>
            internal KitchenBlock(IKitchenItemsGroupModel itemsGroup, List<IKitchenBlockItemModel> items,
                double itemsHeight, double subheadersRelativeHeight, bool addHeader, bool hasChild)
            {
                if (itemsGroup == null) throw new ArgumentNullException("itemsGroup");
                if (items == null) throw new ArgumentNullException("items");
                if (itemsHeight <= 0) throw new ArgumentOutOfRangeException("itemsHeight");

                ItemsGroup = itemsGroup;
                // AsReadOnly wraps the caller's list without copying it, so later changes the
                // caller makes to that list still show through Items.
                this.items = items.AsReadOnly();
                // The height is fixed constants plus the two given heights. For example,
                // itemsHeight 2 and subheadersRelativeHeight 0.5 give 3.6 + 2 + 0.48 + 0.36 + 0.5
                // = 6.94.
                Height = 3.6 + itemsHeight + 0.48 + 0.36 + subheadersRelativeHeight;
                HasHeader = addHeader;
                HasChild = hasChild;
            }

            public IKitchenItemsGroupModel ItemsGroup { get; private set; }

            /// <summary>
            /// Exposed as ICollection, but the wrapper is read-only, so Add, Remove or Clear throw
            /// NotSupportedException.
            /// </summary>
            public ICollection<IKitchenBlockItemModel> Items
            {
                get { return items; }
            }

            public double Height { get; private set; }

            public bool IsSelected
            {
                get { return isSelected; }

                internal set
                {
                    // The early return means PropertyChanged fires only on a real change, so
                    // setting the same value twice raises nothing.
                    if (value == isSelected) return;
                    isSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }

            public bool HasHeader { get; private set; }
            public bool HasChild { get; private set; }

            public event PropertyChangedEventHandler PropertyChanged;

            public string ToActionLogString()
            {
                // Builds an action-log line from the group's item ids in order, joined by commas,
                // followed by the log text of the group's status.
                return "ItemsGroup: (" + string.Join(", ", ItemsGroup.Items.Select(i => i.Id)) + "), " + ItemsGroup.Status.ToActionLogString();
            }
        }

        #endregion

        #region KitchenBlocksColumn / ReadOnlyObservableKitchenBlocksColumn

        private sealed partial class KitchenBlocksColumn : DependencyObject, IKitchenBlocksColumn
        {
            /// <summary>
            /// Copies the given blocks into its own list; a null sequence throws, and an empty one
            /// gives a column with no blocks.
            /// </summary>
            internal KitchenBlocksColumn(IEnumerable<IKitchenBlock> blocks)
            {
                if (blocks == null) throw new ArgumentNullException("blocks");

                // The blocks field initializer runs before this constructor body, so the list
                // already exists here.
                this.blocks.AddRange(blocks);

                // The flattened item collection is built from this column's own list and not from
                // the argument, so it follows the copied blocks in block order.
                separateOrderItems = new ReadOnlyObservableKitchenBlocksColumnItemsCollection(this.blocks.SelectMany(block => block.Items));
            }

            /// <summary>
            /// Returns the internal mutable list itself, so changes made through Blocks alter this
            /// column's contents.
            /// </summary>
            public ICollection<IKitchenBlock> Blocks
            {
                get { return blocks; }
            }

            public IKitchenBlocksColumnItemsCollection SeparateOrderItems
            {
                get { return separateOrderItems; }
            }

            #region Private

            private readonly IKitchenBlocksColumnItemsCollection separateOrderItems;
            private readonly IList<IKitchenBlock> blocks = new List<IKitchenBlock>();

            #endregion
        }

        #endregion
    }
}
