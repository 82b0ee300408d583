using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Коллекция для быстрого поиска по строке
    /// </summary>
    /// <typeparam name="T">Тип элементов</typeparam>
    public sealed class StringSearchCollection<T> : DisposableReadOnlyObservableCollectionBase<T> where T : class
    {
        /// <summary>
        /// This filtered view owns the filtering, and this class disposes it.
        /// </summary>
        private readonly ReadOnlyFilterCollection<T> source;
        private readonly IObserver<string> searchStringChanges;

        private StringSearchCollection(ReadOnlyFilterCollection<T> source, IObserver<string> searchStringChanges)
        {
            this.source = source;
            this.searchStringChanges = searchStringChanges;

            source.CollectionChanged += OnSourceCollectionChanged;
        }

        /// <summary>
        /// Создать экземпляр класса
        /// </summary>
        [NotNull]
        [PublicAPI]
        public static StringSearchCollection<T> Create<TCollection>([NotNull] TCollection source, [NotNull] SearchAlgorithm<T> alg)
            where TCollection : class, IReadOnlyList<T>, INotifyCollectionChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (alg == null)
                throw new ArgumentNullException("alg");

            // The searcher holds the current prepared search string, which the filter predicate
            // reads.
            var internalSearcher = new InternalSearcher<T>(alg);
            ObjectPath.Path searchingPropertiesPath = alg.GetPropertiesPath();
            var searchStringChanges = new Subject<string>();

            // A repeated identical search string does not refilter. Prepare runs before the filter
            // re-evaluates, so the predicate sees the new string.
            IObservable<Unit> searchStringReset = searchStringChanges
                    .DistinctUntilChanged()
                    .Do(internalSearcher.Prepare)
                    .Select(_ => Unit.Default);

            /* Отслеживание изменения свойств, которые влияют на фильтрацию элементов.
             */
            IObservable<Unit> itemsPathChanges = searchingPropertiesPath == null
                ? searchStringReset
                : Observable.Merge(
                      searchStringReset,
                      CollectionItemsPathObservable<T>.Create(source, searchingPropertiesPath)
                          .Select(_ => Unit.Default));
            
            ReadOnlyFilterCollection<T> filtered = ReadOnlyFilterCollection<T>.Create(
                source, internalSearcher.Check, itemsPathChanges);

            return new StringSearchCollection<T>(filtered, searchStringChanges);
        }

        /// <summary>
        /// Освобождает используемые ресурсы
        /// </summary>
        /// <filterpriority>2</filterpriority>
        protected override void DisposeCore()
        {
            // Completing the subject ends the search string stream that feeds the filter, before
            // the filter itself is disposed.
            searchStringChanges.OnCompleted();
            source.CollectionChanged -= OnSourceCollectionChanged;
            source.Dispose();
        }

        /// <summary>
        /// Получает число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// Число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        public override int Count
        {
            get { return source.Count; }
        }

        /// <summary>
        /// Изменяет строку поиска
        /// </summary>
        /// <param name="newSearchString">Новая строка поиска</param>
        public void SetSearchString(string newSearchString)
        {
            // After disposal the subject is completed, so pushing a value would be lost.
            if (Disposed)
                throw new ObjectDisposedException(ToString());

            searchStringChanges.OnNext(newSearchString);
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RaiseCollectionChanged(args);
        }

        /// <summary>
        /// Возвращает перечислитель, выполняющий итерацию по коллекции.
        /// </summary>
        /// <returns>
        /// Перечислитель, который может использоваться для итерации по коллекции.
        /// </returns>
        public override IEnumerator<T> GetEnumerator()
        {
            return source.GetEnumerator();
        }

        protected override T GetItem(int index)
        {
            return source[index];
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
            return source.Contains(item);
        }

        /// <summary>
        /// Копирует элементы <see cref="T:System.Collections.Generic.ICollection`1"/> в массив с указанием индекса, начиная с указанного индекса массива.
        /// </summary>
        /// <param name="array">Одномерный массив <see cref="T:System.Array"/>, типа <see cref="T:System.Object"/>, в который копируются элементы из <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <param name="index">Отсчитываемый от нуля индекс массива <paramref name="array"/>, в который начинается копирование.</param>
        protected override void CopyTo(Array array, int index)
        {
            ((ICollection) source).CopyTo(array, index);
        }

        protected override object GetSyncRoot()
        {
            return ((ICollection)source).SyncRoot;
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
            return source.IndexOf(item);
        }

        private sealed class InternalSearcher<TObj>
        {
            private readonly Searcher<TObj> searcher;
            private readonly SearchAlgorithm<TObj> algorithm;

            public string SearchString { get; private set; }

            public InternalSearcher(SearchAlgorithm<TObj> alg)
            {
                searcher = new Searcher<TObj>();
                algorithm = alg;
            }

            public bool Check(TObj item)
            {
                // An empty or null search string matches every item, so before the first search
                // string arrives nothing is filtered out.
                return String.IsNullOrEmpty(SearchString) || searcher.Check(item, algorithm);
            }

            public void Prepare(string newSearchString)
            {
                SearchString = newSearchString;
                searcher.Prepare(algorithm, newSearchString);
            }
        }
    }
}
