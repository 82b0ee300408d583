/*
 * Lays out an items control's containers as a wrapping grid of equal cells and does its own
 * scrolling by implementing IScrollInfo, creating containers only for the rows in view.
 * MeasureOverride first calls UpdateScrollInfo to find the extent and viewport. It then clamps the
 * offsets and realizes the containers in the visible index range through the
 * ItemContainerGenerator. Last, it queues a background CleanUpItems pass that removes containers
 * outside that range. ArrangeOverride places each realized child by its item index. Cell size
 * lives in ItemUSize and ItemVSize, set from ItemWidth and ItemHeight or, when
 * UseCountInsteadOfSize is on, from the viewport divided by the item counts. The scroll methods
 * change an offset and invalidate measure, so the next measure pass applies the move.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

using IxteMex.Common.Extensions;
using IxteMex.Common.Core;

namespace IxteMex.Common.Ui.CustomControls
{
    public sealed class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {
        #region Private Fields

        private readonly TranslateTransform transform = new TranslateTransform();
        /// <summary>
        /// Last size accepted by UpdateScrollInfo, with infinite dimensions replaced by the extent.
        /// ViewportWidth and ViewportHeight read it, and comparing against it lets UpdateScrollInfo
        /// skip recomputing count-based cell sizes when nothing changed.
        /// </summary>
        private Size viewport = new Size(0, 0);
        /// <summary>
        /// Copy of OrientationProperty, written only by OnOrientationChanged; the Orientation
        /// getter and IsOrientationHorizontal read this field instead of calling GetValue.
        /// </summary>
        private Orientation orientation;
        /// <summary>
        /// Non-null while a CleanUpItems pass is queued, so MeasureOverride queues at most one at a
        /// time; CleanUpItems sets it back to null.
        /// </summary>
        private DispatcherOperation cleanupOperation;

        #endregion

        #region Public Fields

        public static readonly DependencyProperty ItemWidthProperty;
        public static readonly DependencyProperty ItemHeightProperty;
        public static readonly DependencyProperty ComputedItemWidthProperty;
        private static readonly DependencyPropertyKey ComputedItemWidthPropertyKey;
        public static readonly DependencyProperty ComputedItemHeightProperty;
        private static readonly DependencyPropertyKey ComputedItemHeightPropertyKey;
        public static readonly DependencyProperty OrientationProperty;
        public static readonly DependencyProperty ItemHorizontalCountProperty;
        public static readonly DependencyProperty ItemVerticalCountProperty;
        public static readonly DependencyProperty UseCountInsteadOfSizeProperty;
        /// <summary>
        /// Private size whose change callback copies its width and height into the read-only
        /// ExtentWidth and ExtentHeight that IScrollInfo exposes.
        /// </summary>
        private static readonly DependencyProperty ExtentProperty;

        public static readonly DependencyProperty ExtentWidthProperty;
        private static readonly DependencyPropertyKey ExtentWidthPropertyKey;
        public static readonly DependencyProperty ExtentHeightProperty;
        private static readonly DependencyPropertyKey ExtentHeightPropertyKey;

        #endregion

        #region Constructor
        static VirtualizingWrapPanel()
        {
            // Read-only mirrors of the cell size in use, in screen width and height terms; only
            // SetItemWidth and SetItemHeight write them, including when the size comes from a
            // count.
            ComputedItemWidthPropertyKey = DependencyProperty.RegisterReadOnly("ComputedItemWidth", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(200.0));
            ComputedItemWidthProperty = ComputedItemWidthPropertyKey.DependencyProperty;

            ComputedItemHeightPropertyKey = DependencyProperty.RegisterReadOnly("ComputedItemHeight", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(200.0));
            ComputedItemHeightProperty = ComputedItemHeightPropertyKey.DependencyProperty;

            // A change to ItemWidth applies at once through OnWidthChanged, even while
            // UseCountInsteadOfSize is true, until a count or viewport change overwrites it.
            ItemWidthProperty = DependencyProperty.RegisterAttached("ItemWidth", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(200.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                new PropertyChangedCallback(OnWidthChanged)));

            ItemHeightProperty = DependencyProperty.RegisterAttached("ItemHeight", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(200.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                new PropertyChangedCallback(OnHeightChanged)));

            ItemHorizontalCountProperty = DependencyProperty.RegisterAttached("ItemHorizontalCount", typeof(int), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(1,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                new PropertyChangedCallback(OnHorizontalCountChanged)));

            ItemVerticalCountProperty = DependencyProperty.RegisterAttached("ItemVerticalCount", typeof(int), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(1,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                new PropertyChangedCallback(OnVerticalCountChanged)));

            // Only AffectsMeasure is set; the validate callback rejects any value other than
            // Horizontal or Vertical before OnOrientationChanged runs.
            OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(Orientation.Horizontal,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                new PropertyChangedCallback(OnOrientationChanged)),
                new ValidateValueCallback(IsValidOrientation));

            UseCountInsteadOfSizeProperty = DependencyProperty.RegisterAttached("UseCountInsteadOfSize", typeof(bool), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                new PropertyChangedCallback(OnUseCountInsteadOfSizeChanged)));

            ExtentProperty = DependencyProperty.Register("Extent", typeof(Size), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(new Size(0, 0),
                new PropertyChangedCallback(OnExtentChanged)));

            ExtentWidthPropertyKey = DependencyProperty.RegisterReadOnly("ExtentWidth", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata((double)0));
            ExtentWidthProperty = ExtentWidthPropertyKey.DependencyProperty;

            ExtentHeightPropertyKey = DependencyProperty.RegisterReadOnly("ExtentHeight", typeof(double), typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata((double)0));
            ExtentHeightProperty = ExtentHeightPropertyKey.DependencyProperty;
        }

        public VirtualizingWrapPanel()
        {
            RenderTransform = transform;
            orientation = Orientation.Horizontal;
            // Change callbacks do not run for default values, so the 200 defaults of ItemWidth and
            // ItemHeight are copied into the internal cell sizes by hand.
            ItemUSize = 200;
            ItemVSize = 200;
            Extent = new Size(0, 0);
        }

        #endregion

        #region Properties

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double ComputedItemWidth
        {
            get { return (double)GetValue(ComputedItemWidthProperty); }
            private set { SetValue(ComputedItemWidthPropertyKey, value); }
        }

        public double ComputedItemHeight
        {
            get { return (double)GetValue(ComputedItemHeightProperty); }
            private set { SetValue(ComputedItemHeightPropertyKey, value); }
        }

        public int ItemHorizontalCount
        {
            get { return (int)GetValue(ItemHorizontalCountProperty); }
            set { SetValue(ItemHorizontalCountProperty, value); }
        }

        public int ItemVerticalCount
        {
            get { return (int)GetValue(ItemVerticalCountProperty); }
            set { SetValue(ItemVerticalCountProperty, value); }
        }

        public Orientation Orientation
        {
            // Reads the cached field, while the setter goes through the dependency property so
            // that OnOrientationChanged swaps the cell sizes before the field changes.
            get { return orientation; }
            set { SetValue(OrientationProperty, value); }
        }

        public bool UseCountInsteadOfSize
        {
            get { return (bool)GetValue(UseCountInsteadOfSizeProperty); }
            set { SetValue(UseCountInsteadOfSizeProperty, value.ToBoxedBool()); }
        }

        private Size Extent
        {
            get { return (Size)GetValue(ExtentProperty); }
            set { SetValue(ExtentProperty, value); }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Cell length along a row: the width in Horizontal orientation, the height in Vertical.
        /// ItemVSize below is the length across rows, which is the step that scrolling moves by.
        /// </summary>
        private double ItemUSize { get; set; }

        private double ItemVSize { get; set; }

        private bool IsOrientationHorizontal
        {
            get { return Orientation == Orientation.Horizontal; }
        }

        private int ItemsCount
        {
            // Zero when the panel is not hosted by an items control.
            get { return ItemsControl.GetItemsOwner(this)?.Items.Count ?? 0; }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Realizes the container for one item if needed and calls BringIntoView on it; an index
        /// outside 0 to ItemsCount - 1 throws ArgumentOutOfRangeException.
        /// </summary>
        protected override void BringIndexIntoView(int index)
        {
            var children = InternalChildren;

            if (index < 0 || index >= ItemsCount)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            else
            {
                var generator = ItemContainerGenerator;
                var position = generator.GeneratorPositionFromIndex(index);
                // Offset 0 means the item is already realized at child Index; otherwise Index is
                // the realized child before it, so the new container goes one slot later. With no
                // realized children, item 5 gives position (-1, 6) and child slot 0.
                var childIndex = position.Offset == 0 ? position.Index : position.Index + 1;
                // Passing true lets the generator return an already realized container instead of
                // skipping it.
                using (generator.StartAt(position, GeneratorDirection.Forward, true))
                {
                    if (generator.GenerateNext(out var isNewlyRealized) is UIElement element)
                    {
                        if (isNewlyRealized)
                        {
                            if (childIndex >= children.Count)
                            {
                                AddInternalChild(element);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, element);
                            }
                            generator.PrepareItemContainer(element);
                        }
                        if (element is FrameworkElement fe)
                        {
                            fe.BringIntoView();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: UpdateScrollInfo must run first so CoerceOffset sees the new extent and
        /// GetVisibleRange sees the new viewport and cell sizes.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var children = InternalChildren;
            var generator = ItemContainerGenerator;

            // Determine the visible range. We need to discard items that
            // are not in that range.
            availableSize = UpdateScrollInfo(availableSize);

            // Clamps the offsets again because the extent may have shrunk, for example after items
            // were removed, leaving an offset past the end.
            HorizontalOffset = CoerceOffset(HorizontalOffset, ExtentWidth, ViewportWidth);
            VerticalOffset = CoerceOffset(VerticalOffset, ExtentHeight, ViewportHeight);

            GetVisibleRange(availableSize, out var firstVisibleItemIndex, out var lastVisibleItemIndex);

            var startPos = generator.GeneratorPositionFromIndex(firstVisibleItemIndex);
            int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;

            using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                // Visible items are contiguous, so their containers sit in consecutive child slots
                // and childIndex moves with itemIndex.
                for (int itemIndex = firstVisibleItemIndex; itemIndex <= lastVisibleItemIndex; ++itemIndex, ++childIndex)
                {
                    if (generator.GenerateNext(out var newlyRealized) is UIElement child)
                    {
                        // Handle the case where the newly created child needs to be added
                        // We either need to add it to the end of the children collection or
                        // insert it in the middle.
                        if (newlyRealized)
                        {
                            if (childIndex >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, child);
                            }
                            generator.PrepareItemContainer(child);
                        }
                        else
                        {
                            // An already realized container must sit in this slot; a different
                            // container found here is dropped, and the expected one is inserted if
                            // it is not among the children.
                            if (!Equals(children[childIndex], child))
                            {
                                RemoveInternalChildRange(childIndex, 1);
                            }
                            if (!children.Contains(child))
                            {
                                InsertInternalChild(childIndex, child);
                            }
                        }
                        // Each visible child is measured with exactly one cell, width and height
                        // swapped by orientation.
                        child.Measure(GetChildSize());
                    }
                }
            }

            // Extent, viewport or offsets may have changed, so the ScrollViewer is told to read
            // them again.
            OnScrollChanged();

            if (cleanupOperation == null)
            {
                // Unrealizing runs at Background priority, after layout, instead of inside this
                // measure pass.
                cleanupOperation = Dispatcher.BeginInvoke(DispatcherPriority.Background, (DispatcherOperationCallback)CleanUpItems, null);
            }

            // Under an infinite constraint this is the extent, so the panel asks for its full
            // content size.
            return availableSize;
        }

        /// <summary>
        /// Rows count from the first visible row, so that row is arranged at the panel's top edge.
        /// With 4 per row and first index 8, item 13 gets row (13 - 8) / 4 = 1 and column 13 % 4 =
        /// 1.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var generator = ItemContainerGenerator;
            UpdateScrollInfo(finalSize);
            GetVisibleRange(finalSize, out var firstVisibleItemIndex, out var lastVisibleItemIndex);
            var childrenPerRow = CalculateChildrenPerRow(finalSize);
            for (var i = 0; i < Children.Count; ++i)
            {
                var child = Children[i];
                var itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                var row = GetChildRow(itemIndex, firstVisibleItemIndex, childrenPerRow);
                var column = GetChildColumn(itemIndex, childrenPerRow);
                ArrangeChild(child, column, row);
            }
            return finalSize;
        }

        private object CleanUpItems(object o)
        {
            // The range is computed with Extent as the size, so the per-row count comes from the
            // extent's length along a row.
            GetVisibleRange(Extent, out var firstVisibleItemIndex, out var lastVisibleItemIndex);
            var children = InternalChildren;
            var generator = ItemContainerGenerator;

            // Walks backwards so that removing a child does not shift the slots still to be
            // visited.
            for (var i = children.Count - 1; i >= 0; --i)
            {
                var childPos = new GeneratorPosition(i, 0);
                var itemIndex = generator.IndexFromGeneratorPosition(childPos);
                if (itemIndex < firstVisibleItemIndex || itemIndex > lastVisibleItemIndex)
                {
                    // The container is removed from the generator and from the children together,
                    // keeping generator positions and child slots in step.
                    generator.Remove(childPos, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }

            // Clearing the handle lets the next measure pass queue another cleanup; the null
            // return satisfies DispatcherOperationCallback.
            cleanupOperation = null;
            return null;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // For removed, replaced or moved items, drops the affected realized containers
                    // from their generator position; other actions leave the children unchanged
                    // here.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Integer division gives a row relative to the first visible row, not an absolute row.
        /// </summary>
        private static int GetChildRow(int itemIndex, int firstVisibleItemIndex, int childrenPerRow)
        {
            return (itemIndex - firstVisibleItemIndex) / childrenPerRow;
        }

        /// <summary>
        /// Uses the absolute item index; this matches the visible row's columns because the first
        /// visible index is a multiple of childrenPerRow.
        /// </summary>
        private static int GetChildColumn(int itemIndex, int childrenPerRow)
        {
            return itemIndex % childrenPerRow;
        }

        /// <summary>
        /// In Vertical orientation rows run along X and columns along Y, so the cell is ItemVSize
        /// wide and ItemUSize tall.
        /// </summary>
        private void ArrangeChild(UIElement child, int column, int row)
        {
            child.Arrange(IsOrientationHorizontal
                ? new Rect(column * ItemUSize, row * ItemVSize, ItemUSize, ItemVSize)
                : new Rect(row * ItemVSize, column * ItemUSize, ItemVSize, ItemUSize));
        }

        /// <summary>
        /// Example: width 850 and ItemUSize 200 give 4 per row. The minimum of 1 keeps the later
        /// divisions and modulo by this count from using zero. An infinite or NaN length puts every
        /// realized child in one row.
        /// </summary>
        private int CalculateChildrenPerRow(Size availableSize)
        {
            var aS = IsOrientationHorizontal ? availableSize.Width : availableSize.Height;

            if (double.IsPositiveInfinity(aS) || double.IsNaN(aS))
            {
                return Children.Count;
            }
            else
            {
                return Math.Max(1, DoubleUtil.Floor(aS / ItemUSize));
            }
        }

        /// <summary>
        /// Example: 10 items, 4 per row, 200 by 200 cells give 800 along the row and 200 *
        /// ceil(2.5) = 600 across, so Size(800, 600) when horizontal. The row length is
        /// childrenPerRow * ItemUSize, not the available length.
        /// </summary>
        private Size CalculateExtent(Size availableSize, int itemCount)
        {
            var childrenPerRow = CalculateChildrenPerRow(availableSize);
            var extentU = childrenPerRow * ItemUSize;
            var extentV = ItemVSize * DoubleUtil.Ceiling(itemCount / (double)childrenPerRow);
            return IsOrientationHorizontal ? new Size(extentU, extentV) : new Size(extentV, extentU);
        }

        private Size GetChildSize()
        {
            return IsOrientationHorizontal ? new Size(ItemUSize, ItemVSize) : new Size(ItemVSize, ItemUSize);
        }

        /// <summary>
        /// Returns the item indices to realize. The first index is always a multiple of
        /// childrenPerRow, so whole rows are realized. Example: offset 450, ItemVSize 200, viewport
        /// 600, 4 per row gives first = floor(2.25) * 4 = 8 and last = min(count, ceil(5.25) * 4)
        /// - 1 = 23. With no items, last is -1 and the realize loop does not run.
        /// </summary>
        private void GetVisibleRange(Size size, out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {
            var childrenPerRow = CalculateChildrenPerRow(size);
            // In Horizontal orientation rows stack downward, so the vertical offset and viewport
            // height pick the rows; Vertical orientation uses the horizontal ones.
            var firstVisibleItem = IsOrientationHorizontal ? VerticalOffset : HorizontalOffset;
            var visibleItemsV = IsOrientationHorizontal ? ViewportHeight : ViewportWidth;
            var itemCount = ItemsCount;
            if (ItemVSize == 0)
            {
                //if Item Height is set to 0, all items will have them same height as the panel, so all items are visible
                firstVisibleItemIndex = 0;
                lastVisibleItemIndex = itemCount - 1;
                return;
            }
            // Flooring the first row and rounding the last row up means any partly visible row is
            // realized.
            firstVisibleItemIndex = Math.Max(0, DoubleUtil.Floor(firstVisibleItem / ItemVSize) * childrenPerRow);
            lastVisibleItemIndex = Math.Min(itemCount, DoubleUtil.Ceiling((firstVisibleItem + visibleItemsV) / ItemVSize) * childrenPerRow) - 1;
        }

        private Size UpdateScrollInfo(Size availableSize)
        {
            var itemCount = ItemsCount;
            // Setting Extent runs OnExtentChanged, which updates ExtentWidth and ExtentHeight
            // before the offsets are clamped against them.
            Extent = CalculateExtent(availableSize, itemCount);

            // An infinite dimension is replaced by the extent so that the viewport, and the size
            // measure returns, stay finite.
            if (double.IsPositiveInfinity(availableSize.Height))
            {
                availableSize.Height = Extent.Height;
            }

            if (double.IsPositiveInfinity(availableSize.Width))
            {
                availableSize.Width = Extent.Width;
            }

            // Returns early when the size is unchanged, so count-based cell sizes are recomputed
            // only when the viewport changes.
            if (availableSize == viewport)
            {
                return availableSize;
            }

            viewport = availableSize;

            if (UseCountInsteadOfSize)
            {
                SetItemSizeFromCount(this);
            }

            return availableSize;
        }
        #endregion

        #region IScrollInfo Implementation

        public double ExtentHeight { get { return (double)GetValue(ExtentHeightProperty); } private set { SetValue(ExtentHeightPropertyKey, value); } }
        public double ExtentWidth { get { return (double)GetValue(ExtentWidthProperty); } private set { SetValue(ExtentWidthPropertyKey, value); } }

        public double ViewportHeight { get { return viewport.Height; } }
        public double ViewportWidth { get { return viewport.Width; } }

        /// <summary>
        /// Moves one row in the scroll direction: vertically in Horizontal orientation and
        /// horizontally in Vertical orientation, each by ItemVSize. The Set methods ignore the axis
        /// that does not scroll.
        /// </summary>
        public void LineUp()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset - ItemVSize);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset - ItemVSize);
            }
        }

        public void LineDown()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset + ItemVSize);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset + ItemVSize);
            }
        }

        /// <summary>
        /// Moves by one viewport length along the scrolling axis; unlike the line and wheel
        /// methods, it raises no LineMoved.
        /// </summary>
        public void PageUp()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset - ViewportHeight);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset - ViewportWidth);
            }
        }

        public void PageDown()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset + ViewportHeight);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset + ViewportWidth);
            }
        }

        /// <summary>
        /// Scrolls like LineUp, then raises LineMoved with a null sender and a step of -1.
        /// </summary>
        public void MouseWheelUp()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset - ItemVSize);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset - ItemVSize);
            }

            LineMoved?.Invoke(null, -1);
        }

        public void MouseWheelDown()
        {
            if (IsOrientationHorizontal)
            {
                SetVerticalOffset(VerticalOffset + ItemVSize);
            }
            else
            {
                SetHorizontalOffset(HorizontalOffset + ItemVSize);
            }

            LineMoved?.Invoke(null, 1);
        }

        /// <summary>
        /// Scrolls so the item container that holds the visual is in the realized range, and
        /// returns the target rectangle in panel coordinates, limited to one cell in size.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect originalRectangle)
        {
            // Rect.Empty is returned for an empty rectangle, a null visual, the panel itself, or a
            // visual that is not under this panel.
            if (originalRectangle.IsEmpty || visual == null || visual == this || !IsAncestorOf(visual))
            {
                return Rect.Empty;
            }

            originalRectangle = visual.TransformToAncestor(this).TransformBounds(originalRectangle);

            // Without a ScrollOwner the panel does not scroll, so only the converted rectangle is
            // returned.
            if (ScrollOwner == null)
            {
                return originalRectangle;
            }

            GetVisibleRange(Extent, out var firstVisibleItemIndex, out var lastVisibleItemIndex);
            Vector offset;
            // Returns an item index, not a child slot, so it can be compared with the visible item
            // range.
            var childIndex = FindChildIndexThatParentsVisual(visual);
            if (childIndex < firstVisibleItemIndex || childIndex > lastVisibleItemIndex)
            {
                // The target row becomes the first row; for an item past the range, it is moved up
                // by the rows the range spans. Example: range 8 to 23, 4 per row, item 30: row 7,
                // minus 15 / 4 = 3, gives row 4 and offset (400, 800) with 200-unit cells.
                var childrenPerRow = CalculateChildrenPerRow(viewport);
                var rowOffset = childIndex % childrenPerRow;
                var row = childIndex / childrenPerRow;
                if (childIndex > lastVisibleItemIndex)
                {
                    row -= (lastVisibleItemIndex - firstVisibleItemIndex) / childrenPerRow;
                }

                offset = IsOrientationHorizontal ? new Vector(rowOffset*ItemUSize, row*ItemVSize) : new Vector(row*ItemVSize, rowOffset*ItemUSize);
                // Both offsets are set directly instead of through SetHorizontalOffset and
                // SetVerticalOffset, so the orientation check in those methods does not apply
                // here.
                HorizontalOffset = CoerceOffset(offset.X, ExtentWidth, ViewportWidth);
                VerticalOffset = CoerceOffset(offset.Y, ExtentHeight, ViewportHeight);
                InvalidateMeasure();
                OnScrollChanged();
            }
            else
            {
                // The item is already in range; the current offsets are only clamped again, and
                // layout is redone only if clamping changed them.
                offset = new Vector(HorizontalOffset, VerticalOffset);
                HorizontalOffset = CoerceOffset(offset.X, ExtentWidth, ViewportWidth);
                VerticalOffset = CoerceOffset(offset.Y, ExtentHeight, ViewportHeight);
                if (!DoubleUtil.AreClose(offset.X, HorizontalOffset) || !DoubleUtil.AreClose(offset.Y, VerticalOffset))
                {
                    InvalidateMeasure();
                    OnScrollChanged();
                }
            }

            // The left and top are at least the offset, and the width and height are capped at one
            // cell, with the cell's sides swapped by orientation.
            return new Rect(
              Math.Max(offset.X, originalRectangle.Left),
              Math.Max(offset.Y, originalRectangle.Top),
              Math.Min(IsOrientationHorizontal ? ItemUSize : ItemVSize, originalRectangle.Width),
              Math.Min(IsOrientationHorizontal ? ItemVSize : ItemUSize, originalRectangle.Height));
        }

        /// <summary>
        /// In Horizontal orientation SetHorizontalOffset does nothing, so only LineMoved fires; in
        /// Vertical orientation the view moves one row, ItemVSize.
        /// </summary>
        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - (IsOrientationHorizontal ? ItemUSize : ItemVSize));
            LineMoved?.Invoke(null, -1);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + (IsOrientationHorizontal ? ItemUSize : ItemVSize));
            LineMoved?.Invoke(null, 1);
        }

        public void MouseWheelLeft()
        {
            throw new InvalidOperationException();
        }

        public void MouseWheelRight()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The LineMoved step is ItemHorizontalCount, whatever the orientation.
        /// </summary>
        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
            LineMoved?.Invoke(null, -ItemHorizontalCount);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
            LineMoved?.Invoke(null, ItemHorizontalCount);
        }

        /// <summary>
        /// Raised with a null sender and a signed step by the line, wheel and horizontal page
        /// methods.
        /// </summary>
        public event EventHandler<int> LineMoved;

        /// <summary>
        /// Acts only in Vertical orientation, where rows run along X. Measure is invalidated so the
        /// next pass realizes the new range and notifies the ScrollViewer.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            if (!IsOrientationHorizontal && !DoubleUtil.AreClose(HorizontalOffset, offset))
            {
                HorizontalOffset = CoerceOffset(offset, ExtentWidth, ViewportWidth);
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Acts only in Horizontal orientation and skips values close to the current offset.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (IsOrientationHorizontal && !DoubleUtil.AreClose(VerticalOffset, offset))
            {
                VerticalOffset = CoerceOffset(offset, ExtentHeight, ViewportHeight);
                InvalidateMeasure();
            }
        }

        public ScrollViewer ScrollOwner { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }

        #endregion

        #region Dependency Properties Callbacks

        /// <summary>
        /// The upper bound is applied first and the lower bound second, so when the extent is not
        /// larger than the viewport the result is 0. Extent 1200, viewport 500: 900 becomes 700,
        /// -20 becomes 0.
        /// </summary>
        private static double CoerceOffset(double offset, double extent, double viewport)
        {
            if (offset > extent - viewport)
            {
                offset = extent - viewport;
            }

            if ((offset < 0) || (extent <= viewport))
            {
                offset = 0;
            }

            return offset;
        }

        #region Dependency (Attached) Properties

        /// <summary>
        /// Plain properties, not dependency properties: setting one triggers no layout, so callers
        /// invalidate measure themselves.
        /// </summary>
        public double HorizontalOffset { get; private set; }

        public double VerticalOffset { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks up to the panel's direct child that contains the visual; the loop ends only
        /// because MakeVisible has already checked IsAncestorOf. Returns that child's item index,
        /// or -1 if it is not among the children.
        /// </summary>
        private int FindChildIndexThatParentsVisual(DependencyObject child)
        {
            var parent = VisualTreeHelper.GetParent(child);

            while (parent != this)
            {
                child = parent;
                parent = VisualTreeHelper.GetParent(child);
            }

            var children = InternalChildren;
            for (var i = 0; i < children.Count; ++i)
            {
                if (ReferenceEquals(children[i], child))
                {
                    return ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                }
            }

            return -1;
        }
        #endregion
        private void OnScrollChanged()
        {
            ScrollOwner?.InvalidateScrollInfo();
        }
        #region Dependency (Attached) Properties Callbacks
        private static bool IsValidOrientation(object value)
        {
            var orientation = (Orientation)value;

            return orientation == Orientation.Vertical || orientation == Orientation.Horizontal;
        }

        /// <summary>
        /// Applies ItemHeight and ItemWidth again, used when count mode is switched off.
        /// </summary>
        private static void SetItemSize(VirtualizingWrapPanel panel)
        {
            SetItemHeight(panel, panel.ItemHeight);
            SetItemWidth(panel, panel.ItemWidth);
            panel.InvalidateMeasure();
        }

        /// <summary>
        /// Screen height is the across-row size in Horizontal orientation and the along-row size in
        /// Vertical orientation; ComputedItemHeight always gets the screen height.
        /// </summary>
        private static void SetItemHeight(VirtualizingWrapPanel panel, double value)
        {
            if (panel.IsOrientationHorizontal)
            {
                panel.ItemVSize = value;
            }
            else
            {
                panel.ItemUSize = value;
            }

            panel.ComputedItemHeight = value;
        }

        private static void SetItemHeightFromCount(VirtualizingWrapPanel panel, int count)
        {
            // Example: viewport height 600 and count 3 give 200. A zero viewport or a non-positive
            // count gives 0, which GetVisibleRange treats as every item visible.
            var height = panel.ViewportHeight == 0 || count <= 0 ? 0 : panel.ViewportHeight / count;
            SetItemHeight(panel, height);
        }

        private static void SetItemWidth(VirtualizingWrapPanel panel, double value)
        {
            if (panel.IsOrientationHorizontal)
            {
                panel.ItemUSize = value;
            }
            else
            {
                panel.ItemVSize = value;
            }

            panel.ComputedItemWidth = value;
        }

        private static void SetItemWidthFromCount(VirtualizingWrapPanel panel, int count)
        {
            var width = panel.ViewportWidth == 0 || count <= 0 ? 0 : panel.ViewportWidth / count;
            SetItemWidth(panel, width);
        }

        private static void SetItemSizeFromCount(VirtualizingWrapPanel panel)
        {
            SetItemHeightFromCount(panel, panel.ItemVerticalCount);
            SetItemWidthFromCount(panel, panel.ItemHorizontalCount);
        }

        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetItemWidth((VirtualizingWrapPanel)d, (double)e.NewValue);
        }

        private static void OnHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetItemHeight((VirtualizingWrapPanel)d, (double)e.NewValue);
        }

        /// <summary>
        /// Swapping the two sizes keeps each cell's screen width and height while their roles
        /// change. Example: U 300 and V 200 in Horizontal orientation (300 wide) become U 200 and V
        /// 300 in Vertical orientation, still 300 wide.
        /// </summary>
        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (VirtualizingWrapPanel)d;
            var temp = panel.ItemVSize;
            panel.ItemVSize = panel.ItemUSize;
            panel.ItemUSize = temp;
            panel.orientation = (Orientation)e.NewValue;
        }

        /// <summary>
        /// The count is applied only when UseCountInsteadOfSize is true, so an explicit ItemWidth
        /// is kept otherwise.
        /// </summary>
        private static void OnHorizontalCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (VirtualizingWrapPanel)d;
            if (panel.UseCountInsteadOfSize)
            {
                SetItemWidthFromCount(panel, (int)e.NewValue);
            }
            panel.InvalidateMeasure();
        }

        /// <summary>
        /// Same as the horizontal count handler, for ItemHeight and ViewportHeight.
        /// </summary>
        private static void OnVerticalCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (VirtualizingWrapPanel)d;
            if (panel.UseCountInsteadOfSize)
            {
                SetItemHeightFromCount(panel, (int)e.NewValue);
            }
            panel.InvalidateMeasure();
        }

        /// <summary>
        /// Turning the mode on derives sizes from the counts and the current viewport; turning it
        /// off restores ItemWidth and ItemHeight.
        /// </summary>
        private static void OnUseCountInsteadOfSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (VirtualizingWrapPanel)d;
            if ((bool)e.NewValue)
            {
                SetItemSizeFromCount(panel);
            }
            else
            {
                SetItemSize(panel);
            }

            panel.InvalidateMeasure();
        }

        /// <summary>
        /// Mirrors the private Extent into the public read-only ExtentWidth and ExtentHeight that
        /// CoerceOffset and the ScrollViewer use.
        /// </summary>
        private static void OnExtentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (VirtualizingWrapPanel)d;
            var extent = (Size)e.NewValue;
            panel.ExtentHeight = extent.Height;
            panel.ExtentWidth = extent.Width;
        }
        #endregion
        #endregion
    }
}
