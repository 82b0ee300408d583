using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;
using Wintellect.PowerCollections;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Сущности с автоматической сортировкой в процессе добавлении
    /// </summary>
    /// <typeparam name="T">Тип сущностей</typeparam>
    public sealed class SortedEntityObservableSet<T> : EntityObservableSet<T> where T : IEntity
    {
        /// <summary>
        /// This comparison decides where every inserted item goes. Changing an item so that its
        /// sort key changes needs UpdatePosition to restore the order.
        /// </summary>
        private readonly Comparison<T> comparison;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="comparison">Сравнение для элементов коллекции</param>
        public SortedEntityObservableSet([NotNull] Comparison<T> comparison)
        {
            this.comparison = comparison;
        }

        /// <summary>
        /// <para>
        /// Перемещает элемент коллекции из указанного индекса в другое место коллекции
        /// </para>
        /// <para>
        /// В отсортированной коллекции запрещено перемещать элементы
        /// </para>
        /// </summary>
        /// <param name="oldIndex">Прежний индекс перемещаемого элемента</param>
        /// <param name="newIndex">Новый индекс перемещаемого элемента</param>
        protected override void MoveItem(int oldIndex, int newIndex)
        {
            throw new NotSupportedException("Moving items in sorted collection is not allowed");
        }

        /// <summary>
        /// <para>
        /// Заменяет элемент в указанном индексе
        /// </para>
        /// <para>
        /// В отсортированной коллекции запрещена замена элементов
        ///</para>
        /// </summary>
        /// <param name="index">Индекс, в котором нужно заменить элемент</param>
        /// <param name="item">Новое значение для элемента</param>
        protected override void SetItem(int index, T item)
        {
            throw new NotSupportedException("Setting items in sorted collection is not allowed");
        }

        /// <summary>
        /// <para>
        /// Вставляет элемент в коллекцию в указанной позиции.
        /// </para>
        /// <para>
        /// В отсортированной коллекции запрещены вставки внутрь коллекции.
        /// Элементы всегда помещаются в позицию, соответствующую порядку сортировки.
        /// </para>
        /// </summary>
        /// <param name="index">Индекс, в который нужно вставить элемент</param>
        /// <param name="item">Элемент, который нужно вставить</param>
        protected override void InsertItem(int index, T item)
        {
            // Only appends such as Add are accepted, because they pass an index equal to Count.
            // Any other index would mean a caller-chosen position inside the order.
            if (index < Count)
            {
                throw new NotSupportedException("Inserting items in sorted collection is not allowed");
            }

            int newIndex;
            // The binary search supplies the insertion index that keeps the set ordered, and the
            // requested index is ignored.
            Algorithms.BinarySearch(this, item, comparison, out newIndex);
            base.InsertItem(newIndex, item);
        }

        /// <summary>
        /// <para>
        /// Обновляет позицию элемента в соответствии с актуальным порядком сортировки.
        /// </para>
        /// <para>
        /// В результирующей коллекции обновленный элемент будет перемещен на новую позицию.
        /// </para>
        /// </summary>
        /// <param name="item">Элемент, для которого нужно обновить позицию</param>
        public void UpdatePosition(T item)
        {
            // An item not yet in the set is added rather than moved.
            if (ContainsItem(item))
            {
                UpdatePositionInTransaction(item);
            }
            else
            {
                Add(item);
            }
        }


        private void UpdatePositionInTransaction(T item)
        {
            // The remove and re-add run in one transaction, presumably so observers see a single
            // change instead of a removal followed by an insertion.
            using (InTransaction())
            {
                Remove(item);
                Add(item);
            }
        }
    }
}
