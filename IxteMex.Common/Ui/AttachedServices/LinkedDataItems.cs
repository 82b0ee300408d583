/*
 * Lets XAML give a UIElement a data item and its source collection, then read the item that comes
 * just before it. Setting either ItemsSource or CurrentDataItem triggers a recompute once both are
 * present. The old item's PreviousDataItem is cleared, and the new item's value is set from the
 * source's order. PreviousDataItem is stored on the data item itself, not on the element. It is
 * read-only from outside, because only this class holds its key.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.AttachedServices
{
    /// <summary>
    /// Предоставляет прикрепленные свойства для связывания данных,
    /// для получения текущего и предыдущего элемента в списке
    /// </summary>
    public sealed class LinkedDataItems : DependencyObject
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached(
                "ItemsSource",
                typeof(object),
                typeof(LinkedDataItems),
                new PropertyMetadata(default(object), OnItemsSourceChanged));

        public static readonly DependencyProperty CurrentDataItemProperty =
            DependencyProperty.RegisterAttached(
                "CurrentDataItem",
                typeof(DependencyObject),
                typeof(LinkedDataItems),
                new PropertyMetadata(default(DependencyObject), OnCurrentDataChanged));

        /// <summary>
        /// The key stays private, so only AddNew and RemoveOld can write or clear the value.
        /// Bindings read it through the public property below.
        /// </summary>
        private static readonly DependencyPropertyKey PreviousDataItemPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "PreviousDataItem",
                typeof(DependencyObject),
                typeof(LinkedDataItems),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PreviousDataItemProperty = PreviousDataItemPropertyKey.DependencyProperty;

        public static DependencyObject GetPreviousDataItem(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (DependencyObject) element.GetValue(PreviousDataItemProperty);
        }

        public static object GetItemsSource(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return element.GetValue(ItemsSourceProperty);
        }

        public static void SetItemsSource(UIElement element, object value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(ItemsSourceProperty, value);
        }

        public static DependencyObject GetCurrentDataItem(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (DependencyObject) element.GetValue(CurrentDataItemProperty);
        }

        public static void SetCurrentDataItem(UIElement element, DependencyObject value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(CurrentDataItemProperty, value);
        }

        private static void OnCurrentDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the attached property to sit on a UIElement. With no source yet
            // nothing is computed, and OnItemsSourceChanged does the work when a source arrives
            // later.
            var itemsSource = GetItemsSource((UIElement) d);
            if (itemsSource == null)
            {
                return;
            }

            var oldItem = (DependencyObject) e.OldValue;
            var newItem = (DependencyObject) e.NewValue;
            // Clearing the old item keeps it from holding a stale neighbour after it stops being
            // the current item.
            if (oldItem != null)
            {
                RemoveOld(oldItem);
            }

            if (newItem != null)
            {
                AddNew(itemsSource, newItem);
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors OnCurrentDataChanged: the same item is cleared against the old source and
            // recomputed against the new one. Setting the source to null therefore only clears it.
            var currentItem = GetCurrentDataItem((UIElement) d);
            if (currentItem == null)
            {
                return;
            }

            var oldItems = e.OldValue;
            var newItems = e.NewValue;
            if (oldItems != null)
            {
                RemoveOld(currentItem);
            }

            if (newItems != null)
            {
                AddNew(newItems, currentItem);
            }
        }

        /// <summary>
        /// A CollectionView is also IEnumerable, and an IList is also IEnumerable, so only the first
        /// matching branch runs.
        /// </summary>
        private static void AddNew(object source, DependencyObject currentItem)
        {
            // A source that is none of these types leaves the item's PreviousDataItem untouched.
            if (source is CollectionView view)
            {
                AddNew(view, currentItem);
            }
            else if (source is IList list)
            {
                AddNew(list, currentItem);
            }
            else if (source is IEnumerable enumerable)
            {
                AddNew(enumerable, currentItem);
            }
        }

        private static void AddNew(CollectionView source, DependencyObject currentItem)
        {
            // IndexOf and GetItemAt follow the view's current sorting and filtering, so the
            // previous item is the one shown before it. An item the view does not contain returns
            // early and keeps its current value.
            var index = source.IndexOf(currentItem);
            if (index < 0)
            {
                return;
            }

            var previous = index == 0 ? null : source.GetItemAt(index - 1);
            currentItem.SetValue(PreviousDataItemPropertyKey, previous);
        }

        private static void AddNew(IList source, DependencyObject currentItem)
        {
            var index = source.IndexOf(currentItem);
            if (index < 0)
            {
                return;
            }

            // For the list [A, B, C] with current C, index 2 gives B. With current A, index 0
            // gives null.
            var previous = index == 0 ? null : source[index - 1];
            currentItem.SetValue(PreviousDataItemPropertyKey, previous);
        }

        private static void AddNew(IEnumerable source, DependencyObject currentItem)
        {
            // Walks in enumeration order, comparing references. For [A, B, C] with current B,
            // previous ends as A, and with current A it stays null.
            object previous = null;
            foreach (var item in source)
            {
                if (currentItem == item)
                {
                    break;
                }

                previous = item;
            }

            currentItem.SetValue(PreviousDataItemPropertyKey, previous);
        }

        private static void RemoveOld(DependencyObject currentItem)
        {
            // ClearValue needs the key because the property is read-only, and it restores the
            // metadata default of null.
            currentItem.ClearValue(PreviousDataItemPropertyKey);
        }
    }
}
