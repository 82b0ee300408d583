using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Сортирующий обертку источника коллекций
    /// </summary>
    /// <typeparam name="T">Тип элементов</typeparam>
    public sealed class ReadOnlySortingObservableCollection<T> : DisposableReadOnlyObservableCollectionBase<T> 
    {
        /// <summary>
        /// The comparer sets both the initial order and the insertion point of each added item, so
        /// it must stay consistent for the life of the wrapper.
        /// </summary>
        private readonly IComparer<T> comparer;
        private readonly IReadOnlyList<T> source;
        private readonly INotifyCollectionChanged sourceCollectionChanged;

        /// <summary>
        /// This is a private sorted copy of the source, and the wrapper serves every read from it.
        /// Events are raised from its own changes, so indexes in those events refer to sorted
        /// positions, not source positions.
        /// </summary>
        private readonly ObservableCollectionEx<T> sortedCollection = new ObservableCollectionEx<T>();

        /// <summary>
        /// Конструктор
        /// </summary>
        private ReadOnlySortingObservableCollection(IReadOnlyList<T> source, INotifyCollectionChanged sourceCollectionChanged, IComparer<T> comparer)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (sourceCollectionChanged == null)
                throw new ArgumentNullException("sourceCollectionChanged");
            if (comparer == null)
                throw new ArgumentNullException("comparer");

            this.source = source;
            this.sourceCollectionChanged = sourceCollectionChanged;
            this.comparer = comparer;

            // The copy is filled before either handler is attached, so building the initial
            // content raises no event to subscribers.
            sortedCollection.AddRange(source.OrderBy(b => b, comparer));
            sortedCollection.CollectionChanged += OnSortedCollectionChanged;
            // The source subscription holds this wrapper alive until it is disposed.
            sourceCollectionChanged.CollectionChanged += OnSourceCollectionChanged;
        }


        /// <summary>
        /// Освобождает используемые ресурсы
        /// </summary>
        /// <filterpriority>2</filterpriority>
        protected override void DisposeCore()
        {
            // The source subscription is detached first, so a late source change cannot reach a
            // collection that no longer forwards its events.
            sourceCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
            sortedCollection.CollectionChanged -= OnSortedCollectionChanged;
        }

        /// <summary>
        /// Создать экземпляр класса
        /// </summary>
        [NotNull]
        [PublicAPI]
        public static ReadOnlySortingObservableCollection<T> Create<TSource>([NotNull] TSource source, [NotNull] IComparer<T> comparer) where TSource : IReadOnlyList<T>, INotifyCollectionChanged
        {
            // The same object serves as both the list and its change notifier, which is why the
            // type is constrained to implement both interfaces.
            return new ReadOnlySortingObservableCollection<T>(source, source, comparer);
        }

        /// <summary>
        /// Получает число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// Число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        public override int Count
        {
            get { return sortedCollection.Count; }
        }

        /// <summary>
        /// Subscribers see the sorted copy's own Add, Remove and Reset notifications, not the
        /// source's arguments.
        /// </summary>
        private void OnSortedCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RaiseCollectionChanged(args);
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (T newItem in args.NewItems)
                        Insert(newItem);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove drops the first equal item from the sorted copy, so with duplicate
                    // items the removed instance may differ from the one the source removed.
                    foreach (T item in args.OldItems)
                        sortedCollection.Remove(item);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (T item in args.OldItems)
                        sortedCollection.Remove(item);
                    foreach (T newItem in args.NewItems)
                        Insert(newItem);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset re-sorts the whole source rather than trusting the event contents.
                    sortedCollection.Set(source.OrderBy(b => b, comparer));
                    break;
                // A move changes only the source order, and that order plays no part in the sorted
                // copy, so nothing needs to change.
                case NotifyCollectionChangedAction.Move:
                    break;  
                default:
                    throw new NotSupportedException(String.Format("Action {0} not supported", args.Action));
            }
        }

        /// <summary>
        /// The binary search fills tmp with an insertion index that keeps the copy ordered by the
        /// comparer. When items compare equal, the new item goes at the index the search reports.
        /// </summary>
        private void Insert(T item)
        {
            int tmp;
            Wintellect.PowerCollections.Algorithms.BinarySearch(sortedCollection, item, comparer, out tmp);
            sortedCollection.Insert(tmp, item);
        }

        protected override T GetItem(int index)
        {
            return sortedCollection[index];
        }

        /// <summary>
        /// Возвращает перечислитель, выполняющий итерацию по коллекции.
        /// </summary>
        /// <returns>
        /// Перечислитель, который может использоваться для итерации по коллекции.
        /// </returns>
        public override IEnumerator<T> GetEnumerator()
        {
            return sortedCollection.GetEnumerator();
        }

        /// <summary>
        /// Определяет, содержится ли значение в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// true, если <paramref name="item"/> найден в <see cref="T:System.Collections.Generic.ICollection`1"/>; в противном случае — false.
        /// </returns>
        /// <param name="item">Объект, который требуется найти в <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        public override bool Contains(T item)
        {
            return sortedCollection.Contains(item);
        }

        /// <summary>
        /// Копирует элементы <see cref="T:System.Collections.Generic.ICollection`1"/> в массив с указанием индекса, начиная с указанного индекса массива.
        /// </summary>
        /// <param name="array">Одномерный массив <see cref="T:System.Array"/>, типа <see cref="T:System.Object"/>, в который копируются элементы из <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <param name="index">Отсчитываемый от нуля индекс массива <paramref name="array"/>, в который начинается копирование.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="array"/> имеет значение null.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> меньше 0.
        ///   </exception>
        /// <exception cref="T:System.ArgumentException">
        /// <paramref name="array"/> является многомерным.– или –
        /// Нумерация элементов <paramref name="array"/> в исходной коллекции не начинается с нуля.– или –<paramref name="index"/> равен или больше длины <paramref name="array"/>.– или –
        /// В <paramref name="array"/> недостаточно места от <paramref name="index"/> до конца целевого массива.– или –Тип <paramref name="T"/> нельзя автоматически привести к типу целевого массива <paramref name="array"/>.
        /// </exception>
        protected override void CopyTo(Array array, int index)
        {
            ((ICollection)sortedCollection).CopyTo(array, index);
        }

        protected override object GetSyncRoot()
        {
            return ((ICollection)sortedCollection).SyncRoot;
        }

        /// <summary>
        /// Определяет индекс указанного элемента <see cref="T:System.Collections.Generic.IList`1"/>.
        /// </summary>
        /// <returns>
        /// Индекс <paramref name="item"/>, если элемент найден в списке; в противном случае — -1.
        /// </returns>
        /// <param name="item">Объект, который требуется найти в <see cref="T:System.Collections.Generic.IList`1"/>.</param>
        public override int IndexOf(T item)
        {
            return sortedCollection.IndexOf(item);
        }
    }
}
