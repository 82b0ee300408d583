/*
 * Lets the user scroll a ScrollViewer by pressing the left mouse button and dragging. A press
 * records a ScrollStrategy for the active axis and a deferred selection action. Moves past the
 * threshold capture the mouse and set the offset relative to the press point. On release, the
 * selection runs if nothing scrolled, and the state is then cleared. A press on an item container
 * of the viewer's scroll host is marked handled so the item does not react at once; for a ListBox,
 * the click is replayed on release.
 */
namespace IxteMex.Common.Ui.Behaviors
{
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using IxteMex.Common.Ui.AttachedServices;
    using IxteMex.Common.Ui.CustomControls;
    using Brarovo.Framework.Common.Helpers;
    using Brarovo.Framework.UI.Common;

    public sealed class DragScrollBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Distance, in device-independent units along the scroll axis, the pointer must move from
        /// the press point before the mouse is captured; smaller moves still count as a click.
        /// </summary>
        private const double Threshold = 10;

        /// <summary>
        /// A non-null value means a press is in progress; it pairs the scroll arithmetic with the
        /// selection to replay if the press ends without scrolling.
        /// </summary>
        private (ScrollStrategy scrollStrategy, System.Action doSelection)? scrollStrategyAndScrollAction;

        /// <summary>
        /// Change callback for a boolean property: true adds a new behavior, false removes the
        /// existing one, and Single throws unless exactly one is present.
        /// </summary>
        public static void OnAllowDragScrollingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
                Interaction.GetBehaviors(d).Add(new DragScrollBehavior());
            else
                Interaction.GetBehaviors(d).Remove(Interaction.GetBehaviors(d).OfType<DragScrollBehavior>().Single());
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Preview (tunneling) events reach the ScrollViewer before its content, so the press
            // can be inspected and marked handled before the items see it.
            this.AssociatedObject.PreviewMouseLeftButtonDown += ScrollViewer_PreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseMove += ScrollViewer_PreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonUp += ScrollViewer_PreviewMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewMouseLeftButtonDown -= ScrollViewer_PreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseMove -= ScrollViewer_PreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonUp -= ScrollViewer_PreviewMouseLeftButtonUp;
        }

        private static ItemsControl GetScrollHost(ScrollViewer scrollViewer)
        {
            var parent = scrollViewer.GetParent<ItemsControl>();
            // The parent counts only if its non-public ScrollHost is this exact viewer; otherwise
            // null is returned, which later keeps the press unhandled.
            return parent is not null && // ScrollViewer может совершенно не иметь родительского ItemsControl
                ReflectionHelper.GetProperty(parent, "ScrollHost", BindingFlags.Instance | BindingFlags.NonPublic) == scrollViewer ? parent : null;
        }

        /// <summary>
        /// The flag is true only when the press landed on an item container; a container returned
        /// with false is merely the first visible one, used to size scroll steps.
        /// </summary>
        private static (FrameworkElement containter, bool hasContainer) GetContainer(ItemsControl itemsControl, Point mouseStartPosition)
        {
            if (itemsControl is null ||
                itemsControl.Items.IsEmpty)
                return (null, false); // в скроллируемой области не должно быть элементов

            // Non-ListBox controls match ContentPresenter but skip the viewer's own
            // ScrollContentPresenter, which wraps all items and would otherwise match first.
            var container =
                itemsControl is ListBox ?
                TryGetContainerByMouse(itemsControl, mouseStartPosition, x => x is ListBoxItem) :
                TryGetContainerByMouse(itemsControl, mouseStartPosition, x => x is ContentPresenter cp && cp is not ScrollContentPresenter);
            if (container is not null)
                return (container, true);

            // визуальный контейнер для округления и подгонки - видимый элемент из контейнер ListBoxItem-а первого элемента
            container =
                itemsControl is ListBox ?
                itemsControl.FindChild<ListBoxItem, bool>(UIElement.IsVisibleProperty, true) :
                itemsControl.FindChild<ContentPresenter, bool>(UIElement.IsVisibleProperty, true);
            return container is not null ? (container, false) : (null, false);
        }

        private static FrameworkElement TryGetContainerByMouse(ItemsControl root, Point mouseStartPosition, System.Func<FrameworkElement, bool> doCheck)
        {
            FrameworkElement container = null;
            // The filter sees each visual before its children, so the outermost element passing
            // doCheck wins, and Stop ends the whole walk.
            VisualTreeHelper.HitTest(root,
                x =>
                {
                    if (x is FrameworkElement fe && doCheck.Invoke(fe))
                    {
                        container = fe;
                        return HitTestFilterBehavior.Stop;
                    }

                    return HitTestFilterBehavior.Continue;
                },
                _ => container is null ? HitTestResultBehavior.Continue : HitTestResultBehavior.Stop,
                new PointHitTestParameters(mouseStartPosition));
            return container;
        }

        private void ScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var mouseStartPosition = e.GetPosition(this.AssociatedObject);

            // поиск кнопки, на котороую нажали
            var hit = new PointHitTestParameters(mouseStartPosition);

            // если нажали на кнопку — начинать драг не нужно
            var preventDrag = false;
            // если нажали на элемент, или его предка, помеченными, чтобы пропускать следующую обработку — не нужно запускать
            var skipHandling = false;

            VisualTreeHelper.HitTest(
                this.AssociatedObject,
                vh =>
                {
                    // A nested ScrollViewer, or a visible button that clicks on press, ends the
                    // walk and cancels dragging for this press.
                    if (vh != this.AssociatedObject && (vh is ScrollViewer || vh is ButtonBase { ClickMode: ClickMode.Press, IsVisible: true }))
                    {
                        preventDrag = true;
                        return HitTestFilterBehavior.Stop;
                    }

                    // Any other button, or an element flagged through AdditionalProps anywhere on
                    // the path (|= keeps earlier hits), still allows dragging but keeps the press
                    // unhandled, so that element gets its mouse down.
                    skipHandling |= vh is ButtonBase || vh is FrameworkElement element && AdditionalProps.GetPreventDragScrolClickHandling(element);
                    return HitTestFilterBehavior.Continue;
                },
                result => HitTestResultBehavior.Continue,
                hit);

            if (preventDrag)
            {
                this.ResetDragState();
                return;
            }

            var scrollHost = GetScrollHost(this.AssociatedObject);
            var (container, hasContainer) = GetContainer(scrollHost, mouseStartPosition);
            // Handled only for a press on an item container of this viewer's scroll host;
            // swallowing it stops the item from selecting itself before it is known whether the
            // press becomes a drag.
            var handled = hasContainer && scrollHost is not null && !skipHandling;
            e.Handled = handled;

            // With the vertical bar disabled the drag scrolls horizontally, otherwise vertically;
            // the step size is the container's extent on that axis, or 0 when there is none, which
            // forces pixel units.
            var scrollStrategy =
                this.AssociatedObject.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled ?
                ScrollStrategy.CreateHorizontal(container?.ActualWidth ?? 0, this.AssociatedObject, mouseStartPosition) :
                ScrollStrategy.CreateVertical(container?.ActualHeight ?? 0, this.AssociatedObject, mouseStartPosition);

            // Установка SelectedItem. Если зажали кнопку мыши а после перестали двигать мышью - нужно выделить SelectedItem
            this.scrollStrategyAndScrollAction = (scrollStrategy, () => DoListBoxSelection(scrollHost, container, handled));
        }

        /// <summary>
        /// Replays the swallowed click through ListBox's non-public NotifyListItemClicked; it does
        /// nothing when the press was unhandled, the host or container has another type, or the
        /// method is not found.
        /// </summary>
        private static void DoListBoxSelection(ItemsControl scrollHost, FrameworkElement container, bool handled)
        {
            if (!handled || scrollHost is not ListBox listBox || container is not ListBoxItem listBoxItem)
                return;

            typeof(ListBox)
                .GetMethod("NotifyListItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                ?.Invoke(listBox, new object[] { listBoxItem, MouseButton.Left });
        }

        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.scrollStrategyAndScrollAction is null)
                return;
            
            var (scrollStrategy, _) = this.scrollStrategyAndScrollAction.Value;
            // Delta is measured from the press point, not from the previous move, so each move
            // sets an absolute offset.
            var delta = scrollStrategy.GetScrollDelta(e.GetPosition(this.AssociatedObject));
            
            if (!this.AssociatedObject.IsMouseCaptured)
            {
                // Before capture, jitter is ignored: with the press at Y 200, a move to 194 gives
                // delta 6 and returns, while 188 gives 12 and starts the drag; once captured,
                // every move scrolls.
                if (System.Math.Abs(delta) < Threshold)
                    return;
                this.AssociatedObject.CaptureMouse();
            }
            if (!this.AssociatedObject.IsMouseCaptured)
                return;

            scrollStrategy.DoScroll(delta);
        }

        private void ScrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The selection runs only when a press was recorded and its strategy never changed the
            // offset; a null state is skipped.
            if (this.scrollStrategyAndScrollAction?.scrollStrategy.IsScrolled == false)
                this.scrollStrategyAndScrollAction?.doSelection();

            // Стого говоря, здесь несботИт ResetDragState, т.к. какой-то другой элемент внутри может его перехватить
            // из-за этого у всех других элементов scrollStrategyAndScrollAction не сбросится
            // поэтому нужно сбрасывать жёстко.
            this.ResetDragState();
        }

        public void ResetDragState()
        {
            this.scrollStrategyAndScrollAction = null;
            if (this.AssociatedObject.IsMouseCaptured)
                this.AssociatedObject.ReleaseMouseCapture();
        }

        /// <summary>
        /// Captures the axis-specific press position and offset, and turns a pointer delta into the
        /// target offset start plus delta, in pixel or item units.
        /// </summary>
        private sealed class ScrollStrategy
        {
            private readonly double itemSize;
            private readonly ScrollUnitMode scrollUnitMode;
            private readonly double mouseStartPosition;
            private readonly double scrollOffsetBeforeDrag;
            private readonly System.Action<double> scrollMethod;
            private readonly System.Func<Point, double> getCurrentMousePosition;

            /// <summary>
            /// Becomes true on the first call that actually changes the offset and never reverts;
            /// each press gets a new strategy.
            /// </summary>
            public bool IsScrolled { get; private set; }

            public static ScrollStrategy CreateVertical(double itemSize, ScrollViewer scrollViewer, Point mouseStartPosition)
            {
                var scrollUnitMode = GetIsScrollByItemMode(scrollViewer, itemSize, true);
                return new ScrollStrategy(
                    itemSize,
                    scrollUnitMode,
                    mouseStartPosition.Y,
                    scrollViewer.VerticalOffset,
                    scrollViewer.ScrollToVerticalOffset,
                    x => x.Y);
            }

            public static ScrollStrategy CreateHorizontal(double itemSize, ScrollViewer scrollViewer, Point mouseStartPosition)
            {
                var scrollUnitMode = GetIsScrollByItemMode(scrollViewer, itemSize, false);
                return new ScrollStrategy(
                    itemSize,
                    scrollUnitMode,
                    mouseStartPosition.X,
                    scrollViewer.HorizontalOffset,
                    scrollViewer.ScrollToHorizontalOffset,
                    x => x.X);
            }

            private ScrollStrategy(double itemSize, ScrollUnitMode scrollUnitMode, double mouseStartPosition, double scrollOffsetBeforeDrag, System.Action<double> scrollMethod, System.Func<Point, double> getCurrentMousePosition)
            {
                this.itemSize = itemSize;
                this.scrollUnitMode = scrollUnitMode;
                this.scrollMethod = scrollMethod;
                this.getCurrentMousePosition = getCurrentMousePosition;
                this.mouseStartPosition = mouseStartPosition;
                this.scrollOffsetBeforeDrag = scrollOffsetBeforeDrag;
            }

            /// <summary>
            /// The unit comes from the panel behind the viewer's non-public ScrollInfo. A
            /// vertically scrolling StackPanel, or a VirtualizingStackPanel whose IsPixelBased is
            /// false, counts offsets in items. A VirtualizingWrapPanel gets pixel steps rounded to
            /// whole items. Anything else, or an item size of 0 or less, uses pixels.
            /// </summary>
            private static ScrollUnitMode GetIsScrollByItemMode(ScrollViewer scrollViewer, double itemSize, bool isVertical)
            {
                if (itemSize <= 0)
                    return ScrollUnitMode.Pixel;

                return ReflectionHelper.GetProperty(scrollViewer, "ScrollInfo", BindingFlags.Instance | BindingFlags.NonPublic) switch
                {
                    StackPanel _ => isVertical ? ScrollUnitMode.Item : ScrollUnitMode.Pixel,
                    VirtualizingStackPanel vsp =>
                        ReflectionHelper.GetProperty(vsp, "IsPixelBased", BindingFlags.Instance | BindingFlags.NonPublic) is bool isPixelBased && !isPixelBased ?
                        ScrollUnitMode.Item :
                        ScrollUnitMode.Pixel,
                    VirtualizingWrapPanel _ => ScrollUnitMode.PixelRoundByItem, // скроллирование идёт по колонкам или строчкам - в зависимости от ориентации,
                    _ => ScrollUnitMode.Pixel,
                };
            }

            /// <summary>
            /// Start minus current: dragging the pointer up from Y 200 to 150 gives +50, raising
            /// the offset so the content follows the pointer.
            /// </summary>
            public double GetScrollDelta(Point currentMousePosition) => this.mouseStartPosition - this.getCurrentMousePosition(currentMousePosition);

            public void DoScroll(double delta)
            {
                // With item size 80, PixelRoundByItem turns 200 into 160 and -200 into -160 (%
                // keeps the sign), while 50 or exactly 80 give 0; Item with size 40 turns 50 into
                // ceil(1.25) = 2 and -50 into -1.
                delta = this.scrollUnitMode switch
                {
                    ScrollUnitMode.PixelRoundByItem => System.Math.Abs(delta) > this.itemSize ? delta - (delta % this.itemSize) : 0,
                    ScrollUnitMode.Item => System.Math.Ceiling(delta / this.itemSize),
                    _ => delta,
                };

                // A zero step leaves IsScrolled false, so a press that never moved a whole unit
                // still selects on release.
                if (delta == 0)
                    return;

                this.scrollMethod(this.scrollOffsetBeforeDrag + delta);
                this.IsScrolled = true;
            }

            private enum ScrollUnitMode
            {
                Pixel,
                PixelRoundByItem,
                Item,
            }
        }
    }
}
