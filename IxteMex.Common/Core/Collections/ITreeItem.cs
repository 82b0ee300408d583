using System.Collections.Generic;

namespace IxteMex.Common.Core.Collections
{
    /// <summary>
    /// Интерфейс для элементов дерева
    /// </summary>
    public interface ITreeItem<out T> where T : ITreeItem<T>
    {
        /// <summary>
        /// Все подэлементы элемента дерева
        /// </summary>
        IReadOnlyList<T> Children { get; }

        /// <summary>
        /// Если у элемента дерева есть <see cref="Children">подэлементы</see>
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Включать ли элемент в линейный список (вместе с объектами, которые не реализуют интерфейс <see cref="ITreeItem{T}"/>) при построении <see cref="ITreeModel{TObj,TData,TKey}.LinearItems"/>
        /// </summary>
        /// <remarks><see cref="ITreeItem{T}.HasChildren"/> может быть равен <see langword="false"/>, но этот флаг равен <see langword="true"/></remarks>
        bool IncludeInLinearList { get; }
    }
}
