/*
 * Gives a data item a read-only link to the item just before it in a collection. A host UIElement
 * carries two attached values, ItemsSource and CurrentDataItem. Whenever either one changes while
 * the other is set, the old data item's PreviousDataItem is cleared and the new item's value is
 * computed from its position in the source. The result is stored on the data item itself, not on
 * the host, so bindings against the item can read its predecessor. The value is taken only at each
 * change, because nothing here listens for later changes to the collection's contents or order.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.AttachedServices
{   
    public sealed class LinkedDataItems : DependencyObject
    {
        #region Properties

        /// <summary>
        /// Typed as object so that a CollectionView, an IList or any other IEnumerable can be
        /// bound; AddNew ignores sources of any other kind.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.RegisterAttached("ItemsSource",
                typeof(object),
                typeof(LinkedDataItems),
                new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Must be a DependencyObject because PreviousDataItem is written onto this item.
        /// </summary>
        public static readonly DependencyProperty CurrentDataItemProperty =
            DependencyProperty.RegisterAttached("CurrentDataItem",
                typeof(DependencyObject),
                typeof(LinkedDataItems),
                new PropertyMetadata(null, OnCurrentDataChanged));

        /// <summary>
        /// Registered as read-only, so only code holding this private key can set or clear the
        /// value; other code can read it only through PreviousDataItemProperty.
        /// </summary>
        private static readonly DependencyPropertyKey PreviousDataItemPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("PreviousDataItem",
                typeof(DependencyObject),
                typeof(LinkedDataItems),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PreviousDataItemProperty = PreviousDataItemPropertyKey.DependencyProperty;

        public static DependencyObject GetPreviousDataItem(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (DependencyObject)element.GetValue(PreviousDataItemProperty);
        }

        public static object GetItemsSource(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return element.GetValue(ItemsSourceProperty);
        }

        public static void SetItemsSource(UIElement element, object value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ItemsSourceProperty, value);
        }

        public static DependencyObject GetCurrentDataItem(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (DependencyObject)element.GetValue(CurrentDataItemProperty);
        }

        public static void SetCurrentDataItem(UIElement element, DependencyObject value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(CurrentDataItemProperty, value);
        }
        #endregion

        #region Events

        /// <summary>
        /// Returns without touching either item when no source is set yet; OnItemsSourceChanged
        /// computes the link later, once the source arrives.
        /// </summary>
        private static void OnCurrentDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var itemsSource = GetItemsSource((UIElement)d);
            if (itemsSource == null)
            {
                return;
            }

            var oldItem = (DependencyObject)e.OldValue;
            var newItem = (DependencyObject)e.NewValue;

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
            var currentItem = GetCurrentDataItem((UIElement)d);
            if (currentItem == null)
            {
                return;
            }

            var oldCollection = e.OldValue;
            var newCollection = e.NewValue;

            // Clearing before recomputing means that no link to the old source remains if the new
            // source is null or does not contain the item.
            if (oldCollection != null)
            {
                RemoveOld(currentItem);
            }

            if (newCollection != null)
            {
                AddNew(newCollection, currentItem);
            }
        }
        #endregion

        #region Implementation
        /// <summary>
        /// The order of the checks matters. A CollectionView is also IEnumerable, so it is tested
        /// first to use index lookup instead of a full walk, and IList is tested before plain
        /// IEnumerable for the same reason.
        /// </summary>
        private static void AddNew(object source, DependencyObject currentItem)
        {
            if (source is CollectionView)
            {
                AddNew((CollectionView)source, currentItem);
            }
            else if (source is IList)
            {
                AddNew((IList)source, currentItem);
            }
            else if (source is IEnumerable)
            {
                AddNew((IEnumerable)source, currentItem);
            }
        }

        /// <summary>
        /// CollectionView.IndexOf and GetItemAt work on the view's own order, so the view's
        /// filtering and sorting decide which item counts as previous.
        /// </summary>
        private static void AddNew(CollectionView source, DependencyObject currentItem)
        {
            // indexOf будет работать как надо, так как в IList содержатся только ViewModel

            // пытаемся найти - если не находим - -1
            int indexOf = source.IndexOf(currentItem);

            // если не нашли - выходим
            if (indexOf < 0)
            {
                return;
            }

            // может оказаться, что мы нашлись, но это первый элемент
            // поэтому ставим «левому» null
            var previousItem = indexOf == 0
                                   ? null
                                   : source.GetItemAt(indexOf - 1);

            // ставим временное свойство
            currentItem.SetValue(PreviousDataItemPropertyKey, previousItem);
        }

        /// <summary>
        /// For a list [A, B, C] with current item C, IndexOf returns 2 and the previous item is
        /// source[1], which is B. For A, IndexOf returns 0 and the result is null.
        /// </summary>
        private static void AddNew(IList source, DependencyObject currentItem)
        {
            // indexOf будет работать как надо, так как в IList содержатся только ViewModel

            // пытаемся найти - если не находим - -1
            int indexOf = source.IndexOf(currentItem);

            // если не нашли - выходим
            if (indexOf < 0)
            {
                // An item that is not in the list keeps its PreviousDataItem untouched.
                return;
            }

            // может оказаться, что мы нашлись, но это первый элемент
            // поэтому ставим «левому» null
            var previousItem = indexOf == 0
                                   ? null
                                   : source[indexOf - 1];

            // ставим временное свойство
            currentItem.SetValue(PreviousDataItemPropertyKey, previousItem);
        }

        /// <summary>
        /// Walks the sequence from the start and remembers the last item seen before a match. The
        /// == test compares references, because DependencyObject does not overload the operator.
        /// For an empty sequence the value set is null.
        /// </summary>
        private static void AddNew(IEnumerable source, DependencyObject currentItem)
        {
            object previousItem = null;
            foreach (var model in source)
            {
                if (currentItem == model)
                {
                    break;
                }

                previousItem = model;
            }

            // ставим временное свойство
            currentItem.SetValue(PreviousDataItemPropertyKey, previousItem);
        }

        /// <summary>
        /// Clearing through the key restores the registered default, which is null.
        /// </summary>
        private static void RemoveOld(DependencyObject currentItem)
        {
            // убираем временное свойство с старого дата-айтема
            currentItem.ClearValue(PreviousDataItemPropertyKey);
        }
        #endregion
    }
}
