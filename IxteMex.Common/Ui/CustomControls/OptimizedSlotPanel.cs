using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Items control that lays its items out in a grid of equal slots. Columns and Rows set the
    /// grid (0 = as many as the items need); with neither set, Orientation puts all items in one
    /// row (Horizontal) or one column (Vertical). A paged panel over an IScrollProxyList tells the
    /// list how many slots a page shows, so the list holds one page of its source.
    /// </summary>
    public class OptimizedSlotPanel : ItemsControl, ISlotPanel
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(Orientation.Horizontal, OnLayoutChanged));

        public static readonly DependencyProperty IsPagedProperty =
            DependencyProperty.Register("IsPaged", typeof(bool), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(false, OnLayoutChanged));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(0, OnLayoutChanged), IsNotNegative);

        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(0, OnLayoutChanged), IsNotNegative);

        private static readonly DependencyPropertyKey ActualColumnsPropertyKey =
            DependencyProperty.RegisterReadOnly("ActualColumns", typeof(int), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty ActualColumnsProperty = ActualColumnsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ActualRowsPropertyKey =
            DependencyProperty.RegisterReadOnly("ActualRows", typeof(int), typeof(OptimizedSlotPanel),
                new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty ActualRowsProperty = ActualRowsPropertyKey.DependencyProperty;

        static OptimizedSlotPanel()
        {
            var grid = new FrameworkElementFactory(typeof(UniformGrid));
            var ancestor = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(OptimizedSlotPanel), 1);
            grid.SetBinding(UniformGrid.ColumnsProperty, new Binding("ActualColumns") { RelativeSource = ancestor });
            grid.SetBinding(UniformGrid.RowsProperty, new Binding("ActualRows") { RelativeSource = ancestor });
            var itemsPanel = new ItemsPanelTemplate(grid);
            itemsPanel.Seal();
            ItemsPanelProperty.OverrideMetadata(typeof(OptimizedSlotPanel), new FrameworkPropertyMetadata(itemsPanel));
        }

        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public bool IsPaged
        {
            get { return (bool) GetValue(IsPagedProperty); }
            set { SetValue(IsPagedProperty, value); }
        }

        public int Columns
        {
            get { return (int) GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public int Rows
        {
            get { return (int) GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public int ItemsCount => Items.Count;

        public int ActualColumns => (int) GetValue(ActualColumnsProperty);

        public int ActualRows => (int) GetValue(ActualRowsProperty);

        private static bool IsNotNegative(object value)
        {
            return (int) value >= 0;
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((OptimizedSlotPanel) d).UpdateSlots();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            UpdateSlots();
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            UpdateSlots();
        }

        /// <summary>
        /// Works out the grid from Columns, Rows, Orientation and the item count; a paged panel with
        /// both Columns and Rows set keeps that grid, whatever the count.
        /// </summary>
        private void UpdateSlots()
        {
            var count = Math.Max(1, ItemsCount);
            int columns;
            int rows;
            if (Columns > 0 && Rows > 0)
            {
                columns = Columns;
                rows = IsPaged ? Rows : Math.Max(Rows, (count + columns - 1) / columns);
            }
            else if (Columns > 0)
            {
                columns = Columns;
                rows = (count + columns - 1) / columns;
            }
            else if (Rows > 0)
            {
                rows = Rows;
                columns = (count + rows - 1) / rows;
            }
            else
            {
                columns = Orientation == Orientation.Horizontal ? count : 1;
                rows = Orientation == Orientation.Horizontal ? 1 : count;
            }

            SetValue(ActualColumnsPropertyKey, columns);
            SetValue(ActualRowsPropertyKey, rows);

            if (IsPaged && ItemsSource is IScrollProxyList proxyList)
            {
                proxyList.SetVisibleItemsCount(columns * rows);
            }
        }
    }
}
