using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// <para>
    /// ReadOnly-обертка, выбирает указанное число первых элементов из коллекции.
    /// </para>
    /// Использует <see cref="Enumerable.Take{TSource}(IEnumerable{TSource},Int32)"/> для инициализации <see cref="ReadOnlyTakeObservableCollection{T}"/>
    /// </summary>
    /// <typeparam name="T">Тип элементов</typeparam>
    public sealed class ReadOnlyTakeObservableCollection<T> : ReadOnlyObservableCollectionBase<T>
    {
        private readonly IReadOnlyList<T> source;
        /// <summary>
        /// This is the upper limit on the visible prefix and is never negative. For example, with a
        /// limit of 3 and a source of 5 items, Count is 3.
        /// </summary>
        private readonly int maxCount;
        private NotifyCollectionChangedEventHandler collectionChanged;
        /// <summary>
        /// The source count is recorded only while someone is subscribed, and is null otherwise.
        /// The change handler needs the previous count to choose between forwarding and resetting.
        /// </summary>
        private int? sourceCount;

        /// <summary>
        /// Создать экземпляр класса
        /// </summary>
        /// <typeparam name="TList">Тип исходной коллекции</typeparam>
        /// <param name="source">Исходная коллекция</param>
        /// <param name="maxCount">Количество элементов из исходной коллекции</param>
        [NotNull]
        public static ReadOnlyTakeObservableCollection<T> Create<TList>(TList source, int maxCount)
            where TList : class, IReadOnlyList<T>, IList, INotifyCollectionChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (maxCount < 0)
                throw new ArgumentOutOfRangeException("maxCount", maxCount, "count must be nonnegative");

            return new ReadOnlyTakeObservableCollection<T>(source, maxCount);
        }

        private ReadOnlyTakeObservableCollection(IReadOnlyList<T> source, int maxCount)
        {
            this.source = source;
            this.maxCount = maxCount;
        }

        /// <summary>
        /// Получает число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// Число элементов, содержащихся в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        public override int Count
        {
            get { return Math.Min(maxCount, source.Count); }
        }

        /// <summary>
        /// Происходит, когда вызывается новый<see cref="M:System.Collections.ObjectModel.ObservableCollection`1.InsertItem(System.Int32,`0)"/>, или когда<see cref="M:System.Collections.ObjectModel.ObservableCollection`1.RemoveItem(System.Int32)"/>, <see cref="M:System.Collections.ObjectModel.ObservableCollection`1.SetItem(System.Int32,`0)"/> или<see cref="M:System.Collections.ObjectModel.ObservableCollection`1.ClearItems"/> вызывается.
        /// </summary>
        /// <returns>
        /// Происходит, когда содержимое коллекции изменяется.
        /// </returns>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // The source subscription is made only for the first subscriber and removed after
                // the last one, so an unobserved wrapper holds no handler on the source.
                if (collectionChanged == null)
                {
                    sourceCount = source.Count;
                    ((INotifyCollectionChanged)source).CollectionChanged += OnSourceCollectionChanged;
                }
                collectionChanged += value;
            }
            remove
            {
                collectionChanged -= value;
                if (collectionChanged == null)
                {
                    ((INotifyCollectionChanged)source).CollectionChanged -= OnSourceCollectionChanged;
                    sourceCount = null;
                }
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            collectionChanged(this, args);
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // The handler runs only while subscribed, so the value is set here.
            var prevCount = sourceCount.Value;
            var newCount = source.Count;
            sourceCount = newCount;
            // Source event indexes stay valid only while both the old and new counts fit within
            // the limit. Once either count is past the limit, items move across the cut-off, so a
            // Reset is sent instead. For example, with a limit of 3, adding a 4th item resets.
            if (prevCount <= maxCount && newCount <= maxCount)
                OnCollectionChanged(args);
            else
                OnCollectionChanged(NotifyCollectionChanged.Reset);
        }

        protected override T GetItem(int index)
        {
            // Indexes past the visible prefix are rejected even when the source holds more items.
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index", index, "index out of range");
            return source[index];
        }

        /// <summary>
        /// Возвращает перечислитель, выполняющий итерацию по коллекции.
        /// </summary>
        /// <returns>
        /// Перечислитель, который может использоваться для итерации по коллекции.
        /// </returns>
        public override IEnumerator<T> GetEnumerator()
        {
            return source.Take(maxCount).GetEnumerator();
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
            return IndexOf(item) != -1;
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
            // The count is null when there are no subscribers, and a comparison with null is
            // false, so the copy then goes through the trimmed branch.
            var count = sourceCount;
            if (count <= maxCount)
                ((IList) source).CopyTo(array, index);
            else
            {
                var items = new T[Count];
                // This resolves to the typed CopyTo overload on the base class, which fills
                // exactly Count items.
                CopyTo(items, 0);
                items.CopyTo(array, index);
            }
        }

        protected override object GetSyncRoot()
        {
            return ((IList)source).SyncRoot;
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
            var index = source.IndexOf(item);
            // Matches that lie beyond the visible prefix are reported as not found.
            return index >= maxCount ? -1 : index;
        }
    }
}
