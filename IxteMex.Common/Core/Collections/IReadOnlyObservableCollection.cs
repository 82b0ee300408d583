using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxteMex.Common.Core.Collections
{
    /// <summary>
    /// Интерфейс для доступа только для чтения к коллекции, поддерживающий нотификации об изменении содержимого
    /// </summary>
    public interface IReadOnlyObservableCollection<out T> : 
        IReadOnlyList<T>, 
        INotifyCollectionChanged,
        INotifyPropertyChanged,
        ICollectionViewFactory
    {
        /// <summary>
        /// Возвращает ссылку на родительский объект
        /// </summary>
        /// <remarks>
        /// метод нужен для прозрачного проброса обертки над коллекцией (например <see cref="FilteredCollection{T}"/>)
        /// </remarks>
        IReadOnlyObservableCollection<T> Self { get; }
    }
}
