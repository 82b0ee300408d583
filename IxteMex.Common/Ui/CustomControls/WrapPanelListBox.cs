/*
 * A list box that lays its items out in a wrapping grid sized by count: from its own actual size
 * and an approximate item width and height it works out how many items fit across and down, plus
 * the exact item size that fills the space. The items panel, a VirtualizingWrapPanel, binds to
 * those counts by searching up the tree for this control. Counts are recomputed when an
 * approximate size changes, through property callbacks, and when the control is resized, through
 * value-changed handlers that stay attached only while it is loaded. ItemHeight also sets the
 * thresholds for the scroll-up and scroll-down flags.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IxteMex.Common.Ui.CustomControls
{
  public sealed class WrapPanelListBox : ScrollableListBox 
  {
    /// <summary>
    /// Lower bound for each count, and the count used when no approximate item size is set, so the
    /// item size is never divided by zero.
    /// </summary>
    private const int MinimumItemCount = 1;
    /// <summary>
    /// Added to the ratio before rounding, so a count rounds up only when its fraction passes about
    /// three quarters, favouring fewer, larger items.
    /// </summary>
    private const double ApproxDelta = -0.25;

    /// <summary>
    /// Settable only inside this class, via UpdateVertical; the default of 1 matches
    /// MinimumItemCount.
    /// </summary>
    private static readonly DependencyPropertyKey ItemVerticalCountPropertyKey =
      DependencyProperty.RegisterReadOnly(
        "ItemVerticalCount", typeof(int), typeof(WrapPanelListBox),
        new UIPropertyMetadata(1));
    
    public static readonly DependencyProperty ItemVerticalCountProperty =
      ItemVerticalCountPropertyKey.DependencyProperty;

    public int ItemVerticalCount
    {
      get { return (int)GetValue(ItemVerticalCountProperty); }
      private set { SetValue(ItemVerticalCountPropertyKey, value); }
    }

    private static readonly DependencyPropertyKey ItemHorizontalCountPropertyKey =
      DependencyProperty.RegisterReadOnly(
        "ItemHorizontalCount", typeof(int), typeof(WrapPanelListBox),
        new UIPropertyMetadata(1));
    
    public static readonly DependencyProperty ItemHorizontalCountProperty =
      ItemHorizontalCountPropertyKey.DependencyProperty;

    public int ItemHorizontalCount
    {
      get { return (int)GetValue(ItemHorizontalCountProperty); }
      private set { SetValue(ItemHorizontalCountPropertyKey, value); }
    }

    /// <summary>
    /// Holds ActualWidth divided by ItemHorizontalCount; stays positive infinity until
    /// UpdateHorizontal first runs.
    /// </summary>
    private static readonly DependencyPropertyKey ItemWidthPropertyKey =
      DependencyProperty.RegisterReadOnly(
        "ItemWidth", typeof(double), typeof(WrapPanelListBox),
        new UIPropertyMetadata(double.PositiveInfinity));
    
    public static readonly DependencyProperty ItemWidthProperty =
      ItemWidthPropertyKey.DependencyProperty;

    public double ItemWidth
    {
      get { return (double)GetValue(ItemWidthProperty); }
      set { SetValue(ItemWidthPropertyKey, value); }
    }

    /// <summary>
    /// Holds ActualHeight divided by ItemVerticalCount; UpdateCanVerticalScroll uses half of it as
    /// the scroll threshold.
    /// </summary>
    private static readonly DependencyPropertyKey ItemHeightPropertyKey =
      DependencyProperty.RegisterReadOnly(
        "ItemHeight", typeof(double), typeof(WrapPanelListBox),
        new UIPropertyMetadata(double.PositiveInfinity));

    public static readonly DependencyProperty ItemHeightProperty =
      ItemHeightPropertyKey.DependencyProperty;

    public double ItemHeight
    {
      get { return (double)GetValue(ItemHeightProperty); }
      set { SetValue(ItemHeightPropertyKey, value); }
    }

    /// <summary>
    /// A change remeasures the control and, through the callback, recomputes ItemHorizontalCount
    /// and ItemWidth at once; the infinite default gives a single column.
    /// </summary>
    public static readonly DependencyProperty ApproxItemWidthProperty =
      DependencyProperty.Register(
        "ApproxItemWidth", typeof(double), typeof(WrapPanelListBox),
        new FrameworkPropertyMetadata(
          double.PositiveInfinity,
          FrameworkPropertyMetadataOptions.AffectsMeasure,
          OnApproxItemWidthPropertyChanged));

    public double ApproxItemWidth
    {
      get { return (double)GetValue(ApproxItemWidthProperty); }
      set { SetValue(ApproxItemWidthProperty, value); }
    }

    /// <summary>
    /// Vertical counterpart of ApproxItemWidth; the infinite default gives a single row.
    /// </summary>
    public static readonly DependencyProperty ApproxItemHeightProperty =
      DependencyProperty.Register(
        "ApproxItemHeight", typeof(double), typeof(WrapPanelListBox),
        new FrameworkPropertyMetadata(
          double.PositiveInfinity,
          FrameworkPropertyMetadataOptions.AffectsMeasure,
          OnApproxItemHeightPropertyChanged));

    public double ApproxItemHeight
    {
      get { return (double)GetValue(ApproxItemHeightProperty); }
      set { SetValue(ApproxItemHeightProperty, value); }
    }

    static WrapPanelListBox()
    {
      // Registers this type as an owner of the routed ScrollChanged event.
      ScrollViewer.ScrollChangedEvent.AddOwner(typeof(WrapPanelListBox));

      // Every instance gets the count-driven wrap panel unless its ItemsPanel is set explicitly.
      ItemsControl.ItemsPanelProperty.OverrideMetadata(
        typeof(WrapPanelListBox),
        new FrameworkPropertyMetadata(GetDefaultItemsPanelTemplate()));
    }

    /// <summary>
    /// Kept in fields so the same delegate instances can later be passed to RemoveValueChanged; a
    /// fresh lambda would not match and would stay registered.
    /// </summary>
    private readonly EventHandler actualHeightChangedHandler;
    private readonly EventHandler actualWidthChangedHandler;
    private bool sizeHandlersAttached;

    public WrapPanelListBox()
    {
      actualHeightChangedHandler = (_, __) => UpdateVertical(this, ApproxItemHeight);
      actualWidthChangedHandler = (_, __) => UpdateHorizontal(this, ApproxItemWidth);

      // ActualWidth and ActualHeight have no change callback here, so value-changed handlers
      // recompute the counts whenever the control is resized. They are removed while the
      // control is unloaded and added again when it is loaded.
      DependencyPropertyDescriptor descriptor =
        DependencyPropertyDescriptor.FromProperty(
          FrameworkElement.ActualHeightProperty,
          FrameworkElement.ActualHeightProperty.OwnerType);

      if (descriptor != null)
      {
        descriptor.AddValueChanged(
          this,
          actualHeightChangedHandler);
      }

      descriptor =
        DependencyPropertyDescriptor.FromProperty(
          FrameworkElement.ActualWidthProperty,
          FrameworkElement.ActualWidthProperty.OwnerType);

      if (descriptor != null)
      {
        descriptor.AddValueChanged(
          this,
          actualWidthChangedHandler);
      }

      // The handlers are already attached at this point, so the first Loaded does nothing; only a
      // Loaded that follows an Unloaded attaches them again.
      sizeHandlersAttached = true;
      Loaded += (_, __) => SetSizeHandlersAttached(true);
      Unloaded += (_, __) => SetSizeHandlersAttached(false);
    }

    private void SetSizeHandlersAttached(bool attach)
    {
      // Stops a repeated Loaded from registering the same handler twice, or a repeated Unloaded
      // from removing it twice.
      if (sizeHandlersAttached == attach)
        return;

      sizeHandlersAttached = attach;

      DependencyPropertyDescriptor heightDescriptor =
        DependencyPropertyDescriptor.FromProperty(
          FrameworkElement.ActualHeightProperty,
          FrameworkElement.ActualHeightProperty.OwnerType);
      DependencyPropertyDescriptor widthDescriptor =
        DependencyPropertyDescriptor.FromProperty(
          FrameworkElement.ActualWidthProperty,
          FrameworkElement.ActualWidthProperty.OwnerType);

      if (attach)
      {
        if (heightDescriptor != null)
          heightDescriptor.AddValueChanged(this, actualHeightChangedHandler);
        if (widthDescriptor != null)
          widthDescriptor.AddValueChanged(this, actualWidthChangedHandler);

        // Resizes that happened while the handlers were detached were not seen, so both dimensions
        // are recomputed on reattach.
        UpdateVertical(this, ApproxItemHeight);
        UpdateHorizontal(this, ApproxItemWidth);
      }
      else
      {
        if (heightDescriptor != null)
          heightDescriptor.RemoveValueChanged(this, actualHeightChangedHandler);
        if (widthDescriptor != null)
          widthDescriptor.RemoveValueChanged(this, actualWidthChangedHandler);
      }
    }

    private static ItemsPanelTemplate GetDefaultItemsPanelTemplate()
    {
      // Both counts are bound, not copied, so the panel follows every later update of this
      // control's counts.
      var factory = new FrameworkElementFactory(typeof(VirtualizingWrapPanel));

      factory.SetBinding(
        VirtualizingWrapPanel.ItemHorizontalCountProperty,
        GetBindingToWrapPanelListBox(ItemHorizontalCountProperty));

      factory.SetBinding(
        VirtualizingWrapPanel.ItemVerticalCountProperty,
        GetBindingToWrapPanelListBox(ItemVerticalCountProperty));

      factory.SetValue(
        VirtualizingWrapPanel.UseCountInsteadOfSizeProperty,
        true);

      var template = new ItemsPanelTemplate { VisualTree = factory };
      // Sealed because this one template is the shared default metadata value for all instances.
      template.Seal();

      return template;
    }

    protected override void UpdateCanVerticalScroll(
      double verticalOffset,
      double extentHeight,
      double viewportHeight)
    {
      // With ItemHeight 100, scrolling up is allowed once the offset reaches 50. Before the first
      // update ItemHeight is infinite, so both flags stay false.
      bool canScrollUp = verticalOffset >= ItemHeight / 2;
      // With extent 1000 and viewport 400 the largest offset is 600, so scrolling down stays
      // allowed up to an offset of 550.
      bool canScrollDown =
        verticalOffset <= Math.Max(0, extentHeight - viewportHeight) - ItemHeight / 2;

      CanScrollUp = canScrollUp;
      CanScrollDown = canScrollDown;
      CanVerticalScroll = canScrollUp || canScrollDown;
    }

    private static void OnApproxItemHeightPropertyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      UpdateVertical((WrapPanelListBox)d, (double)e.NewValue);
    }

    private static void OnApproxItemWidthPropertyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      UpdateHorizontal((WrapPanelListBox)d, (double)e.NewValue);
    }

    private static void UpdateVertical(WrapPanelListBox lb, double approxItemHeight)
    {
      int count = GetDimensionCount(lb.ActualHeight, approxItemHeight);
      lb.ItemVerticalCount = count;
      // If ActualHeight is 0 the count is still 1, so ItemHeight becomes 0 and not NaN.
      lb.ItemHeight = lb.ActualHeight / count;
    }

    private static void UpdateHorizontal(WrapPanelListBox lb, double approxItemWidth)
    {
      int count = GetDimensionCount(lb.ActualWidth, approxItemWidth);
      lb.ItemHorizontalCount = count;
      lb.ItemWidth = lb.ActualWidth / count;
    }

    private static int GetDimensionCount(double dimensionLength, double approxItemDimensionLength)
    {
      // An unbounded length gives the largest possible count, not an overflowing division.
      if (dimensionLength.Equals(double.PositiveInfinity))
        return int.MaxValue;

      if (approxItemDimensionLength.Equals(double.PositiveInfinity))
      {
        return MinimumItemCount;
      }
        

      // For length 430 and approximate size 120: 430/120 = 3.58, minus 0.25 gives 3.33, which
      // rounds to 3, where plain rounding would give 4. Lengths shorter than a quarter item round
      // to 0 and are raised to 1.
      return (int)Math.Max(
        Math.Round(dimensionLength / approxItemDimensionLength + ApproxDelta),
        MinimumItemCount);
    }

    private static Binding GetBindingToWrapPanelListBox(DependencyProperty dp)
    {
      // Ancestor level 1 binds the panel to the nearest enclosing WrapPanelListBox, which is the
      // list box hosting it.
      return new Binding(dp.Name)
      {
        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(WrapPanelListBox), 1)
      };
    }
  }
}
