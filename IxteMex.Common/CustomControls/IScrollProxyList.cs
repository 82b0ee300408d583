using System;
using System.Collections;

namespace IxteMex.Common.CustomControls
{
    /// <summary>
    /// Интерфейс прокси-списка, который проверяет <see cref="IEnumerable.GetEnumerator"/> из <see cref="IList"/>
    ///     и подставляет соотвествующие значения или null
    /// </summary>
    public interface IScrollProxyList : IList
    {
        /// <summary>
        /// Срабатывает при обновлении прокси-списка
        /// </summary>
        event EventHandler ProxyListUpdated;

        /// <summary>
        /// Устанавливает количество видимых элементов
        /// </summary>
        /// <param name="count">Количество видимых элементов</param>
        void SetVisibleItemsCount(int count);

        /// <summary>
        /// Общее количество элементов за все страницы
        /// </summary>
        int SourceItemsCount { get; }

        /// <summary>
        /// Смещение видимых элементов в списке
        /// </summary>
        int ItemOffset { get; set; }
    }
}
