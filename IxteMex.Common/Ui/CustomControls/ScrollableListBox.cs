/*
 * Extends ListBox so that external RepeatButtons can drive its scrolling, and bindable flags
 * report which directions can still scroll. A static metadata override on several panel types lets
 * a panel that becomes an items host register itself as ItemsHostPanel. The ScrollViewer is then
 * found lazily by walking up the visual tree from that panel, and the result is cached until the
 * template or the panel changes. Scroll and size changes recompute the six CanScroll flags, and
 * the assigned buttons bind their IsEnabled to them. Line-up and line-down clicks raise the
 * ShowOnTop or ShowOnBottom flags, and per-flag DispatcherTimers clear them again; Unloaded tears
 * the timers down and Loaded rebuilds them.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using IxteMex.Common.Controls.VirtualPanel;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.CustomControls {
    /// <summary>
    /// List box whose scrolling is exposed through bindable flags and button parts. It implements
    /// IItemsControl so the shared items-host callback can hand it its panel, and IDisposable so
    /// the auto-hide timers can be stopped on Unloaded.
    /// </summary>
    public class ScrollableListBox : ListBox, IItemsControl, IDisposable {
        #region fields

        /// <summary>
        /// Timers that clear ShowOnTopButton and ShowOnBottomButton after AutoHideSecInterval. Each
        /// tick handler stops its own timer, so each start yields one tick. Both fields are null
        /// between Dispose and the next Loaded.
        /// </summary>
        private DispatcherTimer autoHideButtonToTopTimer;
        private DispatcherTimer autoHideButtonToBottomTimer;
        /// <summary>
        /// Seconds a top or bottom button stays shown after the last start of its timer.
        /// </summary>
        private const int AutoHideSecInterval = 2;
        /// <summary>
        /// Set by Dispose and cleared by RestoreTimersAfterDispose. While it is true,
        /// ShowButtonsTemporarily does nothing, because the timers are null.
        /// </summary>
        private bool disposed;

        #endregion

        #region protected dependency properties

        /// <summary>
        /// Holds the cached ScrollViewer. Only EnsureScrollViewerValid writes it and
        /// InvalidateScrollViewer clears it; the key stays private, so outside code can only read
        /// the value.
        /// </summary>
        private static readonly DependencyPropertyKey ScrollViewerPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.ScrollViewer);

        public static readonly DependencyProperty ScrollViewerProperty =
            ScrollViewerPropertyKey.DependencyProperty;

        /// <summary>
        /// Private key for the items host panel. The public ItemsHostPanel setter writes through
        /// it, and InvalidateScrollViewer clears it.
        /// </summary>
        private static readonly DependencyPropertyKey ItemsHostPanelPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.ItemsHostPanel);

        public static readonly DependencyProperty ItemsHostPanelProperty =
            ItemsHostPanelPropertyKey.DependencyProperty;

        /// <summary>
        /// The six CanScroll keys are protected so that a subclass overriding
        /// UpdateCanVerticalScroll can set the flags. All start false and stay so until a scroll or
        /// size change is evaluated.
        /// </summary>
        protected static readonly DependencyPropertyKey CanScrollUpPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanScrollUp, false);

        public static readonly DependencyProperty CanScrollUpProperty =
            CanScrollUpPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CanScrollDownPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanScrollDown, false);

        public static readonly DependencyProperty CanScrollDownProperty =
            CanScrollDownPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CanVerticalScrollPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanVerticalScroll, false);

        public static readonly DependencyProperty CanVerticalScrollProperty =
            CanVerticalScrollPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CanScrollLeftPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanScrollLeft, false);

        public static readonly DependencyProperty CanScrollLeftProperty =
            CanScrollLeftPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CanScrollRightPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanScrollRight, false);

        public static readonly DependencyProperty CanScrollRightProperty =
            CanScrollRightPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CanHorizontalScrollPropertyKey =
            DependencyPropertyHelper<ScrollableListBox>.RegisterReadOnly(o => o.CanHorizontalScroll, false);

        public static readonly DependencyProperty CanHorizontalScrollProperty =
            CanHorizontalScrollPropertyKey.DependencyProperty;

        #endregion //protected dependency properties

        #region public dependency properties

        /// <summary>
        /// Each of the ten button-part properties registers a change callback. The callback moves
        /// the Click handler from the old button to the new one, and for all but ScrollToTop and
        /// ScrollToBottom it also moves an IsEnabled binding.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollUpElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollUpElement, null, OnScrollUpElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollDownElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollDownElement, null,
                                                                    OnScrollDownElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollPageUpElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollPageUpElement, null,
                                                                    OnScrollPageUpElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollPageDownElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollPageDownElement, null,
                                                                    OnScrollPageDownElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollToTopProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollToTopElement, null, OnScrollToTopChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollToBottomProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollToBottomElement, null,
                                                                    OnScrollToBottomChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollLeftElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollLeftElement, null, OnScrollLeftElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollRightElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollRightElement, null,
                                                                    OnScrollRightElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollPageLeftElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollPageLeftElement, null,
                                                                    OnScrollPageLeftElementChanged);

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="See Http://msdn.microsoft.com/en-us/library/system.windows.dependencyproperty.aspx")]
        public static readonly DependencyProperty ScrollPageRightElementProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ScrollPageRightElement, null,
                                                                    OnScrollPageRightElementChanged);

        /// <summary>
        /// Read only when a host panel is assigned. If it is true at that moment and the panel is a
        /// VirtualizingWrapPanel, the panel's LineMoved events shift the selection.
        /// </summary>
        public static readonly DependencyProperty ChangeIndexOnLineMoveProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ChangeIndexOnLineMove, false);

        /// <summary>
        /// Defaults to true. It makes every item collection change select index 0. If it is true
        /// when a host panel is assigned, every resize of that panel does the same.
        /// </summary>
        public static readonly DependencyProperty ResetSelectedIndexOnChangesProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ResetSelectedIndexOnChanges, true);

        /// <summary>
        /// The setter is protected, and OnShowOnTopChanged starts the top auto-hide timer whenever
        /// the value turns true. ShowOnBottomProperty works the same way with the bottom timer.
        /// </summary>
        public static readonly DependencyProperty ShowOnTopProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ShowOnTopButton, false, OnShowOnTopChanged);

        public static readonly DependencyProperty ShowOnBottomProperty =
            DependencyPropertyHelper<ScrollableListBox>.Register(o => o.ShowOnBottomButton, false, OnShowOnBottomChanged);

        #endregion

        #region IItemsControl impl

        /// <summary>
        /// Exposes the list box's generator through IItemsControl, so OnIsItemsHostChanged can
        /// compare it with the generator the panel reports.
        /// </summary>
        System.Windows.Controls.Primitives.IItemContainerGenerator IItemsControl.ItemContainerGenerator
        {
            get { return ItemContainerGenerator; }
        }

        #endregion

        #region events

        /// <summary>
        /// Handlers are attached to the bubbling ScrollViewer.ScrollChangedEvent on this element,
        /// so they also receive scroll changes from nested scroll viewers inside items. For that
        /// reason OnScrollChanged filters on OriginalSource.
        /// </summary>
        public event ScrollChangedEventHandler ScrollChanged
        {
            add { AddHandler(ScrollViewer.ScrollChangedEvent, value); }
            remove { RemoveHandler(ScrollViewer.ScrollChangedEvent, value); }
        }

        #endregion

        #region static ctor

        /// <summary>
        /// Runs once, before the type is first used. The callbacks then fire for every StackPanel,
        /// VirtualizingStackPanel, VirtualizingWrapPanel, VirtualizingPanel, UniformGrid or
        /// WrapPanel in the application, so OnIsItemsHostChanged must ignore panels whose owner is
        /// not an IItemsControl. A host panel of a type outside these and their subclasses never
        /// reports itself, and ItemsHostPanel then stays null. WPF allows one metadata override per
        /// property and type, so no other class can override IsItemsHost for these same panel
        /// types.
        /// </summary>
        static ScrollableListBox()
        {
            // Override Panel.IsItemsHost property metadata on panels likes to use
            // to listen to IsItemsHost changes.
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(StackPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingStackPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(VirtualizingPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(UniformGrid), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
            Panel.IsItemsHostProperty.OverrideMetadata(typeof(WrapPanel), new FrameworkPropertyMetadata(OnIsItemsHostPropertyChanged));
        }

        #endregion

        /// <summary>
        /// Re-attaches any SelectedItem binding before the base class handles the change. Clearing
        /// the binding and setting it again builds a fresh binding expression from the same Binding
        /// object. When no binding exists, the clear changes nothing and nothing is set.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            var binding = BindingOperations.GetBinding(this, SelectedItemProperty);
            BindingOperations.ClearBinding(this, SelectedItemProperty);
            if (binding != null)
            {
                BindingOperations.SetBinding(this, SelectedItemProperty, binding);
            }

            base.OnItemsChanged(e);

            // With the default of true, any add, remove, reset or move selects the first item. For
            // example, selecting index 5 and then appending an item leaves index 0 selected.
            if (ResetSelectedIndexOnChanges)
            {
                SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Wires the mouse, size and scroll handlers and creates both timers. Text search is
        /// disabled so that typing does not change the selection. IsScrollViewerValid starts false,
        /// so the first ScrollViewer read performs the tree walk.
        /// </summary>
        public ScrollableListBox()
        {
            PreviewMouseDown += ScrollableListBox_PreviewMouseDown;
            SizeChanged += OnSizeChanged;

            ScrollChanged += OnScrollChanged;

            IsScrollViewerValid = false;
            IsTextSearchEnabled = false;

            autoHideButtonToTopTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(AutoHideSecInterval) };
            autoHideButtonToTopTimer.Tick += OnAutoHideButtonToTopTimerTick;

            autoHideButtonToBottomTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(AutoHideSecInterval) };
            autoHideButtonToBottomTimer.Tick += OnAutoHideButtonToBottomTimerTick;

            // Unloaded stops and drops the timers. Loaded recreates them only if Dispose ran, so
            // the first Loaded keeps the timers built here.
            Unloaded += (_, _) => Dispose();
            Loaded += (_, _) => RestoreTimersAfterDispose();
        }

        /// <summary>
        /// Calls Dispose, which returns at once if Unloaded already ran it.
        /// </summary>
        ~ScrollableListBox()
        {
            Dispose();
        }

        /// <summary>
        /// Hides the top button once the interval ends. Stopping the timer makes it fire once per
        /// start; the bottom handler below works the same way.
        /// </summary>
        private void OnAutoHideButtonToTopTimerTick(object sender, EventArgs e)
        {
            ShowOnTopButton = false;
            autoHideButtonToTopTimer.Stop();
        }

        private void OnAutoHideButtonToBottomTimerTick(object sender, EventArgs e)
        {
            ShowOnBottomButton = false;
            autoHideButtonToBottomTimer.Stop();
        }

        /// <summary>
        /// A size change can alter the viewport without any scrolling, so the flags are recomputed
        /// from the viewer's current values. Until a ScrollViewer is found, the flags keep their
        /// last values.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ScrollViewer == null)
            {
                return;
            }

            // re-evaluate scroll availability
            UpdateCanVerticalScroll(ScrollViewer.VerticalOffset, ScrollViewer.ExtentHeight, ScrollViewer.ViewportHeight);
            UpdateCanHorizontalScroll(ScrollViewer.HorizontalOffset, ScrollViewer.ExtentWidth, ScrollViewer.ViewportWidth);
        }

        /// <summary>
        /// Ignores scroll events raised by any ScrollViewer other than this list's own, such as one
        /// inside an item template. Without this check, another viewer's offsets would overwrite
        /// the flags.
        /// </summary>
        private static void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var listbox = (ScrollableListBox) sender;
            if (!ReferenceEquals(e.OriginalSource, listbox.ScrollViewer))
            {
                return;
            }

            // re-evaluate scroll availability
            listbox.UpdateCanVerticalScroll(e.VerticalOffset, e.ExtentHeight, e.ViewportHeight);
            listbox.UpdateCanHorizontalScroll(e.HorizontalOffset, e.ExtentWidth, e.ViewportWidth);
        }

        /// <summary>
        /// Up is possible when the offset is above 0. Down is possible when the offset is below the
        /// largest offset, which is extent minus viewport clamped at 0. Example: offset 0, extent
        /// 500 and viewport 200 give up false, down true (0 &lt; 300) and vertical true. With
        /// extent 150 and viewport 200 the limit clamps to 0, so both flags and the combined flag
        /// are false. The method is virtual so a subclass can change the rule.
        /// </summary>
        protected virtual void UpdateCanVerticalScroll(double verticalOffset, double extentHeight, double viewportHeight)
        {
            bool canScrollUp = DoubleUtil.GreaterThan(verticalOffset, 0);
            bool canScrollDown = DoubleUtil.LessThan(verticalOffset, Math.Max(0, extentHeight - viewportHeight));

            CanScrollUp = canScrollUp;
            CanScrollDown = canScrollDown;
            CanVerticalScroll = canScrollUp || canScrollDown;
        }

        /// <summary>
        /// Uses the same rule across. Left is possible when the offset is above 0, and right when
        /// the offset is below max(0, extentWidth - viewportWidth). Example: offset 300, extent 500
        /// and viewport 200 give left true and right false (300 is not below 300).
        /// </summary>
        private void UpdateCanHorizontalScroll(double horizontalOffset, double extentWidth, double viewportWidth)
        {
            bool canScrollLeft = DoubleUtil.GreaterThan(horizontalOffset, 0);
            bool canScrollRight = DoubleUtil.LessThan(horizontalOffset, Math.Max(0, extentWidth - viewportWidth));

            CanScrollLeft = canScrollLeft;
            CanScrollRight = canScrollRight;
            CanHorizontalScroll = canScrollLeft || canScrollRight;
        }

        /// <summary>
        /// When true, PreviewMouseDown marks every press outside the vertical and horizontal scroll
        /// bars as handled. Ordinary handlers further along the route, including those on items,
        /// then do not receive the press.
        /// </summary>
        public bool HandleEvents { get; set; }

        #region accomodate for lack of ItemsHost notifications

        // WPF does not notify us when an items presenter gets the
        // IsItemsHost property set, nor does it tell us when a template
        // changes in a way that might render us unreachable except
        // through the visual tree. However, we do get these two events:
        //   - OnTemplateChanged, for which we can't do anything until
        //     later, when the template has been applied.
        //   - The MeasureOverride invocation, at which point we can be
        //     sure the template has been applied.

        private bool IsScrollViewerValid { get; set; }

        #endregion

        #region internal view model properties

        /// <summary>
        /// Reading the property first resolves a pending lookup, so the read may walk the visual
        /// tree and write the read-only value. It returns null while no host panel is known or no
        /// ScrollViewer lies between the panel and this list box.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get
            {
                EnsureScrollViewerValid();
                return (ScrollViewer)GetValue(ScrollViewerProperty);
            }
        }

        public Panel ItemsHostPanel
        {
            get { return (Panel) GetValue(ItemsHostPanelProperty); }
            set
            {
                // Assigning the same panel again returns here, so handlers are not attached twice
                // to one panel.
                if (ItemsHostPanel == value)
                {
                    return;
                }

                SetValue(ItemsHostPanelPropertyKey, value);
                // Forces the next ScrollViewer read to walk up from the new panel.
                IsScrollViewerValid = false;
                // The flag is read now, not on each resize. The lambda stays attached to this
                // panel and sets SelectedIndex to 0 on every later size change of it.
                if (ResetSelectedIndexOnChanges)
                {
                    ItemsHostPanel.SizeChanged += (_, _) => SelectedIndex = 0;
                }

                // Only a VirtualizingWrapPanel is hooked for LineMoved, so for any other panel
                // type this setting has no effect.
                if (ChangeIndexOnLineMove)
                {
                    var virtualizingWrapPanel = ItemsHostPanel as VirtualizingWrapPanel;
                    if (virtualizingWrapPanel != null)
                    {
                        virtualizingWrapPanel.LineMoved += VirtualizingWrapPanel_LineMoved;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selection by lineMoved times ItemVerticalCount and clamps the result to the
        /// list. Example: with ItemVerticalCount 3, lineMoved 2, index 4 and 8 items, 4 + 6 = 10 is
        /// at least 8, so the index becomes 7. With lineMoved -1 from index 2, the sum is -1, which
        /// is not above 0, so the index becomes 0. A sum of exactly 0 also takes the last branch.
        /// </summary>
        private void VirtualizingWrapPanel_LineMoved(object sender, Int32 lineMoved)
        {
            int sels = lineMoved * ItemVerticalCount;
            if (SelectedIndex + sels >= Items.Count)
            {
                SelectedIndex = Items.Count - 1;
            }
            else if (SelectedIndex + sels > 0)
            {
                SelectedIndex += sels;
            }
            else
            {
                SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Finds the vertical bar by the shape of the template. The ScrollViewer's first visual
        /// child must be a Grid with at least two children, and the second child is taken if it is
        /// a ScrollBar; any other template yields null. PreviewMouseDown checks ScrollViewer for
        /// null before reading this property.
        /// </summary>
        private ScrollBar VerticalScrollBar
        {
            get
            {
                if (VisualTreeHelper.GetChildrenCount(ScrollViewer) == 0)
                {
                    return null;
                }
                var templatedBorder = VisualTreeHelper.GetChild(ScrollViewer, 0) as Grid;
                if (templatedBorder == null || VisualTreeHelper.GetChildrenCount(templatedBorder) < 2)
                {
                    return null;
                }

                return VisualTreeHelper.GetChild(templatedBorder, 1) as ScrollBar;
            }
        }

        /// <summary>
        /// Applies the same Grid checks as VerticalScrollBar, then looks the bar up by template
        /// part name. It returns null when the template has no part of that name or the part is not
        /// a ScrollBar.
        /// </summary>
        private ScrollBar HorizontalScrollBar
        {
            get
            {
                if (VisualTreeHelper.GetChildrenCount(ScrollViewer) == 0)
                {
                    return null;
                }
                var templatedBorder = VisualTreeHelper.GetChild(ScrollViewer, 0) as Grid;
                if (templatedBorder == null || VisualTreeHelper.GetChildrenCount(templatedBorder) < 2)
                {
                    return null;
                }

                return ScrollViewer.Template?.FindName("PART_HorizontalScrollBar", ScrollViewer) as ScrollBar;
            }
        }

        #endregion

        #region exposed methods

        /// <summary>
        /// Does nothing while no ScrollViewer has been found; ScrollToBottom below behaves the same
        /// way.
        /// </summary>
        public void ScrollToTop()
        {
            ScrollViewer?.ScrollToTop();
        }

        public void ScrollToBottom()
        {
            ScrollViewer?.ScrollToBottom();
        }

        /// <summary>
        /// After the base class updates the selection, single-selection mode brings the new item
        /// into view. This includes the index changes made elsewhere in this class. Multiple and
        /// extended modes leave the scroll position alone.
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
        /// Callable variant that skips the call when nothing is selected.
        /// </summary>
        public void ScrollToSelectedItem()
        {
            if (SelectionMode == SelectionMode.Single && SelectedItem != null)
            {
                ScrollIntoView(SelectedItem);
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Because the checks are nested, the press is left alone only when the pointer is over a
        /// found vertical or horizontal bar. With no ScrollViewer, every press counts as outside
        /// the bars.
        /// </summary>
        private void ScrollableListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // User Scroll Bar
            // I'm not sure why I need to check if scrollviewer isn't null,
            // but to be safe we're going to check before accessing.
            if (ScrollViewer == null || VerticalScrollBar == null || !VerticalScrollBar.IsMouseOver)
            {
                // Horizontal
                if (ScrollViewer == null || HorizontalScrollBar == null || !HorizontalScrollBar.IsMouseOver)
                {
                    if (HandleEvents)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        #endregion

        #region protected method overrides

        /// <summary>
        /// A new template can move or replace the ScrollViewer and the host panel, so both cached
        /// values are dropped. They are found again once the panel of the new template reports
        /// itself.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
            InvalidateScrollViewer();
        }

        /// <summary>
        /// Clearing through the keys bypasses the ItemsHostPanel setter, so no handlers are
        /// attached here.
        /// </summary>
        private void InvalidateScrollViewer()
        {
            this.ClearValue(ScrollViewerPropertyKey);
            this.ClearValue(ItemsHostPanelPropertyKey);
            IsScrollViewerValid = false;
        }

        /// <summary>
        /// Resolving here, after the base pass, sets the read-only ScrollViewer value during layout
        /// even if no code reads the property.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            EnsureScrollViewerValid();
            return size;
        }

        /// <summary>
        /// Caches the lookup result even when it is null. The walk then does not run again until
        /// InvalidateScrollViewer or a new host panel resets the flag.
        /// </summary>
        private void EnsureScrollViewerValid()
        {
            if (!IsScrollViewerValid)
            {
                SetValue(ScrollViewerPropertyKey, GetScrollViewer());
                IsScrollViewerValid = true;
            }
        }

        /// <summary>
        /// Walks parents from the host panel toward this list box and returns the nearest ancestor
        /// whose type is exactly ScrollViewer, so a subclass of ScrollViewer is passed over.
        /// Reaching this control or the tree root without a match returns null.
        /// </summary>
        private ScrollViewer GetScrollViewer()
        {
            var itemsHost = ItemsHostPanel;
            if (itemsHost == null) return null;
            for (var p = itemsHost as DependencyObject; p != this && p != null; p = VisualTreeHelper.GetParent(p))
            {
                if (p.GetType() == typeof(ScrollViewer)) return (ScrollViewer) p;
            }

            return null;
        }

        #endregion

        #region OnPartChanged

        /// <summary>
        /// Moves the line-up Click handler and the IsEnabled binding from the old button to the new
        /// one, so the new button is enabled exactly while CanScrollUp is true. The down, page,
        /// left and right variants below follow the same pattern with their own flags. The page-up
        /// button also follows CanScrollUp.
        /// </summary>
        private void OnScrollUpElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollUp;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollUp));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollUp;
            }
        }

        private void OnScrollDownElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollDown;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollDown));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollDown;
            }
        }

        private void OnScrollPageUpElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageUp;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollUp));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollPageUp;
            }
        }

        private void OnScrollPageDownElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageDown;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollDown));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollPageDown;
            }
        }

        /// <summary>
        /// Static callback registered with the property. A value that is not a RepeatButton becomes
        /// null, so it is neither unwired nor wired. The other static callbacks below do the same
        /// for their parts.
        /// </summary>
        private static void OnScrollUpElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollUpElementChanged(oldElement, newElement);
        }

        private static void OnScrollDownElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollDownElementChanged(oldElement, newElement);
        }

        private static void OnScrollPageUpElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollPageUpElementChanged(oldElement, newElement);
        }

        private static void OnScrollPageDownElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollPageDownElementChanged(oldElement, newElement);
        }

        private static void OnScrollToTopChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox)d).OnScrollToTopElementChanged(oldElement, newElement);
        }

        private static void OnScrollToBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollToBottomElementChanged(oldElement, newElement);
        }

        /// <summary>
        /// Top and bottom buttons get only a Click handler; no IsEnabled binding is set for them
        /// here.
        /// </summary>
        private void OnScrollToTopElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollToTop;
            }

            if (newElement != null)
            {
                newElement.Click += ScrollToTop;
            }
        }

        private void OnScrollToBottomElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollToBottom;
            }

            if (newElement != null)
            {
                newElement.Click += ScrollToBottom;
            }
        }

        private void OnScrollLeftElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollLeft;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollLeft));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollLeft;
            }
        }

        private void OnScrollRightElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollRight;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollRight));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollRight;
            }
        }

        private void OnScrollPageLeftElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageLeft;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollLeft));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollPageLeft;
            }
        }

        private void OnScrollPageRightElementChanged(RepeatButton oldElement, RepeatButton newElement)
        {
            if (oldElement != null)
            {
                oldElement.Click -= ScrollPageRight;
                BindingOperations.ClearBinding(oldElement, IsEnabledProperty);
            }

            if (newElement != null)
            {
                var isEnabledBinding = CreateBinding(nameof(CanScrollRight));
                BindingOperations.SetBinding(newElement, IsEnabledProperty, isEnabledBinding);

                newElement.Click += ScrollPageRight;
            }
        }

        private static void OnScrollLeftElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollLeftElementChanged(oldElement, newElement);
        }

        private static void OnScrollRightElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollRightElementChanged(oldElement, newElement);
        }

        private static void OnScrollPageLeftElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollPageLeftElementChanged(oldElement, newElement);
        }

        private static void OnScrollPageRightElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldElement = args.OldValue as RepeatButton;
            var newElement = args.NewValue as RepeatButton;

            ((ScrollableListBox) d).OnScrollPageRightElementChanged(oldElement, newElement);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Scrolls one line up. When a to-top button exists, it raises ShowOnTopButton, whose
        /// callback starts the top timer. It then lowers ShowOnBottomButton; if that flag was set,
        /// its callback refreshes the top button's binding.
        /// </summary>
        void ScrollUp(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.LineUp();
            if (ScrollToTopElement == null) return;
            ShowOnTopButton = true;
            ShowOnBottomButton = false;
        }

        /// <summary>
        /// Mirrors ScrollUp: it raises ShowOnBottomButton first, then lowers ShowOnTopButton. A
        /// callback runs only when a flag actually changes, so repeated clicks while the bottom
        /// flag is already true do not restart its timer.
        /// </summary>
        void ScrollDown(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.LineDown();
            if (ScrollToBottomElement == null) return;
            ShowOnBottomButton = true;
            ShowOnTopButton = false;
        }

        /// <summary>
        /// Refreshes the button's IsEnabled binding and restarts the timer; calling Stop before
        /// Start makes the full interval count from now. It returns without effect after Dispose,
        /// when no matching button is set, or when the timer is null.
        /// </summary>
        private void ShowButtonsTemporarily(RepeatButton repeatButton, DispatcherTimer timer)
        {
            if (disposed || timer == null || repeatButton == null)
            {
                return;
            }

            UpdateIsEnabledBinding(repeatButton);
            timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// The page and horizontal handlers only scroll and never touch the show flags. Each does
        /// nothing while no ScrollViewer is found.
        /// </summary>
        void ScrollPageUp(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.PageUp();
        }

        void ScrollToTop(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.ScrollToTop();
        }

        void ScrollToBottom(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.ScrollToBottom();
        }

        void ScrollPageDown(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.PageDown();
        }

        void ScrollLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.LineLeft();
        }

        void ScrollRight(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.LineRight();
        }

        void ScrollPageLeft(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.PageLeft();
        }

        void ScrollPageRight(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollViewer?.PageRight();
        }

        #endregion

        #region Private Methods

        // This is necessary to listen to IsItemsHost because the property
        // has the default value of false.
        internal static void OnIsItemsHostPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnIsItemsHostChanged((Panel) d);
        }

        // This is where all of the real work happens in this class. This
        // logic determines if the panel is actually the ItemsHost for the
        // owning ItemsControl. If it is then we make sure the ItemsControl
        // is aware of this.
        private static void OnIsItemsHostChanged(Panel panel)
        {
            // Panels owned by a plain ItemsControl, or by no owner, are ignored.
            if (ItemsControl.GetItemsOwner(panel) is not IItemsControl itemsControl)
            {
                return;
            }

            System.Windows.Controls.Primitives.IItemContainerGenerator generator = itemsControl.ItemContainerGenerator;
            // The panel is accepted only if the owner's generator returns itself for this panel. A
            // panel that hosts a group's items gets a different generator and is skipped, so only
            // the top-level host becomes ItemsHostPanel.
            if (generator != null && ReferenceEquals(generator, generator.GetItemContainerGeneratorForPanel(panel)))
            {
                itemsControl.ItemsHostPanel = panel;
            }
        }

        /// <summary>
        /// The count reported by a VirtualizingWrapPanel host, or 0 for any other host.
        /// </summary>
        private int ItemVerticalCount
        {
            get
            {
                var virtualPanel = ItemsHostPanel as VirtualizingWrapPanel;
                if (virtualPanel != null)
                {
                    return virtualPanel.ItemVerticalCount;
                }
                else return 0;
            }
        }

        /// <summary>
        /// Builds a one-way binding to a property of this list box, so the part buttons follow the
        /// read-only flags.
        /// </summary>
        private Binding CreateBinding(string path)
        {
            return new Binding(path) { Source = this, Mode = BindingMode.OneWay };
        }

        /// <summary>
        /// When the flag turns true, starts the top auto-hide timer. When it turns false, refreshes
        /// the bottom button's IsEnabled binding instead. OnShowOnBottomChanged mirrors this with
        /// the roles swapped.
        /// </summary>
        private static void OnShowOnTopChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listBox = (ScrollableListBox)d;
            var value = e.NewValue;

            if (value is bool b && b)
            {
                listBox.ShowButtonsTemporarily(listBox.ScrollToTopElement, listBox.autoHideButtonToTopTimer);
            }
            else
            {
                UpdateIsEnabledBinding(listBox.ScrollToBottomElement);
            }
        }

        private static void OnShowOnBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listBox = (ScrollableListBox)d;
            var value = e.NewValue;

            if (value is bool b && b)
            {
                listBox.ShowButtonsTemporarily(listBox.ScrollToBottomElement, listBox.autoHideButtonToBottomTimer);
            }
            else
            {
                UpdateIsEnabledBinding(listBox.ScrollToTopElement);
            }
        }

        /// <summary>
        /// Pushes the current source value into the button's IsEnabled binding, if it has one, and
        /// then requests a redraw. A null button is ignored.
        /// </summary>
        private static void UpdateIsEnabledBinding(RepeatButton repeatButton)
        {
            if (repeatButton == null)
            {
                return;
            }

            BindingOperations.GetBindingExpression(repeatButton, IsEnabledProperty)?.UpdateTarget();
            repeatButton.InvalidateVisual();
        }

        #endregion

        #region Dispose pattern implementation

        public void Dispose()
        {
            // The disposed flag makes this idempotent, which matters because Unloaded calls it.
            // After disposal ShowButtonsTemporarily returns early until Loaded recreates the
            // timers.
            if (disposed)
            {
                return;
            }

            // Each timer is unsubscribed before its reference is dropped, so the old timer no
            // longer calls back into this control.
            autoHideButtonToTopTimer.Stop();
            autoHideButtonToTopTimer.Tick -= OnAutoHideButtonToTopTimerTick;
            autoHideButtonToTopTimer = null;

            autoHideButtonToBottomTimer.Stop();
            autoHideButtonToBottomTimer.Tick -= OnAutoHideButtonToBottomTimerTick;
            autoHideButtonToBottomTimer = null;

            disposed = true;
        }

        /// <summary>
        /// Loaded handler. It does nothing unless Dispose ran; otherwise it rebuilds both timers. A
        /// flag still true from before Unloaded gets its timer started again, so that button hides
        /// one full interval after the control reappears.
        /// </summary>
        private void RestoreTimersAfterDispose()
        {
            if (!disposed)
            {
                return;
            }

            autoHideButtonToTopTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(AutoHideSecInterval) };
            autoHideButtonToTopTimer.Tick += OnAutoHideButtonToTopTimerTick;

            autoHideButtonToBottomTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(AutoHideSecInterval) };
            autoHideButtonToBottomTimer.Tick += OnAutoHideButtonToBottomTimerTick;

            disposed = false;

            if (ShowOnTopButton)
            {
                autoHideButtonToTopTimer.Start();
            }

            if (ShowOnBottomButton)
            {
                autoHideButtonToBottomTimer.Start();
            }
        }

        #endregion Dispose pattern implementation

        #region public properties

        public RepeatButton ScrollUpElement
        {
            get { return (RepeatButton)GetValue(ScrollUpElementProperty); }
            set { SetValue(ScrollUpElementProperty, value); }
        }

        public RepeatButton ScrollDownElement
        {
            get { return (RepeatButton)GetValue(ScrollDownElementProperty); }
            set { SetValue(ScrollDownElementProperty, value); }
        }

        public RepeatButton ScrollPageUpElement
        {
            get { return (RepeatButton)GetValue(ScrollPageUpElementProperty); }
            set { SetValue(ScrollPageUpElementProperty, value); }
        }

        public RepeatButton ScrollPageDownElement
        {
            get { return (RepeatButton)GetValue(ScrollPageDownElementProperty); }
            set { SetValue(ScrollPageDownElementProperty, value); }
        }

        public RepeatButton ScrollToTopElement
        {
            get { return (RepeatButton) GetValue(ScrollToTopProperty); }
            set { SetValue(ScrollToTopProperty, value); }
        }

        public RepeatButton ScrollToBottomElement
        {
            get { return (RepeatButton) GetValue(ScrollToBottomProperty); }
            set { SetValue(ScrollToBottomProperty, value); }
        }

        public RepeatButton ScrollLeftElement
        {
            get { return (RepeatButton)GetValue(ScrollLeftElementProperty); }
            set { SetValue(ScrollLeftElementProperty, value); }
        }

        public RepeatButton ScrollRightElement
        {
            get { return (RepeatButton)GetValue(ScrollRightElementProperty); }
            set { SetValue(ScrollRightElementProperty, value); }
        }

        public RepeatButton ScrollPageLeftElement
        {
            get { return (RepeatButton)GetValue(ScrollPageLeftElementProperty); }
            set { SetValue(ScrollPageLeftElementProperty, value); }
        }

        public RepeatButton ScrollPageRightElement
        {
            get { return (RepeatButton)GetValue(ScrollPageRightElementProperty); }
            set { SetValue(ScrollPageRightElementProperty, value); }
        }

        /// <summary>
        /// The setters write through the protected keys, and the getters return the values last
        /// computed by UpdateCanVerticalScroll or UpdateCanHorizontalScroll.
        /// </summary>
        public bool CanScrollUp
        {
            get { return (bool) GetValue(CanScrollUpProperty); }
            protected set { SetValue(CanScrollUpPropertyKey, value.ToBoxedBool()); }
        }

        public bool CanScrollDown
        {
            get { return (bool) GetValue(CanScrollDownProperty); }
            protected set { SetValue(CanScrollDownPropertyKey, value.ToBoxedBool()); }
        }

        public bool CanVerticalScroll
        {
            get { return (bool) GetValue(CanVerticalScrollProperty); }
            protected set { SetValue(CanVerticalScrollPropertyKey, value.ToBoxedBool()); }
        }

        public bool CanScrollLeft
        {
            get { return (bool)GetValue(CanScrollLeftProperty); }
            protected set { SetValue(CanScrollLeftPropertyKey, value.ToBoxedBool()); }
        }

        public bool CanScrollRight
        {
            get { return (bool)GetValue(CanScrollRightProperty); }
            protected set { SetValue(CanScrollRightPropertyKey, value.ToBoxedBool()); }
        }

        public bool CanHorizontalScroll
        {
            get { return (bool) GetValue(CanHorizontalScrollProperty); }
            protected set { SetValue(CanHorizontalScrollPropertyKey, value.ToBoxedBool()); }
        }

        public bool ChangeIndexOnLineMove
        {
            get { return (bool)GetValue(ChangeIndexOnLineMoveProperty); }
            set { SetValue(ChangeIndexOnLineMoveProperty, value); }
        }

        /// <summary>
        /// The timer logic runs in the change callback, not in this setter, so a subclass that sets
        /// the flag gets the same auto-hide.
        /// </summary>
        public bool ShowOnTopButton
        {
            get { return (bool)GetValue(ShowOnTopProperty); }
            protected set { SetValue(ShowOnTopProperty, value.ToBoxedBool()); }
        }

        public bool ShowOnBottomButton
        {
            get { return (bool)GetValue(ShowOnBottomProperty); }
            protected set { SetValue(ShowOnBottomProperty, value.ToBoxedBool()); }
        }

        public bool ResetSelectedIndexOnChanges
        {
            get { return (bool)GetValue(ResetSelectedIndexOnChangesProperty); }
            set { SetValue(ResetSelectedIndexOnChangesProperty, value); }
        }


        #endregion
    }
}
