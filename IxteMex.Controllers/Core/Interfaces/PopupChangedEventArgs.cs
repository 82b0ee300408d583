using System;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// Аргументы события открытия/закрытия поп-апа
    /// </summary>
    public sealed class PopupChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Cостояние окон
        /// </summary>
        public IViewState State { get; private set; }

        /// <summary>
        /// Открытое/закрытое поп-ап окно
        /// </summary>
        public View View { get; private set; }

        /// <summary>
        /// Создает аргументы события поп-апа
        /// </summary>
        /// <param name="state">Состояние окон</param>
        /// <param name="view">Поп-ап окно</param>
        public PopupChangedEventArgs(IViewState state, View view)
        {
            // Both values are stored as given, with no null checks.
            State = state;
            View = view;
        }
    }
}
