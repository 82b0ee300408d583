/*
 * A SurfaceListBox that locates the SurfaceScrollViewer in its own template and reports, as
 * read-only dependency properties, whether its content can scroll in each direction. It also lets
 * externally supplied repeat buttons drive line and page scrolling. Registered panel types report
 * when they become the items host, which sets ItemsHostPanel and marks the cached scroll viewer
 * stale; the next read of SurfaceScrollViewer or the next measure pass finds it again by walking
 * up the visual tree from that panel. ScrollChanged and SizeChanged recompute the CanScroll flags,
 * and each assigned button's IsEnabled is bound one-way to the matching flag while its Click calls
 * the matching scroll method. The control also re-applies any SelectedItem binding around item
 * changes, and can swallow mouse presses that land outside its scroll bars.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interactivity;
using Microsoft.Surface.Presentation.Controls;
using Microsoft.Surface.Presentation.Controls.Primitives;

using Brarovo.Framework.Common;

using IxteMex.Common.Core;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.CustomControls
{
	// Copied and modified from Microsoft.Surface.Presentation.Controls.SurfaceListBox
    [TemplatePart(Name = "PART_Scroller", Type = typeof(SurfaceScrollViewer))]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(ListBoxItem))]
    public class ScrollableListBox : SurfaceListBox, IItemsControl
    {
        /// <summary>
        /// Read-only pairs: the key is needed to write the value, while the public
        /// DependencyProperty can only be read or bound. The scroll viewer and panel keys are
        /// private; the CanScroll keys are protected, so subclasses such as an override of
        /// UpdateCanVerticalScroll can also set those flags.
        /// </summary>
        private static readonly DependencyPropertyKey ScrollViewerPropertyKey;
        public static readonly DependencyProperty ScrollViewerProperty;
        private static readonly DependencyPropertyKey ItemsHostPanelPropertyKey;
        public static readonly DependencyProperty ItemsHostPanelProperty;
        protected static readonly DependencyPropertyKey CanScrollUpPropertyKey;
        public static readonly DependencyProperty CanScrollUpProperty;
        protected static readonly DependencyPropertyKey CanScrollDownPropertyKey;
        public static readonly DependencyProperty CanScrollDownProperty;
        protected static readonly DependencyPropertyKey CanVerticalScrollPropertyKey;
        public static readonly DependencyProperty CanVerticalScrollProperty;
        protected static readonly DependencyPropertyKey CanScrollLeftPropertyKey;
        public static readonly DependencyProperty CanScrollLeftProperty;
        protected static readonly DependencyPropertyKey CanScrollRightPropertyKey;
        public static readonly DependencyProperty CanScrollRightProperty;
        protected static readonly DependencyPropertyKey CanHorizontalScrollPropertyKey;
        public static readonly DependencyProperty CanHorizontalScrollProperty;
        /// <summary>
        /// Writable properties that each hold one optional button; their change callbacks move the
        /// Click handler and IsEnabled binding from the old button to the new one.
        /// </summary>
        public static readonly DependencyProperty ScrollUpElementProperty;
        public static readonly DependencyProperty ScrollDownElementProperty;
        public static readonly DependencyProperty ScrollPageUpElementProperty;
        public static readonly DependencyProperty ScrollPageDownElementProperty;
        public static readonly DependencyProperty ScrollLeftElementProperty;
        public static readonly DependencyProperty ScrollRightElementProperty;
        public static readonly DependencyProperty ScrollPageLeftElementProperty;
        public static readonly DependencyProperty ScrollPageRightElementProperty;

        /// <summary>
        /// Explicit interface member that exposes the base generator, so OnIsItemsHostChanged can
        /// reach it through IItemsControl without knowing the concrete type.
        /// </summary>
        IItemContainerGenerator IItemsControl.ItemContainerGenerator
        {
            get { return ItemContainerGenerator; }
        }

        /// <summary>
        /// Forwards subscriptions to the routed ScrollViewer.ScrollChangedEvent on this element, so
        /// a handler receives the event once it has bubbled up from the scroll viewer inside the
        /// template.
        /// </summary>
        public event ScrollChangedEventHandler ScrollChanged
        {
            add { AddHandler(ScrollViewer.ScrollChangedEvent, value); }
            remove { RemoveHandler(ScrollViewer.ScrollChangedEvent, value); }
        }

        /// <summary>
        /// Each registration names its CLR wrapper through a lambda. Read-only ones get a key and
        /// take their public property from it, with default false for the CanScroll flags. Writable
        /// element properties default to null and attach the static change callback that forwards
        /// to the instance handler.
        /// </summary>
        static ScrollableListBox()
        {
            ScrollViewerPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.SurfaceScrollViewer);
            ScrollViewerProperty = ScrollViewerPropertyKey.DependencyProperty;
            ItemsHostPanelPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.ItemsHostPanel);
            ItemsHostPanelProperty = ItemsHostPanelPropertyKey.DependencyProperty;

            CanScrollUpPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanScrollUp, false);
            CanScrollUpProperty = CanScrollUpPropertyKey.DependencyProperty;
            CanScrollDownPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanScrollDown, false);
            CanScrollDownProperty = CanScrollDownPropertyKey.DependencyProperty;
            CanVerticalScrollPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanVerticalScroll, false);
            CanVerticalScrollProperty = CanVerticalScrollPropertyKey.DependencyProperty;

            CanScrollLeftPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanScrollLeft, false);
            CanScrollLeftProperty = CanScrollLeftPropertyKey.DependencyProperty;
            CanScrollRightPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanScrollRight, false);
            CanScrollRightProperty = CanScrollRightPropertyKey.DependencyProperty;
            CanHorizontalScrollPropertyKey = DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(
                o => o.CanHorizontalScroll, false);
            CanHorizontalScrollProperty = CanHorizontalScrollPropertyKey.DependencyProperty;

            // A button stays unwired until it is assigned, because the change callback runs only
            // when the value moves away from the null default.
            ScrollUpElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollUpElement, (SurfaceRepeatButton)null, OnScrollUpElementChanged);
            ScrollDownElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollDownElement, (SurfaceRepeatButton)null, OnScrollDownElementChanged);
            ScrollPageUpElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollPageUpElement, (SurfaceRepeatButton)null, OnScrollPageUpElementChanged);
            ScrollPageDownElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollPageDownElement, (SurfaceRepeatButton)null, OnScrollPageDownElementChanged);
            ScrollLeftElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollLeftElement, (SurfaceRepeatButton)null, OnScrollLeftElementChanged);
            ScrollRightElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollRightElement, (SurfaceRepeatButton)null, OnScrollRightElementChanged);
            ScrollPageLeftElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollPageLeftElement, (SurfaceRepeatButton)null, OnScrollPageLeftElementChanged);
            ScrollPageRightElementProperty = DependencyPropertyHelper<ScrollableListBox>.Register(
                o => o.ScrollPageRightElement, (SurfaceRepeatButton)null, OnScrollPageRightElementChanged);

            // Register the panel types with the OnIsItemsHostPropertyChanged method
            // We do not need to override the items panel for ListBox, so we only register the
            // stock panels
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(StackPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            // OverrideMetadata may be called only once per type for a given property in a process,
            // so no other class may override IsItemsHost for any of these six panel types. A
            // custom panel type not listed here never reports itself, and ItemsHostPanel stays
            // null for it.
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingStackPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(UniformGrid), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(WrapPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
        }

        // In the base class, this method is OnItemsCollectionChanged
        // We override it to clear and restore the binding on SelectedItem
        // since there is a known bug that the binding gets thrown off after items have been added or removed
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The binding object is captured before it is cleared so that the same binding
            // definition can be re-applied after the base class has handled the collection change.
            Binding b = BindingOperations.GetBinding(this, SelectedItemProperty);
            BindingOperations.ClearBinding(this, SelectedItemProperty);

            // While the base class updates selection for the added or removed items, no binding is
            // attached to SelectedItem, so it can neither push a value to nor receive one from the
            // source.
            base.OnItemsChanged(e);

            // Re-applying the binding creates a new binding expression, which reads the source
            // value again. If no binding was set, the control keeps whatever selection the base
            // class left.
            if (b != null)
            {
                BindingOperations.SetBinding(this, SelectedItemProperty, b);
            }
        }

        public ScrollableListBox()
        {
            // This runs before any visual tree exists, so the handlers only take effect once the
            // template is applied and the scroll viewer can be found.
            PreviewMouseDown += ScrollableListBox_PreviewMouseDown;
            SizeChanged += OnSizeChanged;
            // The handler is attached through the routed-event wrapper above, so it takes the
            // offsets from the event args of the scroll viewer that raised it.
            ScrollChanged += OnScrollChanged;
            // Starts as stale so the first read of SurfaceScrollViewer or the first measure
            // performs the tree walk.
            IsScrollViewerValid = false;
            // Disables the selection of items by typing their text.
            IsTextSearchEnabled = false; 
        }

        /// <summary>
        /// A resize changes the viewport, so the flags are recomputed from the scroll viewer's
        /// current values. Nothing happens while no scroll viewer has been found.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (SurfaceScrollViewer == null)
            {
                return;
            }

            UpdateCanVerticalScroll(SurfaceScrollViewer.VerticalOffset, SurfaceScrollViewer.ExtentHeight,
                SurfaceScrollViewer.ViewportHeight);
            UpdateCanHorizontalScroll(SurfaceScrollViewer.HorizontalOffset, SurfaceScrollViewer.ExtentWidth,
                SurfaceScrollViewer.ViewportWidth);
        }

        /// <summary>
        /// Static because it only needs the sender. With AddHandler the sender is the element the
        /// handler is attached to, which is always this list box.
        /// </summary>
        private static void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollableListBox = (ScrollableListBox)sender;
            scrollableListBox.UpdateCanVerticalScroll(e.VerticalOffset, e.ExtentHeight, e.ViewportHeight);
            scrollableListBox.UpdateCanHorizontalScroll(e.HorizontalOffset, e.ExtentWidth, e.ViewportWidth);
        }

        /// <summary>
        /// Virtual so subclasses can change how the vertical flags are derived. Example: an extent
        /// of 1000 with a viewport of 300 gives a maximum offset of 700. At offset 0, up is false
        /// and down is true; at offset 700, up is true and down is false.
        /// </summary>
        protected virtual void UpdateCanVerticalScroll(double verticalOffset, double extentHeight, double viewportHeight)
        {
            bool canScrollUp = DoubleUtil.GreaterThan(verticalOffset, 0);
            // Math.Max clamps the maximum offset at 0 when the content is shorter than the
            // viewport. With an extent of 200 and a viewport of 300, the maximum is 0, so at
            // offset 0 both directions are false.
            bool canScrollDown = DoubleUtil.LessThan(verticalOffset, Math.Max(0, extentHeight - viewportHeight));
                
            CanScrollUp = canScrollUp;
            CanScrollDown = canScrollDown;
            // Set after the two direction flags; it is true exactly when at least one direction
            // can still scroll.
            CanVerticalScroll = canScrollUp || canScrollDown;
        }

        /// <summary>
        /// Same rule as the vertical case on the horizontal axis, and not overridable. Example: an
        /// extent width of 500, a viewport of 500 and an offset of 0 give a maximum of 0, so left,
        /// right and CanHorizontalScroll are all false.
        /// </summary>
        private void UpdateCanHorizontalScroll(double horizontalOffset, double extentWidth, double viewportWidth)
        {
            bool canScrollLeft = DoubleUtil.GreaterThan(horizontalOffset, 0);
            bool canScrollRight = DoubleUtil.LessThan(horizontalOffset, Math.Max(0, extentWidth - viewportWidth));

            CanScrollLeft = canScrollLeft;
            CanScrollRight = canScrollRight;
            CanHorizontalScroll = canScrollLeft || canScrollRight; 
        }

        // Update ScrollableListBox to pass or consume these events
        public bool HandleEvents { get; set; }
        
        // Track when the ScrollViewer is potentially out of date
        private bool IsScrollViewerValid { get; set; }

        /// <summary>
        /// Reading this property can itself run the tree walk and store its result, so a read may
        /// change the stored ScrollViewerProperty value. It returns null while there is no items
        /// host panel or no SurfaceScrollViewer between that panel and this control.
        /// </summary>
        public SurfaceScrollViewer SurfaceScrollViewer
        {
            get
            {
                EnsureScrollViewerValid();

                return (SurfaceScrollViewer)GetValue(ScrollViewerProperty);
            }
        }

        /// <summary>
        /// Normally assigned from OnIsItemsHostChanged when a registered panel becomes this
        /// control's items host.
        /// </summary>
        public Panel ItemsHostPanel
        {
            get { return (Panel)GetValue(ItemsHostPanelProperty); }
            set
            {
                SetValue(ItemsHostPanelPropertyKey, value);
                // A new panel can sit under a different scroll viewer, so the cache is marked
                // stale; the walk itself is deferred to the next read or measure.
                IsScrollViewerValid = false;
            }
        }

        // For Cashier-12737 purpose
        // https://stackoverflow.com/a/18032348
        private SurfaceScrollBar VerticalScrollBar
        {
            // Assumes the scroll viewer's first visual child is a Grid whose second child is the
            // vertical bar. Any other template shape, or a second child that is not a
            // SurfaceScrollBar, yields null. Callers check SurfaceScrollViewer for null before
            // using this.
            get
            {
                if (VisualTreeHelper.GetChildrenCount(SurfaceScrollViewer) == 0)
                {
                    return null;
                }

                var grid = VisualTreeHelper.GetChild(SurfaceScrollViewer, 0) as Grid;
                if (grid == null || VisualTreeHelper.GetChildrenCount(grid) < 2)
                {
                    return null;
                }

                var verticalScrollBar = VisualTreeHelper.GetChild(grid, 1) as SurfaceScrollBar;

                return verticalScrollBar;
            }
        }

        // For Cashier-12737 purpose
        // https://stackoverflow.com/a/18032348
        private SurfaceScrollBar HorizontalScrollBar
        {
            // Uses the same Grid lookup as the vertical bar, but finds the bar by orientation
            // instead of by position, and still requires the grid to have at least two children.
            get
            {
                if (VisualTreeHelper.GetChildrenCount(SurfaceScrollViewer) == 0)
                {
                    return null;
                }

                var grid = VisualTreeHelper.GetChild(SurfaceScrollViewer, 0) as Grid;
                if (grid == null || VisualTreeHelper.GetChildrenCount(grid) < 2)
                {
                    return null;
                }

                // Returns the first SurfaceScrollBar child with horizontal orientation, or null if
                // the grid has none.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(grid); i++)
                {
                    var horizontalScrollBar = VisualTreeHelper.GetChild(grid, i) as SurfaceScrollBar;
                    if (horizontalScrollBar != null && horizontalScrollBar.Orientation == Orientation.Horizontal)
                    {
                        return horizontalScrollBar;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Both jump methods do nothing when no scroll viewer has been found.
        /// </summary>
        public void ScrollToTop()
        {
            SurfaceScrollViewer?.ScrollToTop();
        }

        public void ScrollToBottom()
        {
            SurfaceScrollViewer?.ScrollToBottom();
        }

        /// <summary>
        /// Only in single-selection mode is the newly selected item brought into view after the
        /// base class has applied the change.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (SelectionMode == SelectionMode.Single)
            {
                ScrollIntoView(SelectedItem);
            }
        }

        /// <summary>
        /// Lets callers re-scroll to the current selection on demand, for example after a layout
        /// change. It does nothing for multiple selection or when nothing is selected.
        /// </summary>
        public void ScrollToSelectedItem()
        {
            if (SelectionMode == SelectionMode.Single && SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
        }

        /// <summary>
        /// Presses on either scroll bar always pass through so the bars stay usable. Any other
        /// press is marked handled when HandleEvents is true, which also stops the paired bubbling
        /// MouseDown from reaching items.
        /// </summary>
        private void ScrollableListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The null check comes first so that the scroll bar lookups, which walk the scroll
            // viewer's children, never run on a missing viewer.
            if (SurfaceScrollViewer == null || VerticalScrollBar == null || !VerticalScrollBar.IsMouseOver)
            {
                // Reached when there is no vertical bar or the pointer is not over it; the
                // horizontal bar gets the same test next.
                if (SurfaceScrollViewer == null || HorizontalScrollBar == null || !HorizontalScrollBar.IsMouseOver)
                {
                    // Reached only when the pointer is over neither bar.
                    if (HandleEvents)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// A new template replaces the scroll viewer and the items host, so both cached references
        /// are dropped after the base class has switched templates.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);

            // ItemsHostPanel becomes set again when the new template's panel reports IsItemsHost.
            InvalidateScrollViewer();
        }

        private void InvalidateScrollViewer()
        {
            // Use ClearValue so that OnItemsHostPanelChanged does not get called
            // We will call it by hand in EnsureScrollViewerValid if necessary.
            ClearValue(ScrollViewerPropertyKey);
            ClearValue(ItemsHostPanelPropertyKey);
            // Marking the cache stale forces a fresh walk; until a new panel reports, that walk
            // returns null.
            IsScrollViewerValid = false;
        }

        /// <summary>
        /// The base measure runs first so that the template is applied and the items host panel has
        /// reported itself before the cache is refreshed.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size returnSize = base.MeasureOverride(constraint);
            EnsureScrollViewerValid();
            return returnSize;
        }

        /// <summary>
        /// Called from the SurfaceScrollViewer getter and after every measure. It walks the tree
        /// only when something has marked the cache stale, so repeated reads cost nothing.
        /// </summary>
        private void EnsureScrollViewerValid()
        {
            // The ScrollViewer is considered valid whenever it is attached to the visual tree
            // If either the ItemsHostPanel or this ScrollableListBox are not attached to the visual tree, are not valid,
            // or the visual tree has changed since the last lookup, any cached ScrollViewer value is reset
            if (!IsScrollViewerValid)
            {
                // The result is stored even when null, and the flag is set anyway, so a failed
                // lookup is retried only after the next invalidation.
                SetValue(ScrollViewerPropertyKey, GetScrollViewer());
                IsScrollViewerValid = true;
            }
        }

        /// <summary>
        /// Walks from the items host panel up through its visual parents and stops at this control
        /// or at the root.
        /// </summary>
        private SurfaceScrollViewer GetScrollViewer()
        {
            Panel panel = ItemsHostPanel;
            if (panel == null)
            {
                return null;
            }

            for (DependencyObject dependencyObject = panel;
                 dependencyObject != this && null != dependencyObject;
                 dependencyObject = VisualTreeHelper.GetParent(dependencyObject))
            {
                // Only an exact SurfaceScrollViewer type matches; an instance of a subclass is
                // passed over.
                if (dependencyObject.GetType() == typeof(SurfaceScrollViewer))
                {
                    return (SurfaceScrollViewer)dependencyObject;
                }
            }

            return null;
        }

        #region ScrollUp button menu

        /// <summary>
        /// Detaches the old button before wiring the new one, so a replaced button neither scrolls
        /// the list nor follows its flags. The same pattern repeats for all eight buttons.
        /// </summary>
        private void OnScrollUpElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollUp;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                // The IsEnabled binding reads CanScrollUp from this control one-way, so the button
                // is disabled at the top and while there is nothing to scroll.
                Binding b = CreateBinding("CanScrollUp");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollUp;
            }
        }

        #endregion

        #region ScrollDown button menu

        /// <summary>
        /// Same as the ScrollUp wiring, bound to CanScrollDown and calling LineDown.
        /// </summary>
        private void OnScrollDownElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollDown;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollDown");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollDown;
            }
        }

        #endregion

        #region ScrollPageUp button menu

        /// <summary>
        /// The page button reuses CanScrollUp, since a page step is possible exactly when a line
        /// step is.
        /// </summary>
        private void OnScrollPageUpElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageUp;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                // Shares the flag with the ScrollUp button, so both are enabled and disabled
                // together.
                Binding b = CreateBinding("CanScrollUp");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollPageUp;
            }
        }

        #endregion

        #region ScrollPageDown button menu

        /// <summary>
        /// Page-down wiring; it reuses CanScrollDown in the same way that page-up reuses
        /// CanScrollUp.
        /// </summary>
        private void OnScrollPageDownElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageDown;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollDown");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollPageDown;
            }
        }

        #endregion

        #region ScrollUpElement

        /// <summary>
        /// Static dependency property callback. A non-button value becomes null through the as
        /// casts, so it is treated as no button.
        /// </summary>
        private static void OnScrollUpElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollUpElement = args.OldValue as SurfaceRepeatButton;
            var newScrollUpElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollUpElementChanged(oldScrollUpElement, newScrollUpElement);
        }

        #endregion

        #region ScrollDownElement

        private static void OnScrollDownElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollDownElement = args.OldValue as SurfaceRepeatButton;
            var newScrollDownElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollDownElementChanged(oldScrollDownElement, newScrollDownElement);
        }

        #endregion

        #region ScrollPageUpElement

        private static void OnScrollPageUpElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollUpElement = args.OldValue as SurfaceRepeatButton;
            var newScrollUpElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollPageUpElementChanged(oldScrollUpElement, newScrollUpElement);
        }

        #endregion

        #region ScrollPageDownElement

        private static void OnScrollPageDownElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollDownElement = args.OldValue as SurfaceRepeatButton;
            var newScrollDownElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollPageDownElementChanged(oldScrollDownElement, newScrollDownElement);
        }

        #endregion
        #region ScrollLeft button menu
        /// <summary>
        /// Horizontal counterpart of the ScrollUp wiring, bound to CanScrollLeft and calling
        /// LineLeft.
        /// </summary>
        private void OnScrollLeftElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollLeft;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollLeft");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollLeft;
            }
        }
        #endregion

        #region ScrollRight button menu
        private void OnScrollRightElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollRight;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollRight");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollRight;
            }
        }
        #endregion

        #region ScrollPageLeft button menu
        private void OnScrollPageLeftElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageLeft;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollLeft");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollPageLeft;
            }
        }
        #endregion

        #region ScrollPageRight button menu
        private void OnScrollPageRightElementChanged(SurfaceRepeatButton oldElement, SurfaceRepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageRight;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                Binding b = CreateBinding("CanScrollRight");
                BindingOperations.SetBinding(newElement, IsEnabledProperty, b);

                newElement.Click += ScrollPageRight;
            }
        }
        #endregion

        #region ScrollLeftElement
        /// <summary>
        /// The variable names mention up and down, but this callback forwards the left element's
        /// old and new values.
        /// </summary>
        private static void OnScrollLeftElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollUpElement = args.OldValue as SurfaceRepeatButton;
            var newScrollUpElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollLeftElementChanged(oldScrollUpElement, newScrollUpElement);
        }
        #endregion

        #region ScrollRightElement
        private static void OnScrollRightElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollDownElement = args.OldValue as SurfaceRepeatButton;
            var newScrollDownElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollRightElementChanged(oldScrollDownElement, newScrollDownElement);
        }
        #endregion

        #region ScrollPageLeftElement
        private static void OnScrollPageLeftElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollUpElement = args.OldValue as SurfaceRepeatButton;
            var newScrollUpElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollPageLeftElementChanged(oldScrollUpElement, newScrollUpElement);
        }
        #endregion

        #region ScrollPageRightElement
        private static void OnScrollPageRightElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldScrollDownElement = args.OldValue as SurfaceRepeatButton;
            var newScrollDownElement = args.NewValue as SurfaceRepeatButton;

            ((ScrollableListBox)d).OnScrollPageRightElementChanged(oldScrollDownElement, newScrollDownElement);
        }
        #endregion

        #region Scrolling button actions

        /// <summary>
        /// Each action forwards to the matching SurfaceScrollViewer method and does nothing while
        /// no viewer has been found. The resulting ScrollChanged event updates the flags and,
        /// through the bindings, the buttons.
        /// </summary>
        private void ScrollUp(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.LineUp();
        }

        private void ScrollDown(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.LineDown();
        }

        /// <summary>
        /// A page step moves by the viewport size, in contrast to the line steps above.
        /// </summary>
        private void ScrollPageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.PageUp();
        }

        private void ScrollPageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.PageDown();
        }

        private void ScrollLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.LineLeft();
        }

        private void ScrollRight(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.LineRight();
        }

        private void ScrollPageLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.PageLeft();
        }

        private void ScrollPageRight(object sender, RoutedEventArgs routedEventArgs)
        {
            SurfaceScrollViewer?.PageRight();
        }

        #endregion

        #region Panel Registration

        // IsItemsHost property of certain panels has changed
        // link the panel and the ItemsControl so that the ScrollViewer can be located
        // in OnPanelChanged by looking from the panel outwards in the visual tree
        // stolen from TabControl
        internal static void OnIsItemsHostPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for every panel type registered in the static constructor, whether IsItemsHost
            // turns on or off; the new value is not checked.
            OnIsItemsHostChanged((Panel)d);
        }

        /// <summary>
        /// Links a panel to its owner only when the owner implements IItemsControl, so plain
        /// ItemsControls are ignored.
        /// </summary>
        private static void OnIsItemsHostChanged(Panel panel)
        {
            // this checks if the panel belongs to an ItemsControl
            var parent = ItemsControl.GetItemsOwner(panel) as IItemsControl;
            if (parent != null)
            {
                IItemContainerGenerator itemContainerGenerator = parent.ItemContainerGenerator;
                // The generator returns itself only for the panel that directly hosts its items. A
                // panel created for a group gets a sub-generator and is therefore not taken as the
                // items host.
                if (itemContainerGenerator != null && (object)itemContainerGenerator == itemContainerGenerator.GetItemContainerGeneratorForPanel(panel))
                {
                    // Through the ItemsHostPanel setter this also marks the owner's cached scroll
                    // viewer stale.
                    parent.ItemsHostPanel = panel;
                }
            }
        }
        #endregion

        /// <summary>
        /// The path must match a CLR property name on this class, such as CanScrollUp; a misspelled
        /// name would leave the button's IsEnabled unset without any error.
        /// </summary>
        private Binding CreateBinding(string path)
        {
            return new Binding(path)
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
        }

        #region ScrollUpElement
        /// <summary>
        /// Gets or sets element on which the click event will cause
        /// the ListBox to perform scroll up.
        /// </summary>
        [Bindable(true), Browsable(false), Category("Common")]
        public SurfaceRepeatButton ScrollUpElement
        {
            // Setting this through the wrapper triggers OnScrollUpElementChanged, which does the
            // wiring.
            get { return (SurfaceRepeatButton)GetValue(ScrollUpElementProperty); }
            set { SetValue(ScrollUpElementProperty, value); }
        }
        #endregion

        #region ScrollDownElement
        /// <summary>
        /// Gets or sets element on which the mouse down event will cause
        /// the ListBox to perform scroll down.
        /// </summary>
        [Bindable(true), Browsable(false), Category("Common")]
        public SurfaceRepeatButton ScrollDownElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollDownElementProperty); }
            set { SetValue(ScrollDownElementProperty, value); }
        }
        #endregion

        #region ScrollPageUpElement
        /// <summary>
        /// Gets or sets element on which the mouse down event will cause
        /// the ListBox to perform page up scroll.
        /// </summary>
        [Bindable(true), Browsable(false), Category("Common")]
        public SurfaceRepeatButton ScrollPageUpElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollPageUpElementProperty); }
            set { SetValue(ScrollPageUpElementProperty, value); }
        }
        #endregion

        #region ScrollPageDownElement
        /// <summary>
        /// Gets or sets element on which the mouse down event will cause
        /// the ListBox to perform page down scroll.
        /// </summary>
        [Bindable(true), Browsable(false), Category("Common")]
        public SurfaceRepeatButton ScrollPageDownElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollPageDownElementProperty); }
            set { SetValue(ScrollPageDownElementProperty, value); }
        }

        #endregion

        #region ScrollLeftElement
        /// <summary>
        /// Gets or sets element on which the click event will cause
        /// the ListBox to perform scroll left.
        /// </summary>
        public SurfaceRepeatButton ScrollLeftElement
        {
            // The horizontal element properties have the same wiring but none of the designer
            // attributes on the vertical ones.
            get { return (SurfaceRepeatButton)GetValue(ScrollLeftElementProperty); }
            set { SetValue(ScrollLeftElementProperty, value); }
        }
        #endregion

        #region ScrollRightElement
        /// <summary>
        /// Gets or sets element on which the click event will cause
        /// the ListBox to perform scroll right.
        /// </summary>
        public SurfaceRepeatButton ScrollRightElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollRightElementProperty); }
            set { SetValue(ScrollRightElementProperty, value); }
        }
        #endregion

        #region ScrollPageLeftElement
        /// <summary>
        /// Gets or sets element on which the click event will cause
        /// the ListBox to perform page left scroll.
        /// </summary>
        public SurfaceRepeatButton ScrollPageLeftElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollPageLeftElementProperty); }
            set { SetValue(ScrollPageLeftElementProperty, value); }
        }
        #endregion

        #region ScrollPageRightElement
        /// <summary>
        /// Gets or sets element on which the click event will cause
        /// the ListBox to perform page right scroll.
        /// </summary>
        public SurfaceRepeatButton ScrollPageRightElement
        {
            get { return (SurfaceRepeatButton)GetValue(ScrollPageRightElementProperty); }
            set { SetValue(ScrollPageRightElementProperty, value); }
        }
        #endregion

        #region States of Scrolling

        // ScrollUp button is clickable
        public bool CanScrollUp
        {
            // The setter writes through the key and stores a boxed value; outside code can read or
            // bind the flag but cannot set it.
            get => (bool) GetValue(CanScrollUpProperty);
            protected set => SetValue(CanScrollUpPropertyKey, value.ToBoxedBool());
        }

        // ScrollDown button is clickable
        public bool CanScrollDown
        {
            get => (bool) GetValue(CanScrollDownProperty);
            protected set => SetValue(CanScrollDownPropertyKey, value.ToBoxedBool());
        }

        /// <summary>
        /// Combined vertical flag; the scroll buttons bind only to the directional flags, not to
        /// this one.
        /// </summary>
        public bool CanVerticalScroll
        {
            get => (bool) GetValue(CanVerticalScrollProperty);
            protected set => SetValue(CanVerticalScrollPropertyKey, value.ToBoxedBool());
        }

        // ScrollLeft button is clickable
        public bool CanScrollLeft
        {
            get => (bool) GetValue(CanScrollLeftProperty);
            protected set => SetValue(CanScrollLeftPropertyKey, value.ToBoxedBool());
        }

        // ScrollRight button is clickable
        public bool CanScrollRight
        {
            get => (bool) GetValue(CanScrollRightProperty);
            protected set => SetValue(CanScrollRightPropertyKey, value.ToBoxedBool());
        }

        /// <summary>
        /// Combined horizontal flag, written only by UpdateCanHorizontalScroll.
        /// </summary>
        public bool CanHorizontalScroll
        {
            get => (bool) GetValue(CanHorizontalScrollProperty);
            protected set => SetValue(CanHorizontalScrollPropertyKey, value.ToBoxedBool());
        }
        #endregion
    }
}
