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
    /// Производит upcast элементов исходной коллекции к указанному базовому типу.
    /// </para>
    /// </summary>
    /// <typeparam name="TBase">Тип назначения вверх по иерархии</typeparam>
    /// <typeparam name="TDerived">Тип исходной коллекции</typeparam>
    public sealed class ReadOnlyUpCastingObservableCollection<TBase, TDerived> : ReadOnlyObservableCollectionBase<TBase>
        where TBase : class
        where TDerived : class, TBase
    {
        private readonly IReadOnlyList<TDerived> source;
        /// <summary>
        /// The source handler is attached while this delegate is non-null and detached when it
        /// becomes null again.
        /// </summary>
        private NotifyCollectionChangedEventHandler subscriptions;

        private ReadOnlyUpCastingObservableCollection(IReadOnlyList<TDerived> source)
        {
            this.source = source;
        }

        /// <summary>
        /// Создать экземпляр класса
        /// </summary>
        /// <typeparam name="TCollection">Тип коллекции</typeparam>
        /// <param name="source">Коллекция</param>
        [NotNull]
        [PublicAPI]
        public static ReadOnlyUpCastingObservableCollection<TBase, TDerived> Create<TCollection>([NotNull] TCollection source)
            where TCollection : class, IReadOnlyList<TDerived>, IList, INotifyCollectionChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new ReadOnlyUpCastingObservableCollection<TBase, TDerived>(source);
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
                // Only the first subscriber attaches to the source, and only the last removal
                // detaches.
                if (subscriptions == null)
                    ((INotifyCollectionChanged)source).CollectionChanged += SourceCollectionChanged;
                subscriptions += value;
            }
            remove
            {
                subscriptions -= value;
                if (subscriptions == null)
                    ((INotifyCollectionChanged)source).CollectionChanged -= SourceCollectionChanged;
            }
        }

        private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // The event arguments are passed through unchanged, since upcasting keeps indexes and
            // items the same.
            subscriptions(this, args);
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

        protected override TBase GetItem(int index)
        {
            // Every TDerived is a TBase, so the item is returned without conversion.
            return source[index];
        }

        /// <summary>
        /// Возвращает перечислитель, выполняющий итерацию по коллекции.
        /// </summary>
        /// <returns>
        /// Перечислитель, который может использоваться для итерации по коллекции.
        /// </returns>
        public override IEnumerator<TBase> GetEnumerator()
        {
            // This works because IEnumerator<T> is covariant and TDerived is a reference type.
            return source.GetEnumerator();
        }

        /// <summary>
        /// Определяет, содержится ли значение в <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <returns>
        /// true, если <paramref name="item"/> найден в <see cref="T:System.Collections.Generic.ICollection`1"/>; в противном случае — false.
        /// </returns>
        /// <param name="item">Объект, который требуется найти в <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        public override bool Contains(TBase item)
        {
            // A null item is looked up as a null TDerived, since the cast below would turn null
            // into a false "not found".
            if (item == default(TBase))
                return source.Contains(default(TDerived));
            // An item of TBase that is not a TDerived cannot be in the source.
            var derivedItem = item as TDerived;
            if (derivedItem == null)
                return false;
            return source.Contains(derivedItem);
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
            ((IList) source).CopyTo(array, index);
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
        public override int IndexOf(TBase item)
        {
            // A null item gets the same handling as in Contains.
            if (item == default(TBase))
                return source.IndexOf(default(TDerived));
            var derivedItem = item as TDerived;
            if (derivedItem == null)
                return -1;
            return source.IndexOf(derivedItem);
        }
    }
}
