using System.Windows.Controls;

namespace IxteMex.Common.CustomControls
{
    /// <summary>
    /// Обьект, который размещает переданные объекты по слотам
    /// </summary>
    public interface ISlotPanel
    {
        /// <summary>
        /// Ориентация слотов (по горизонтали, по вертикали)
        /// </summary>
        Orientation Orientation { get; }

        /// <summary>
        /// Нужно ли разбивать на страницы
        /// </summary>
        bool IsPaged { get; }

        /// <summary>
        /// Количество колонок
        /// </summary>
        int Columns { get; }

        /// <summary>
        /// Количество строк
        /// </summary>
        int Rows { get; }

        /// <summary>
        /// Количество отображаемых объектов
        /// </summary>
        int ItemsCount { get; }

        /// <summary>
        /// Действительное количество колонок
        /// </summary>
        int ActualColumns { get; }

        /// <summary>
        /// Действительное количество строк
        /// </summary>
        int ActualRows { get; }
    }
}
