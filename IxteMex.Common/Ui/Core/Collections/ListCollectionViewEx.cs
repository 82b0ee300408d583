/*
 * A ListCollectionView that hears the source list's changes through the weak
 * CollectionChangedEventManager, so the list holds no strong reference to the view and the view
 * can be collected while the list lives.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.Core.Collections
{
    internal sealed class ListCollectionViewEx : ListCollectionView, IWeakEventListener
    {
        public ListCollectionViewEx(IList list)
            : base(list)
        {
            var changeNotifier = list as INotifyCollectionChanged;
            if (changeNotifier != null)
            {
                // Detaches the direct handler so each change is handled once, through the weak
                // listener.
                changeNotifier.CollectionChanged -= OnCollectionChanged;
                CollectionChangedEventManager.AddListener(changeNotifier, this);
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs args)
        {
            var typedArgs = args as NotifyCollectionChangedEventArgs;
            if (typedArgs == null)
            {
                // Returning false tells the event manager the event was not handled.
                return false;
            }

            OnCollectionChanged(sender, typedArgs);
            return true;
        }
    }
}
