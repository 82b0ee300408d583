using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Элемент статус-бара
    /// </summary>
    public interface IStatusBarItem : IDisposable
    {
        /// <summary>
        /// Состояние
        /// </summary>
        StatusBarItemState State { get; }

        /// <summary>
        /// Изменяет статус.
        /// </summary>
        /// <param name="newText">Новый текст.</param>
        /// <param name="hasProblem">Есть ли проблемы.</param>
        void ChangeStatus(string newText, bool hasProblem = false);
    }
}
