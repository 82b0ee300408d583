/*
 * Lays out children in a WPF panel by packing each one, in child order, into the first free
 * horizontal span of a skyline of edges that is wide enough. A child that fits no span goes at the
 * left, below everything placed so far. MeasureOverride and ArrangeOverride each build a fresh
 * SpaceManager limited to the panel width and feed it the children's desired sizes, so both passes
 * run the same placement. SpaceManager keeps the placed rectangles and a list of EdgeItem
 * segments, each a span at a height with a free range around it, and it rebuilds that list on
 * every insertion. After arranging each child, the panel writes HorizontalPlacing and
 * VerticalPlacing attached values that record which panel edges the child touches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// TileWrapPanel.
    /// </summary>
    public sealed class TileWrapPanel : Panel
    {
        /// <summary>
        /// Alignment and stretch method for elements placed in <see cref="TileWrapPanel"/>.
        /// </summary>
        public enum HorizontalPlacing
        {
            Left,     // element touches the left edge.

            Right,    // element touches the right edge.

            Between,  // element touches neither horizontal edge.

            Stretch   // element occupies the entire width.
        }

        /// <summary>
        /// Alignment and stretch method for elements placed in <see cref="TileWrapPanel"/>.
        /// </summary>
        public enum VerticalPlacing
        {
            Top,     // element touches the top edge.

            Bottom,   // element touches the bottom edge.

            Between, // element touches neither vertical edge.

            Stretch // element occupies the entire height.
        }

        /// <summary>
        /// Defines the VerticalPlacing attached property.
        /// </summary>
        public static readonly DependencyProperty VerticalPlacingProperty =
            DependencyProperty.RegisterAttached("VerticalPlacing", typeof(VerticalPlacing),
                typeof(TileWrapPanel), new PropertyMetadata(VerticalPlacing.Top));

        /// <summary>
        /// Defines the HorizontalPlacing attached property.
        /// </summary>
        public static readonly DependencyProperty HorizontalPlacingProperty =
            DependencyProperty.RegisterAttached("HorizontalPlacing", typeof(HorizontalPlacing),
                typeof(TileWrapPanel), new PropertyMetadata(HorizontalPlacing.Left));

        /// <summary>
        /// Sets the input element vertical alignment and stretch method.
        /// </summary>
        /// <param name="element">The input element.</param>
        /// <param name="value">The vertical alignment value.</param>


        public static void SetVerticalPlacing(DependencyObject element,
            VerticalPlacing value)
        {
            element.SetValue(TileWrapPanel.VerticalPlacingProperty, value);
        }

        /// <summary>
        /// Gets the input element vertical alignment and stretch method.
        /// </summary>
        /// <param name="element">The input element.</param>
        /// <returns>The vertical alignment value.</returns>
        public static VerticalPlacing GetVerticalPlacing(DependencyObject element)
        {
            return (VerticalPlacing)element.GetValue(TileWrapPanel.VerticalPlacingProperty);
        }

        /// <summary>
        /// Sets the input element horizontal alignment and stretch method.
        /// </summary>
        /// <param name="element">The input element.</param>
        /// <param name="value">The horizontal alignment value.</param>
        public static void SetHorizontalPlacing(DependencyObject element,
            HorizontalPlacing value)
        {
            element.SetValue(TileWrapPanel.HorizontalPlacingProperty, value);
        }

        /// <summary>
        /// Gets the input element horizontal alignment and stretch method.
        /// </summary>
        /// <param name="element">The input element.</param>
        /// <returns>The horizontal alignment value.</returns>
        public static HorizontalPlacing GetHorizontalPlacing(DependencyObject element)
        {
            return (HorizontalPlacing)element.GetValue(TileWrapPanel.HorizontalPlacingProperty);
        }

        /// <summary>
        /// Arranges and sizes child elements.
        /// </summary>
        /// <param name="finalSize">The final area to arrange child elements.</param>
        /// <returns>
        /// The total drawing area.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // A new manager per pass is needed because SpaceManager never removes rectangles, so
            // reusing one would place this pass's children after the previous pass's.
            var manager = new SpaceManager(finalSize.Width);

            foreach (UIElement e in Children)
            {
                // Positions come from the desired sizes found in MeasureOverride, and the child is
                // arranged at exactly its desired size, not stretched to fill its slot.
                var position = manager.InsertEdge(e.DesiredSize);
                e.Arrange(new Rect(position.X, position.Y, e.DesiredSize.Width, e.DesiredSize.Height));

                // Must follow Arrange, because the placing is derived from the child's visual
                // offset relative to the panel, which Arrange has just set.
                ComputeElementPosition(e);
            }

            // The panel reports the extent of the placed rectangles as its arranged size, not
            // finalSize.
            return (manager.BoundingArea());
        }

        /// <summary>
        /// Classifies the child by which panel edges it touches, comparing its offset and desired
        /// size with the parent's desired size by exact equality. Example: with a parent 300 wide,
        /// a child at X 200 and 100 wide gives Right, at X 0 and 300 wide gives Stretch, and at X
        /// 50 and 100 wide gives Between.
        /// </summary>
        private static void ComputeElementPosition(UIElement element)
        {
            // A child without a UIElement visual parent keeps its current placing values.
            if (!(VisualTreeHelper.GetParent(element) is UIElement parent)) return;

            var relativePosition = VisualTreeHelper.GetOffset(element);

            var position = new Point(relativePosition.X, relativePosition.Y);

            // The parent's desired size, not its arranged size, is the reference for the edge
            // tests below.
            var parentArea = parent.DesiredSize;
            var elementArea = element.DesiredSize;

            // Between is the fallback when the child touches neither edge; touching the start edge
            // is tested before the end edge, and Stretch needs the child to touch both.
            HorizontalPlacing horizontalPlacing = HorizontalPlacing.Between;
            VerticalPlacing verticalPlacing = VerticalPlacing.Between;

            if (position.X == 0)
            {
                horizontalPlacing = elementArea.Width == parentArea.Width
                    ? HorizontalPlacing.Stretch
                    : HorizontalPlacing.Left;
            }
            else if (position.X + elementArea.Width == parentArea.Width)
            {
                horizontalPlacing = HorizontalPlacing.Right;
            }

            // The vertical test mirrors the horizontal one: Y 0 with full height is Stretch, Y 0
            // otherwise is Top, and a flush bottom edge is Bottom.
            if (position.Y == 0)
            {
                verticalPlacing = elementArea.Height == parentArea.Height
                    ? VerticalPlacing.Stretch
                    : VerticalPlacing.Top;
            }
            else if (position.Y + elementArea.Height == parentArea.Height)
            {
                verticalPlacing = VerticalPlacing.Bottom;
            }

            SetHorizontalPlacing(element, horizontalPlacing);
            SetVerticalPlacing(element, verticalPlacing);
        }

        /// <summary>
        /// Measures the size needed for child elements.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        /// <returns>Returns the measured size.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Measure uses the offered width as the wrap limit for the same placement that
            // ArrangeOverride repeats.
            var manager = new SpaceManager(availableSize.Width);

            foreach (UIElement child in Children)
            {
                // Each child is offered the whole available size, not the space left in its slot,
                // so its desired size does not depend on placement order.
                child.Measure(availableSize);
                manager.InsertEdge(child.DesiredSize);
            }

            var desiredArea = manager.BoundingArea();

            // In a finite dimension the panel asks for everything offered; only an infinite
            // dimension falls back to the packed extent. Example: offered 400 by infinity with
            // children reaching down to 250, it returns 400 by 250.
            return new Size(
                (double.IsPositiveInfinity(availableSize.Width) ? desiredArea.Width : availableSize.Width),
                (double.IsPositiveInfinity(availableSize.Height) ? desiredArea.Height : availableSize.Height));
        }

        /// <summary>
        /// Packs blocks within a width limit and tracks the free skyline between them. InsertEdge
        /// must be called once per block in layout order, and BoundingArea reflects every block
        /// inserted so far.
        /// </summary>
        private sealed class SpaceManager
        {
            /// <summary>
            /// The width limit; each EdgeItem's free limits start as 0 to this value.
            /// </summary>
            private readonly double areaLimit2;

            /// <summary>
            /// Edge items, sorted by Level on each insertion; the source from which
            /// edgeItemCollection is rebuilt.
            /// </summary>
            private List<EdgeItem> edgeItemList;
            /// <summary>
            /// Linked-list copy of edgeItemList that InsertEdge scans in order and that the overlap
            /// passes walk and splice.
            /// </summary>
            private LinkedList<EdgeItem> edgeItemCollection;
            /// <summary>
            /// Every rectangle placed so far; it is never cleared, so a count of zero marks the
            /// first insertion.
            /// </summary>
            private readonly LinkedList<Rect> linkedList = new LinkedList<Rect>();

            public SpaceManager(double areaLimit2)
            {
                this.areaLimit2 = areaLimit2;
            }

            /// <summary>
            /// Returns the top-left corner for a block of the given size and records the block. The
            /// first block goes to the origin. A later block goes to the first edge, in current
            /// order, whose free range is at least as wide, at that range's left limit and the
            /// edge's Level. If none fits, the block starts a new row at X 0 below the lowest
            /// bottom so far. Only width is checked for a fit.
            /// </summary>
            public Point InsertEdge(Size size)
            {
                Rect rect;

                if (linkedList.Count == 0)
                {
                    // Clearing both edge views makes AddEdgeToCollection seed a fresh full-width
                    // floor edge at height 0.
                    edgeItemList = null;
                    edgeItemCollection = null;
                    rect = new Rect(new Point(0, 0), size);
                    AddEdgeToCollection(rect);

                    return rect.TopLeft;
                }

                for (var index = edgeItemCollection.First; index != null; index = index.Next)
                {
                    var initialPosition = index.Value.FitBlock(size.Width);

                    if (initialPosition.HasValue)
                    {
                        AddEdgeToCollection(new Rect(initialPosition.Value, size));
                        return initialPosition.Value;
                    }
                }

                // Fallback row: with blocks reaching down to 120, the block is placed at (0, 120).
                var boundingArea = BoundingArea();
                rect = new Rect(new Point(0, boundingArea.Height), size);
                AddEdgeToCollection(rect);

                return rect.TopLeft;
            }

            /// <summary>
            /// Extent of all placed rectangles, taken as the largest Right and the largest Bottom;
            /// with none it yields 0 by 0. Example: rectangles ending at (100, 50) and (250, 30)
            /// give 250 by 50.
            /// </summary>
            public Size BoundingArea()
            {
                if (linkedList.Count == 0)
                {
                    return new Size(0, 0);
                }

                var limitX = linkedList.Select(r => r.Right).Max();
                var limitY = linkedList.Select(r => r.Bottom).Max();

                return new Size(limitX, limitY);
            }

            /// <summary>
            /// Trims the edge at index against every later edge, which the Level sort places at the
            /// same or a greater Level. It returns Delete as soon as a later edge covers it
            /// entirely or trimming leaves it with negative width, and the caller then drops it.
            /// For Split it cuts the edge around the inner edge and inserts the right-hand
            /// remainder right after it, so the caller's walk visits that remainder next.
            /// </summary>
            private CompareActions CheckForOverlap(LinkedListNode<EdgeItem> index, List<EdgeItem> edges)
            {
                for (var compared = index.Next; compared != null; compared = compared.Next)
                {
                    switch (index.Value.CompareAndAdjustBody(compared.Value))
                    {
                        case CompareActions.Delete:
                            return CompareActions.Delete;

                        case CompareActions.Split:
                            var segmentLower = compared.Value.EdgePosition1 - index.Value.EdgePosition1;
                            var segmentHigher = index.Value.EdgePosition2 - compared.Value.EdgePosition2;

                            if (segmentLower < 0 && segmentHigher < 0)
                            {
                                return CompareActions.Delete;
                            }

                            if (segmentLower < 0)
                            {
                                index.Value.EdgePosition1 = compared.Value.EdgePosition2;
                            }
                            else if (segmentHigher < 0)
                            {
                                index.Value.EdgePosition2 = compared.Value.EdgePosition1;
                            }
                            else
                            {
                                // Example: index 0 to 300 containing compared 100 to 200 becomes 0
                                // to 100, and a new edge 200 to 300 is added at the same Level.
                                var newEdgeItem = new EdgeItem(compared.Value.EdgePosition2,
                                    index.Value.EdgePosition2, index.Value.Level, areaLimit2);
                                index.Value.EdgePosition2 = compared.Value.EdgePosition1;
                                index.List.AddAfter(index, newEdgeItem);

                                // FindIndex matches by reference; inserting right after the match
                                // keeps the list in the same order as the linked list, so the
                                // caller's rebuild keeps the split in place.
                                var edgeIndex = edges.FindIndex(edge => index.Value == edge);
                                edges.Insert(edgeIndex + 1, newEdgeItem);
                            }
                            break;
                    }
                }

                return CompareActions.None;
            }

            /// <summary>
            /// Narrows the node's EdgeLimit1 and EdgeLimit2 against every other node, first those
            /// after it and then those before it. Limits are only narrowed here, and an edge item
            /// keeps its narrowed limits across insertions unless the merge step resets them.
            /// </summary>
            private void GetExpandedEdgeItem(LinkedListNode<EdgeItem> index)
            {
                for (var wing = index.Next; wing != null; wing = wing.Next)
                {
                    index.Value.CompareAndAdjustWing(wing.Value);
                }

                for (var wing = index.Previous; wing != null; wing = wing.Previous)
                {
                    index.Value.CompareAndAdjustWing(wing.Value);
                }
            }

            /// <summary>
            /// Records a placed rectangle and rebuilds the skyline. It adds the rectangle's bottom
            /// as a new edge and sorts all edges by Level. It then trims or splits each edge
            /// against deeper ones, dropping any that are fully covered, and narrows each edge's
            /// free limits. Finally it moves edges enclosed by a deeper edge's free range down to
            /// that edge's Level.
            /// </summary>
            private void AddEdgeToCollection(Rect rect)
            {
                linkedList.AddLast(rect);

                if (edgeItemList == null)
                {
                    // The seed edge is the full-width floor at height 0, created only on the first
                    // insertion of a manager.
                    edgeItemList = new List<EdgeItem> { new EdgeItem(0, areaLimit2, 0, areaLimit2) };
                }

                // The new edge spans the rectangle's width at its bottom.
                edgeItemList.Add(new EdgeItem(rect.Left, rect.Right, rect.Bottom, areaLimit2));

                // OrderBy is stable, so edges with equal Level keep their insertion order;
                // InsertEdge scans in this order, so a smaller Level is tried first.
                edgeItemList = edgeItemList.AsEnumerable().OrderBy(r => r.Level).ToList();
                edgeItemCollection = new LinkedList<EdgeItem>(edgeItemList);

                var index = edgeItemCollection.First;

                while (index != null)
                {
                    // A deleted item leaves edgeItemList but stays in this linked list until the
                    // rebuild below, so the walk can still continue from it.
                    if (CheckForOverlap(index, edgeItemList) == CompareActions.Delete)
                    {
                        edgeItemList.Remove(index.Value);
                    }

                    index = index.Next;
                }

                // Rebuilt so that the later passes see only the surviving and split edges.
                edgeItemCollection = new LinkedList<EdgeItem>(edgeItemList);

                index = edgeItemCollection.First;

                while (index != null)
                {
                    // Every node is narrowed against all the others before the merge pass reads
                    // the limits.
                    GetExpandedEdgeItem(index);
                    index = index.Next;
                }

                index = edgeItemCollection.First;

                while (index != null)
                {
                    var v = index;
                    // ToList fixes the matching set before the loop changes Level, which
                    // CanBeMerged reads. Each matched edge takes this node's Level, gets its
                    // limits reset to the full width, and is then narrowed again. The list is not
                    // re-sorted until the next insertion.
                    foreach (var edge in edgeItemCollection.Where(edge => v.Value.CanBeMerged(edge)).ToList())
                    {
                        edge.Level = index.Value.Level;
                        edge.EdgeLimit1 = 0;
                        edge.EdgeLimit2 = areaLimit2;

                        var edgeIndex = index.List.Find(edge);
                        GetExpandedEdgeItem(edgeIndex);
                    }
                    index = index.Next;
                }
            }

            #region -- EdgeItem -----------------------------------

            /// <summary>
            /// Result of CompareAndAdjustBody, acted on by CheckForOverlap.
            /// </summary>
            private enum CompareActions
            {
                None,    // Do nothing

                Delete,  // Deletes the current index, which is the first index.

                Split    // The compared index lies inside the current one.
            }


            /// <summary>
            /// A horizontal segment of the skyline: EdgePosition1 to EdgePosition2 at height Level,
            /// with EdgeLimit1 to EdgeLimit2 the free range that FitBlock offers at that height.
            /// </summary>
            private sealed class EdgeItem
            {

                public EdgeItem(double edgePosition1, double edgePosition2, double level, double edgeLimit2)
                {
                    Level = level;
                    EdgePosition1 = edgePosition1;
                    EdgePosition2 = edgePosition2;
                    EdgeLimit1 = 0;
                    EdgeLimit2 = edgeLimit2;
                }

                /// <summary>
                /// Trims this edge's own span against an edge at the same or a greater Level and
                /// ignores edges with a smaller Level. Example: this 0 to 300 against 250 to 400
                /// becomes 0 to 250; against 0 to 100 it becomes 100 to 300; against -10 to 400 it
                /// returns Delete; against 100 to 200 it returns Split unchanged. Only a negative
                /// width after trimming is deleted, so zero width survives.
                /// </summary>
                public CompareActions CompareAndAdjustBody(EdgeItem item)
                {
                    if (item.Level < Level)
                    {
                        return CompareActions.None;
                    }

                    if (item.EdgePosition2 < EdgePosition1 || item.EdgePosition1 > EdgePosition2)
                    {
                        return CompareActions.None;
                    }

                    if (item.EdgePosition2 >= EdgePosition2 && item.EdgePosition1 <= EdgePosition1)
                    {
                        return CompareActions.Delete;
                    }

                    if (EdgePosition1 < item.EdgePosition1 && EdgePosition2 > item.EdgePosition2)
                    {
                        return CompareActions.Split;
                    }

                    if (EdgePosition1 < item.EdgePosition1)
                    {
                        EdgePosition2 = item.EdgePosition1;
                    }
                    else
                    {
                        EdgePosition1 = item.EdgePosition2;
                    }
                    return EdgePosition2 - EdgePosition1 < 0 ? CompareActions.Delete : CompareActions.None;
                }
                /// <summary>
                /// Narrows this edge's free limits, not its span, against an edge with a strictly
                /// greater Level that overlaps the limits. An edge outside the limits, or covering
                /// the whole limit range, changes nothing. When the other edge lies strictly inside
                /// the limits, this edge's start picks the side. Example: limits 0 to 300 with span
                /// 200 to 300 and other 50 to 150 gives limits 150 to 300; with span 0 to 40 it
                /// gives 0 to 50.
                /// </summary>
                public void CompareAndAdjustWing(EdgeItem item)
                {
                    if (item.Level <= Level)
                    {
                        return;
                    }

                    if (item.EdgePosition2 < EdgeLimit1 || item.EdgePosition1 > EdgeLimit2)
                    {
                        return;
                    }

                    if (item.EdgePosition2 >= EdgeLimit2 && item.EdgePosition1 <= EdgeLimit1)
                    {
                        return;
                    }

                    if (EdgeLimit1 < item.EdgePosition1 && EdgeLimit2 > item.EdgePosition2)
                    {
                        if (EdgePosition1 > item.EdgePosition1)
                        {
                            EdgeLimit1 = item.EdgePosition2;
                        }
                        else
                        {
                            EdgeLimit2 = item.EdgePosition1;
                        }
                    }
                    else
                    {
                        // Partial overlap: the limit on the overlapped side moves to the other
                        // edge's near end, so limits 0 to 300 against 250 to 400 become 0 to 250.
                        if (EdgeLimit1 < item.EdgePosition1)
                        {
                            EdgeLimit2 = item.EdgePosition1;
                        }
                        else
                        {
                            EdgeLimit1 = item.EdgePosition2;
                        }

                    }
                }

                /// <summary>
                /// True when this edge has a greater Level than the other, the other's limits lie
                /// within this edge's limits, and this edge starts before the other ends.
                /// </summary>
                public bool CanBeMerged(EdgeItem edgeItem)
                {
                    return Level - edgeItem.Level > 0
                           && (edgeItem.EdgeLimit1 >= EdgeLimit1 && edgeItem.EdgeLimit1 <= EdgeLimit2)
                           && (edgeItem.EdgeLimit2 >= EdgeLimit1 && edgeItem.EdgeLimit2 <= EdgeLimit2)
                           && (EdgePosition1 < edgeItem.EdgePosition2);
                }


                public double Level { get; set; }

                public double EdgePosition2 { get; set; }

                public double EdgePosition1 { get; set; }

                public double EdgeLimit2 { get; set; }

                public double EdgeLimit1 { get; set; }

                /// <summary>
                /// Returns the block's top-left, at the left limit and this Level, when the block
                /// is no wider than the free range; height is not checked. Example: limits 100 to
                /// 300 fit a width of 200 at (100, Level) but reject 201.
                /// </summary>
                public Point? FitBlock(double blockWidth)
                {
                    if (blockWidth > EdgeLimit2 - EdgeLimit1)
                    {
                        return null;
                    }
                    else
                    {
                        return new Point(EdgeLimit1, Level);
                    }
                }
            }
            #endregion EdgeItem
        }
    }
}
