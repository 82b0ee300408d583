/*
 * Read-only indexed list that raises collection and property change notifications and can create
 * collection views.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxteMex.Common.Ui.Core.Collections {
    public interface IReadOnlyObservableCollection<out T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged, ICollectionViewFactory {
        IReadOnlyObservableCollection<T> Self { get; } 
    }
}
