/*
 * Keeps the ItemsControl's newly selected item in view when the bound SelectedItem changes,
 * scrolling only as far as needed in the direction of travel. The ScrollViewer must be the
 * control's first visual child, and its offsets are treated as item counts.
 */
namespace IxteMex.Common.Ui.Behaviors
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Helpers;

    public class ItemsControlScrollToSelectedBehavior : Behavior<ItemsControl>
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyPropertyHelper<ItemsControlScrollToSelectedBehavior>.Register(
            p => p.SelectedItem,
            null,
            (DependencyObject d, DependencyPropertyChangedEventArgs e) => ((ItemsControlScrollToSelectedBehavior) d).OnSelectedItemsChanged(e.OldValue, ((ItemsControlScrollToSelectedBehavior) d).SelectedItem));

        public object SelectedItem
        {
            get => this.GetValue(SelectedItemProperty);
            set => this.SetValue(SelectedItemProperty, value);
        }

        protected virtual void OnSelectedItemsChanged(object oldSelectedItems, object newSelectedItems)
        {
            if (!this.AssociatedObject.GetChildren().Any())
                return;

            if (!(VisualTreeHelper.GetChild(this.AssociatedObject, 0) is ScrollViewer scrollViewer))
                return;

            var oldItemIndex = this.AssociatedObject.Items.IndexOf(oldSelectedItems);
            var newItemIndex = this.AssociatedObject.Items.IndexOf(newSelectedItems);
            // The sign of the index change: for example, old 3 and new 10 give +1. An item not in
            // Items has index -1.
            var direction = System.Math.Sign(newItemIndex - oldItemIndex);

            // Scrolls only when the new index lies outside [offset, offset + viewport). Moving
            // down to 10 with viewport 5 sets offset 6, placing it last; moving up places it
            // first.
            if (newItemIndex >= scrollViewer.VerticalOffset + scrollViewer.ViewportHeight || newItemIndex < scrollViewer.VerticalOffset)
            {
                if (direction > 0)
                    scrollViewer.ScrollToVerticalOffset(newItemIndex - scrollViewer.ViewportHeight + 1);
                if (direction < 0)
                    scrollViewer.ScrollToVerticalOffset(newItemIndex);
            }
        }
    }
}
