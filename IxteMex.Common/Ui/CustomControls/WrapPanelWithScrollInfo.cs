using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using Brarovo.Framework.Common;
using IxteMex.Common.Core;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Панель для помещения внутрь которой ScrollViewer будет проверять возможность прокручивания.
    /// По логике использования она должна быть эквивалентной StackPanel, но не может состоять больше чем из одного столбца/строки.
    /// </summary>
    public sealed class WrapPanelWithScrollInfo : WrapPanel, IScrollInfo
    {
        /// <summary>
        /// Extent, viewport and offset are read-only to callers; only measure and the scrolling
        /// methods below write them, through these private keys.
        /// </summary>
        private static readonly DependencyPropertyKey ExtentWidthPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ExtentWidth, 0d);
        public static readonly DependencyProperty ExtentWidthProperty = ExtentWidthPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ExtentHeightPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ExtentHeight, 0d);
        public static readonly DependencyProperty ExtentHeightProperty = ExtentHeightPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ViewportWidthPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ViewportWidth, 0d);
        public static readonly DependencyProperty ViewportWidthProperty = ViewportWidthPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ViewportHeightPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ViewportHeight, 0d);
        public static readonly DependencyProperty ViewportHeightProperty = ViewportHeightPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey HorizontalOffsetPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.HorizontalOffset, 0d);
        public static readonly DependencyProperty HorizontalOffsetProperty = HorizontalOffsetPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey VerticalOffsetPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.VerticalOffset, 0d);
        public static readonly DependencyProperty VerticalOffsetProperty = VerticalOffsetPropertyKey.DependencyProperty;

        /// <summary>
        /// Starts as NaN and stays NaN until ItemWidth is set, because only the
        /// ItemWidth/ItemHeight change handler copies values in. While NaN, the offset snapping and
        /// per-row counts here yield NaN or meaningless results.
        /// </summary>
        private static readonly DependencyPropertyKey ComputedItemWidthPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ComputedItemWidth, Double.NaN);
        public static readonly DependencyProperty ComputedItemWidthProperty = ComputedItemWidthPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ComputedItemHeightPropertyKey =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.RegisterReadOnly(p => p.ComputedItemHeight, Double.NaN);
        public static readonly DependencyProperty ComputedItemHeightProperty = ComputedItemHeightPropertyKey.DependencyProperty;

        /// <summary>
        /// Empty slots left before the first child. They shift arrangement and add to the extent,
        /// so a change must trigger both measure and arrange.
        /// </summary>
        public static readonly DependencyProperty SkipFirstSlotsProperty =
            DependencyPropertyHelper<WrapPanelWithScrollInfo>.Register(p => p.SkipFirstSlots,
            new HandleChangesPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// ItemWidth and ItemHeight are overridden so every change is mirrored into the read-only
        /// computed sizes, which all scrolling arithmetic uses.
        /// </summary>
        static WrapPanelWithScrollInfo()
        {
            ItemWidthProperty.OverrideMetadata(
                typeof(WrapPanelWithScrollInfo),
                new HandleChangesPropertyMetadata(Double.NaN, OnItemSizeChanged));
            ItemHeightProperty.OverrideMetadata(
                typeof(WrapPanelWithScrollInfo),
                new HandleChangesPropertyMetadata(Double.NaN, OnItemSizeChanged));
        }

        /// <summary>
        /// Expand the viewable region and scroll up.
        /// </summary>
        public void LineUp()
        {
            // One line is one whole tile, so a step always moves by exactly one tile height.
            SetVerticalOffset(VerticalOffset - ComputedItemHeight);
        }

        /// <summary>
        /// Expand the viewable region and scroll down.
        /// </summary>
        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + ComputedItemHeight);
        }

        /// <summary>
        /// Expand the viewable region and scroll left.
        /// </summary>
        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ComputedItemWidth);
        }

        /// <summary>
        /// Expand the viewable region and scroll right.
        /// </summary>
        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + ComputedItemWidth);
        }

        /// <summary>
        /// Expand the viewable region and scroll up by a page.
        /// </summary>
        public void PageUp()
        {
            // A page is the viewport height, rounded to whole tiles in SetVerticalOffset. For
            // example, a 250-pixel viewport with 100-pixel tiles gives 250 / 100 = 2.5, which
            // rounds to 2 or 3 tiles depending on DoubleUtil.Round.
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        /// <summary>
        /// Expand the viewable region and scroll down by a page.
        /// </summary>
        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        /// <summary>
        /// Expand the viewable region and scroll left by a page.
        /// </summary>
        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }

        /// <summary>
        /// Expand the viewable region and scroll right by a page.
        /// </summary>
        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }

        /// <summary>
        /// Expand the viewable region and scroll up by a wheel notch.
        /// </summary>
        public void MouseWheelUp()
        {
            LineUp();
        }

        /// <summary>
        /// Expand the viewable region and scroll down by a wheel notch.
        /// </summary>
        public void MouseWheelDown()
        {
            LineDown();
        }

        /// <summary>
        /// Expand the viewable region and scroll left by a wheel notch.
        /// </summary>
        public void MouseWheelLeft()
        {
            LineLeft();
        }

        /// <summary>
        /// Expand the viewable region and scroll right by a wheel notch.
        /// </summary>
        public void MouseWheelRight()
        {
            LineRight();
        }

        /// <summary>
        /// Set the visible rectangle of the panel.  
        /// This method is used to support scrolling when the panel is in a ScrollViewer.
        /// </summary>
        /// <param name="offset">The position of the left edge of the viewable portion of the panel.</param>
        public void SetHorizontalOffset(double offset)
        {
            // Positive infinity, as sent by "scroll to end", jumps straight to the last position.
            // Any other offset snaps to a whole number of tiles, so the view never stops partway
            // through a tile.
            offset = Double.IsPositiveInfinity(offset)
                ? ExtentWidth - ViewportWidth
                : DoubleUtil.Round(offset / ComputedItemWidth) * ComputedItemWidth;

            // Horizontal scrolling only applies when items wrap into columns (vertical
            // orientation). In horizontal orientation this call changes nothing.
            if (IsOrientationHorizontal == false && !DoubleUtil.IsCloseTo(HorizontalOffset, offset))
            {
                HorizontalOffset = CoerceOffset(offset, ExtentWidth, ViewportWidth);
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Set the visible rectangle of the panel.  
        /// This method is used to support scrolling when the panel is in a ScrollViewer.
        /// </summary>
        /// <param name="offset">The position of the top edge of the viewable portion of the panel.</param>
        public void SetVerticalOffset(double offset)
        {
            offset = Double.IsPositiveInfinity(offset)
                ? ExtentHeight - ViewportHeight
                : DoubleUtil.Round(offset / ComputedItemHeight) * ComputedItemHeight;

            // Vertical scrolling only applies when items wrap into rows (horizontal orientation).
            if (IsOrientationHorizontal && !DoubleUtil.IsCloseTo(VerticalOffset, offset))
            {
                VerticalOffset = CoerceOffset(offset, ExtentHeight, ViewportHeight);
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Clamps to [0, extent - viewport]. Content that fits in the viewport always gets offset
        /// 0, even if the upper clamp went negative. For example, extent 300 and viewport 500 give
        /// 0.
        /// </summary>
        private static double CoerceOffset(double offset, double extent, double viewport)
        {
            if (offset > extent - viewport)
            {
                offset = extent - viewport;
            }

            if (offset < 0 || extent <= viewport)
            {
                offset = 0;
            }
            return offset;
        }

        /// <summary>
        /// Bring the child into view.
        /// </summary>
        /// <param name="visual">A child of the panel to show.</param>
        /// <param name="originalRectangle">The coordinates of the element to show.</param>
        /// <returns>Visible region of the input element's bounding box.</returns>
        public Rect MakeVisible(Visual visual, Rect originalRectangle)
        {
            // Returns Rect.Empty for anything that is not a strict descendant of this panel, so
            // FindChildIndexThatParentsVisual below does not throw.
            if (originalRectangle.IsEmpty || visual == null || visual == this || !IsAncestorOf(visual))
            {
                return Rect.Empty;
            }

            originalRectangle = visual.TransformToAncestor(this).TransformBounds(originalRectangle);

            // With no ScrollViewer, there is nothing to scroll; return the rectangle in panel
            // coordinates unchanged.
            if (ScrollOwner == null)
            {
                return originalRectangle;
            }

            int firstVisibleItemIndex;
            int lastVisibleItemIndex;
            GetVisibleRange(out firstVisibleItemIndex, out lastVisibleItemIndex);

            int visualItemIndex = FindChildIndexThatParentsVisual(visual);
            Vector offset;

            // Scroll only when the target's tile is outside the visible index range. Otherwise
            // just re-clamp the current offsets.
            if (visualItemIndex < firstVisibleItemIndex || visualItemIndex > lastVisibleItemIndex)
            {
                // Row width comes from the viewport here, while GetVisibleRange uses the extent.
                int childrenPerRow = CalculateChildrenPerRow(ViewportWidth, ViewportHeight);
                int coordU = (visualItemIndex + SkipFirstSlots) % childrenPerRow;
                int coordV = (visualItemIndex + SkipFirstSlots) / childrenPerRow;

                // When scrolling forward, bring the target into the last visible row instead of
                // the first by backing up one viewport's worth of rows. For example, with 4 per
                // row and visible range 0..7, target 13 has row 3; 3 - (7 - 0) / 4 = 2.
                if (visualItemIndex > lastVisibleItemIndex)
                {
                    coordV -= ((lastVisibleItemIndex - firstVisibleItemIndex) / childrenPerRow);
                }

                // In vertical orientation the "row" runs down a column, so U and V swap between X
                // and Y.
                offset = IsOrientationHorizontal
                    ? new Vector(coordU * ComputedItemWidth, coordV * ComputedItemHeight)
                    : new Vector(coordV * ComputedItemWidth, coordU * ComputedItemHeight);

                HorizontalOffset = CoerceOffset(offset.X, ExtentWidth, ViewportWidth);
                VerticalOffset = CoerceOffset(offset.Y, ExtentHeight, ViewportHeight);

                InvalidateMeasure();
                OnScrollChanged();
            }
            else
            {
                // The target is already visible, but the extent may have shrunk since the offsets
                // were set. Re-clamp them, and notify only if they actually moved.
                offset = new Vector(HorizontalOffset, VerticalOffset);
                HorizontalOffset = CoerceOffset(offset.X, ExtentWidth, ViewportWidth);
                VerticalOffset = CoerceOffset(offset.Y, ExtentHeight, ViewportHeight);

                if (DoubleUtil.IsCloseTo(offset.X, HorizontalOffset) == false
                    || DoubleUtil.IsCloseTo(offset.Y, VerticalOffset) == false)
                {
                    InvalidateMeasure();
                    OnScrollChanged();
                }
            }

            return new Rect(
                Math.Max(offset.X, originalRectangle.Left),
                Math.Max(offset.Y, originalRectangle.Top),
                Math.Min(ComputedItemWidth, originalRectangle.Width),
                Math.Min(ComputedItemHeight, originalRectangle.Height));
        }

        private void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {
            ItemsControl itemsOwner = ItemsControl.GetItemsOwner(this);
            int childCount = itemsOwner == null ? 0 : itemsOwner.Items.Count;
            // A zero tile size would divide by zero below, so treat every item as visible.
            if (ComputedItemWidth == 0 || ComputedItemHeight == 0)
            {
                firstVisibleItemIndex = 0;
                lastVisibleItemIndex = childCount - 1;
                return;
            }

            int childrenPerRow = CalculateChildrenPerRow(ExtentWidth, ExtentHeight);
            double itemV = IsOrientationHorizontal ? ComputedItemHeight : ComputedItemWidth;
            double offsetV = IsOrientationHorizontal ? VerticalOffset : HorizontalOffset;
            double viewportV = IsOrientationHorizontal ? ViewportHeight : ViewportWidth;
            // Index of the first item in the first row at or past the offset. For example, offset
            // 200, tile 100, 4 per row: 200 / 100 * 4 = 8.
            firstVisibleItemIndex = DoubleUtil.Round(Math.Max(0, offsetV / itemV * childrenPerRow));
            // Exclusive end is the number of rows reaching the viewport's far edge times the items
            // per row, capped at the item count; minus 1 makes it inclusive.
            lastVisibleItemIndex = Math.Min(childCount, DoubleUtil.Round((offsetV + viewportV) / itemV) * childrenPerRow) - 1;
        }

        /// <summary>
        /// Walks up from the visual to the direct child of this panel. Throws ArgumentException if
        /// the chain ends without reaching the panel.
        /// </summary>
        private int FindChildIndexThatParentsVisual(
            DependencyObject child)
        {
            // Logic of this method: start with a UIElement 
            // and look through its chain of visual parents
            // until you find the UIElement whose parent 
            // is the IItemContainerGenerator panel.

            DependencyObject containerParent = child;

            // Keep moving up the chain until the next element is the panel.
            while (VisualTreeHelper.GetParent(containerParent) != this)
            {
                containerParent = VisualTreeHelper.GetParent(containerParent);
                
                if (containerParent == null)
                {
                    throw new ArgumentException("Stack_VisualInDifferentSubTree", "child");
                }
            }

            return Children.IndexOf((UIElement)containerParent);
        }

        /// <summary>
        /// Number of tiles across the wrapping direction; always at least 1 so callers can divide
        /// and take the remainder. An unbounded or NaN size puts every child on one row.
        /// </summary>
        private int CalculateChildrenPerRow(double width, double height)
        {
            double itemWidth = IsOrientationHorizontal ? width : height;
            double computedItemWidth = IsOrientationHorizontal ? ComputedItemWidth : ComputedItemHeight;

            return Double.IsPositiveInfinity(itemWidth) || Double.IsNaN(itemWidth)
                ? Math.Max(1, Children.Count)
                : Math.Max(1, DoubleUtil.Floor(itemWidth / computedItemWidth));
        }

        #region IScrollInfo implementation, read-write

        /// <summary>
        /// Gets or sets a value that indicates whether layout system content arranging can engage logical scrolling APIs such as
        /// System.Windows.Controls.Primitives.IScrollInfo to enable optimized scrolling behaviors.
        /// </summary>
        /// <returns>true if optimized scrolling is enabled; otherwise, false. The default is false.</returns>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether layout system content arranging can engage logical scrolling APIs such as
        /// System.Windows.Controls.Primitives.IScrollInfo to enable optimized scrolling behaviors.
        /// </summary>
        /// <returns>true if optimized scrolling is enabled; otherwise, false. The default is false.</returns>
        public bool CanVerticallyScroll { get; set; }

        #endregion IScrollInfo implementation, read-write

        #region IScrollInfo implementation, read-only

        /// <summary>
        /// Gets the horizontal size of the extent.
        /// </summary>
        public double ExtentWidth
        {
            get { return (double)GetValue(ExtentWidthProperty); }
            private set { SetValue(ExtentWidthPropertyKey, value); }
        }

        /// <summary>
        /// Gets the vertical size of the extent.
        /// </summary>
        public double ExtentHeight
        {
            get { return (double)GetValue(ExtentHeightProperty); }
            private set { SetValue(ExtentHeightPropertyKey, value); }
        }

        /// <summary>
        /// Gets the horizontal size of the viewport for this content.
        /// </summary>
        public double ViewportWidth
        {
            get { return (double)GetValue(ViewportWidthProperty); }
            private set { SetValue(ViewportWidthPropertyKey, value); }
        }

        /// <summary>
        /// Gets the vertical size of the viewport for this content.
        /// </summary>
        public double ViewportHeight
        {
            get { return (double)GetValue(ViewportHeightProperty); }
            private set { SetValue(ViewportHeightPropertyKey, value); }
        }

        /// <summary>
        /// Gets the horizontal offset of the scrolled content.
        /// </summary>
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            private set { SetValue(HorizontalOffsetPropertyKey, value); }
        }

        /// <summary>
        /// Gets the width of a single item
        /// </summary>
        public double ComputedItemWidth
        {
            get { return (double)GetValue(ComputedItemWidthProperty); }
            private set { SetValue(ComputedItemWidthPropertyKey, value); }
        }

        /// <summary>
        /// Gets the height of a single item
        /// </summary>
        public double ComputedItemHeight
        {
            get { return (double)GetValue(ComputedItemHeightProperty); }
            private set { SetValue(ComputedItemHeightPropertyKey, value); }
        }

        /// <summary>
        /// Gets the vertical offset of the scrolled content.
        /// </summary>
        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            private set { SetValue(VerticalOffsetPropertyKey, value); }
        }
        /// <summary>
        /// Gets or sets the number of slots to skip at the beginning
        /// </summary>
        public int SkipFirstSlots
        {
            get { return (int)GetValue(SkipFirstSlotsProperty); }
            set { SetValue(SkipFirstSlotsProperty, value); }
        }

        #endregion IScrollInfo implementation, read-only

        /// <summary>
        /// If the owning ItemsControl is in a ScrollViewer, it will be set as the ScrollOwner.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get { return scrollOwner; }
            set { scrollOwner = value; InvalidateMeasure(); }
        }

        private ScrollViewer scrollOwner;

        private bool IsOrientationHorizontal
        {
            get { return Orientation == Orientation.Horizontal; }
        }

        /// <summary>
        /// Measure first recomputes the viewport and extent, then reports at least the extent. This
        /// lets the ScrollViewer see the full scrollable size.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Infinite available sizes are replaced by the extent here, so the base measure never
            // receives infinity.
            availableSize = UpdateScrollInfo(availableSize);
            var measureSize = base.MeasureOverride(availableSize);
            // DesiredSize cannot be infinity that why measureSize == availableSize
            if (DoubleUtil.GreaterThan(measureSize.Height, availableSize.Height))
            {
                measureSize.Height = availableSize.Height;
            }

            if (DoubleUtil.GreaterThan(measureSize.Width, availableSize.Width))
            {
                measureSize.Width = availableSize.Width;
            }
            if (DoubleUtil.LessThan(measureSize.Height, ExtentHeight))
            {
                measureSize.Height = ExtentHeight;
            }
            if (DoubleUtil.LessThan(measureSize.Width, ExtentWidth))
            {
                measureSize.Width = ExtentWidth;
            }
            // Extent or viewport may have changed, so the ScrollViewer's scrollbars are refreshed
            // after every measure.
            OnScrollChanged();
            return measureSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int firstInLine = 0;
            double lineV = 0;
            // Content is shifted back by the scroll offset; scrolling is done by arranging
            // children at negative positions.
            double v = IsOrientationHorizontal ? -VerticalOffset : -HorizontalOffset;

            var itemWidth = ComputedItemWidth;
            var itemHeight = ComputedItemHeight;

            bool useItemU = IsOrientationHorizontal ? !DoubleUtil.IsNaN(itemWidth) : !DoubleUtil.IsNaN(itemHeight);
            bool useItemV = IsOrientationHorizontal ? !DoubleUtil.IsNaN(itemHeight) : !DoubleUtil.IsNaN(itemWidth);

            double itemU = IsOrientationHorizontal ? itemWidth : itemHeight;
            double itemV = IsOrientationHorizontal ? itemHeight : itemWidth;
            double arrangedUSize = IsOrientationHorizontal ? finalSize.Width : finalSize.Height;
            double u = 0;
            double firstU = 0;
            // Skipped slots are only possible with a fixed tile size. The first row starts
            // SkipFirstSlots % perRow tiles in, and SkipFirstSlots / perRow whole rows are
            // skipped. For example, 6 skipped with 4 per row starts at tile 2 of row 1.
            if (useItemU)
            {
                int childrenPerRow = CalculateChildrenPerRow(finalSize.Width, finalSize.Height);
                u = firstU + (SkipFirstSlots % childrenPerRow) * itemU;
                firstU = u;
                v += (SkipFirstSlots / childrenPerRow) * itemV;
            }
            UIElementCollection children = InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                UIElement element = children[i];

                if (element != null)
                {
                    double desiredU = useItemU ? itemU : (IsOrientationHorizontal ? element.DesiredSize.Width : element.DesiredSize.Height);
                    double desiredV = useItemV ? itemV : (IsOrientationHorizontal ? element.DesiredSize.Height : element.DesiredSize.Width);

                    // If this element does not fit into the current row, start a new row.
                    if (DoubleUtil.LessThan(arrangedUSize, u + desiredU))
                    {
                        // Arrange the elements in the previous row
                        ArrangeLine(firstU, v, lineV, firstInLine, i, useItemU, itemU);
                        // Only the first line keeps the skip indent; every later line starts at 0.
                        v += lineV;
                        firstU = 0;

                        // Start new row
                        if (DoubleUtil.GreaterThan(desiredU, arrangedUSize))
                        {
                            // If the desiredU is larger than the arrangedUSize, then this item
                            // will be the only item on the row and it will be overlapped with 
                            // the next row, since we increase v by lineV.
                            // This can be any arbitrarily large number. But for our purposes
                            // we need this to be as small as possible, so we reset its value
                            // back to desiredV so the overlap is not bigger than an item.
                            ArrangeLine(0, v, desiredV, i, ++i, useItemU, itemU);
                            // Add lineV below to prepare v to ArrangeLine,
                            // it would otherwise not have been increased.
                            v += desiredV;
                            u = 0;
                            lineV = 0;
                        }
                        else
                        {
                            u = desiredU;
                            lineV = desiredV;
                        }


                        // After the oversized branch, i was incremented, so the next line
                        // starts after the oversized item, which has been arranged on its own
                        // line.
                        firstInLine = i;
                    }
                    else
                    {
                        // Continue the current row.
                        u += desiredU;
                        lineV = Math.Max(desiredV, lineV);
                    }
                }
            }

            // Any remaining items must have already fit in the arranged space.
            if (firstInLine < children.Count)
            {
                ArrangeLine(firstU, v, lineV, firstInLine, children.Count, useItemU, itemU);
            }

            return finalSize;
        }

        /// <summary>
        /// Places children [start, end) side by side along U, starting at u. Each one gets the full
        /// line thickness lineV.
        /// </summary>
        private void ArrangeLine(double u, double v, double lineV, int start, int end, bool useItemU, double itemU)
        {
            UIElementCollection children = InternalChildren;
            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                if (child != null)
                {
                    double deltaU = useItemU ? itemU : (IsOrientationHorizontal ? child.DesiredSize.Width : child.DesiredSize.Height);
                    var childBounds = new Rect(
                        IsOrientationHorizontal ? u : v,
                        IsOrientationHorizontal ? v : u,
                        IsOrientationHorizontal ? deltaU : lineV,
                        IsOrientationHorizontal ? lineV : deltaU);

                    child.Arrange(childBounds);
                    u += deltaU;
                }
            }
        }

        /// <summary>
        /// This method updates ScrollData information
        /// Summary:
        ///     Method, that is called after scrolling properties changed (measure information,
        ///     extent and viewport size) and scroll info should be changed too.
        /// </summary>
        /// <param name="availableSize">Size, available for control itself and its children.</param>
        private Size UpdateScrollInfo(Size availableSize)
        {
            // The viewport is written only on a real change, to avoid setting the dependency
            // property on every measure.
            if (DoubleUtil.IsCloseTo(availableSize.Width, ViewportWidth) == false)
            {
                ViewportWidth = availableSize.Width;
            }
            if (DoubleUtil.IsCloseTo(availableSize.Height, ViewportHeight) == false)
            {
                ViewportHeight = availableSize.Height;
            }

            var extent = CalculateExtent(availableSize.Width, availableSize.Height);
            if (DoubleUtil.IsCloseTo(extent.Width, ExtentWidth) == false)
            {
                ExtentWidth = extent.Width;
            }
            if (DoubleUtil.IsCloseTo(extent.Height, ExtentHeight) == false)
            {
                ExtentHeight = extent.Height;
            }
            // Infinite space becomes the extent so the base measure and the result of this measure
            // stay finite.
            if (double.IsPositiveInfinity(availableSize.Height))
            {
                availableSize.Height = ExtentHeight;
            }
            if (double.IsPositiveInfinity(availableSize.Width))
            {
                availableSize.Width = ExtentWidth;
            }

            return availableSize;
        }

        /// <summary>
        /// A collapsed panel has zero extent. Otherwise the extent counts the owning ItemsControl's
        /// items, not the realised children.
        /// </summary>
        private Size CalculateExtent(double availableWidth, double availableHeight)
        {
            if (Visibility == Visibility.Collapsed)
            {
                return new Size(0, 0);
            }

            ItemsControl itemsOwner = ItemsControl.GetItemsOwner(this);
            int childCount = itemsOwner == null ? 0 : itemsOwner.Items.Count;

            double itemSizeU = IsOrientationHorizontal ? ComputedItemWidth : ComputedItemHeight;
            double itemSizeV = IsOrientationHorizontal ? ComputedItemHeight : ComputedItemWidth;

            int childrenPerRow = CalculateChildrenPerRow(availableWidth, availableHeight);

            int childCountWithSkipped = childCount + SkipFirstSlots;

            // Width along rows is the item count capped at one full row. Rows count skipped slots
            // too. For example, 5 items, 2 skipped, 4 per row, 100-pixel tiles give 400 wide and
            // ceil(7 / 4) = 2 rows, so 200 tall.
            double minSizeU = Math.Min(childCount, childrenPerRow) * itemSizeU;
            double minSizeV = itemSizeV * DoubleUtil.Ceiling((double)childCountWithSkipped / childrenPerRow);

            return IsOrientationHorizontal ? new Size(minSizeU, minSizeV) : new Size(minSizeV, minSizeU);
        }

        /// <summary>
        /// We must let the owner ScrollViewer know that anything has changed
        /// </summary>
        private void OnScrollChanged()
        {
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        /// <summary>
        /// Copies both sizes whichever one changed; a NaN size is copied as NaN.
        /// </summary>
        private void OnItemSizeChanged()
        {
            ComputedItemWidth = ItemWidth;
            ComputedItemHeight = ItemHeight;
        }

        private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WrapPanelWithScrollInfo)d).OnItemSizeChanged();
        }
    }
}
