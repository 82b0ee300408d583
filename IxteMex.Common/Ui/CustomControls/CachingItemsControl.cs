/*
 * Mirrors the list bound to ProxyCollection into a private collection that serves as the control's
 * only ItemsSource, so the bound list is never given to the ItemsControl directly. Setting
 * ProxyCollection moves the change subscription from the old list to the new one and
 * resynchronises the mirror. Each later change notification is replayed on the mirror item by
 * item. On a reset to no more items than the mirror holds, surplus tail slots are removed and the
 * rest are overwritten in place instead of clearing everything.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.CustomControls {
    /// <summary>
    /// Контрол, который работает (частично) как ItemsControl, но оптимизиорван на случай, когда происходит частая перестановка элементов
    /// </summary>
    public sealed class CachingItemsControl : ItemsControl {
        public static readonly DependencyProperty ProxyCollectionProperty =
            DependencyPropertyHelper<CachingItemsControl>.Register(p => p.ProxyCollection, null, ProxyCollectionChanged);
        public IList ProxyCollection {
            get { return (IList)GetValue(ProxyCollectionProperty); }
            set { SetValue(ProxyCollectionProperty, value); }
        }

        /// <summary>
        /// Fires on every ProxyCollection change, including null, which clears the mirror.
        /// </summary>
        private static void ProxyCollectionChanged(CachingItemsControl sender, DpChangedEventArgs<IList> args) {
            sender.proxy.UpdateEventsAndItems(args.OldValue, args.NewValue);
        }

        private readonly ResetOptimizedCollection proxy = new ResetOptimizedCollection();

        public CachingItemsControl() {
            // The mirror is assigned once here, and ProxyCollection is the input; replacing
            // ItemsSource would detach the control from the mirror.
            ItemsSource = proxy;
            ItemsPanel.Seal();
            Loaded += (sender, args) => {
                // The template is sealed once the control is loaded, and only if it is not sealed
                // already.
                if (ItemTemplate != null && !ItemTemplate.IsSealed) {
                    ItemTemplate.Seal();
                }
            };
        }

        private sealed class ResetOptimizedCollection : ObservableCollectionEx<object> {
            /// <summary>
            /// Lists without INotifyCollectionChanged are copied once and not followed afterwards.
            /// </summary>
            internal void UpdateEventsAndItems(IList oldValue, IList newValue) {
                var oldNotifyCollectionChanged = oldValue as INotifyCollectionChanged;
                var newNotifyCollectionChanged = newValue as INotifyCollectionChanged;
                if (oldNotifyCollectionChanged != null) {
                    oldNotifyCollectionChanged.CollectionChanged -= HandleCollectionChanged;
                }
                if (newNotifyCollectionChanged != null) {
                    newNotifyCollectionChanged.CollectionChanged += HandleCollectionChanged;
                }
                HandleReset(newValue);
            }

            private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
                switch (e.Action) {
                    case NotifyCollectionChangedAction.Add:
                        HandleAdd(e); break;
                    case NotifyCollectionChangedAction.Move:
                        HandleMove(e); break;
                    case NotifyCollectionChangedAction.Remove:
                        HandleRemove(e); break;
                    case NotifyCollectionChangedAction.Replace:
                        HandleReplace(e); break;
                    case NotifyCollectionChangedAction.Reset:
                        // A reset carries no items, so the sender is read again as an IList.
                        HandleReset(sender as IList); break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Only NewItems[0] is mirrored, so each notification is expected to carry a single
            /// item.
            /// </summary>
            private void HandleAdd(NotifyCollectionChangedEventArgs args) {
                var newItem = args.NewItems[0];
                Insert(args.NewStartingIndex, newItem);
            }

            private void HandleRemove(NotifyCollectionChangedEventArgs args) {
                RemoveAt(args.OldStartingIndex);
            }

            /// <summary>
            /// Remove then insert at the new index: moving index 1 to 3 removes it, then inserts at
            /// 3 in the shortened list, ending at position 3.
            /// </summary>
            private void HandleMove(NotifyCollectionChangedEventArgs args) {
                var newItem = args.NewItems[0];
                RemoveAt(args.OldStartingIndex);
                Insert(args.NewStartingIndex, newItem);
            }

            private void HandleReplace(NotifyCollectionChangedEventArgs args) {
                this[args.NewStartingIndex] = args.NewItems[0];
            }

            private void HandleReset(IList items) {
                if (items == null || items.Count == 0) {
                    Clear();
                    return;
                }
                // When the source grew, the mirror is cleared and refilled inside InTransaction.
                if (items.Count > Count) {
                    using (InTransaction()) {
                        Clear();
                        foreach (var v in items) {
                            Add(v);
                        }
                    }
                    return;
                }
                
                // Same or fewer items: with Count 5 and 3 source items, indexes 4 and 3 are
                // removed, then slots 0 to 2 are overwritten.
                for (var i = Count - 1; i >= items.Count; i--) {
                    RemoveAt(i);
                }

                for (var i = 0; i < Count; i++) {
                    this[i] = items[i];
                }
            }
        }
    }
}
