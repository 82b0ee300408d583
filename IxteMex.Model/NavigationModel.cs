using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Steps from the current item to its neighbours in a list that may change while it is shown
    /// (the closed orders screen's list). Without a list there are no neighbours.
    /// </summary>
    internal sealed class NavigationModel<T> : INavigationModel<T>, INotifyPropertyChanged, IDisposable
        where T : class
    {
        private readonly T current;
        private readonly IReadOnlyObservableCollection<T> items;

        public NavigationModel(T current)
        {
            this.current = current ?? throw new ArgumentNullException(nameof(current));
        }

        public NavigationModel(T current, IReadOnlyObservableCollection<T> items)
            : this(current)
        {
            this.items = items ?? throw new ArgumentNullException(nameof(items));
            items.CollectionChanged += Items_CollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasPreviousItem => CurrentIndex > 0;

        public bool HasNextItem
        {
            get
            {
                var index = CurrentIndex;
                return index >= 0 && index < items.Count - 1;
            }
        }

        /// <summary>Null when the current item has no previous one.</summary>
        public T GetPreviousItem() => HasPreviousItem ? items[CurrentIndex - 1] : null;

        /// <summary>Null when the current item has no next one.</summary>
        public T GetNextItem() => HasNextItem ? items[CurrentIndex + 1] : null;

        public void Dispose()
        {
            if (items != null)
                items.CollectionChanged -= Items_CollectionChanged;
        }

        /// <summary>-1 when there is no list or the current item has left it.</summary>
        private int CurrentIndex
        {
            get
            {
                if (items == null)
                    return -1;
                for (var i = 0; i < items.Count; i++)
                {
                    if (EqualityComparer<T>.Default.Equals(items[i], current))
                        return i;
                }
                return -1;
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasPreviousItem)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasNextItem)));
        }
    }
}
