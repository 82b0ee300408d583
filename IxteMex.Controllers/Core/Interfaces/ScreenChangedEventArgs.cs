using System;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// Аргументы события смены экрана
    /// </summary>
    public sealed class ScreenChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Cостояние экрана
        /// </summary>
        public IViewState State { get; private set; }

        /// <summary>
        /// Перешли на экран
        /// </summary>
        public View View { get; private set; }

        /// <summary>
        /// Создает аргументы события смены экрана
        /// </summary>
        /// <param name="state">Состояние экрана</param>
        /// <param name="view">Экран, на который осуществляется переход</param>
        public ScreenChangedEventArgs(IViewState state, View view)
        {
            // Both values are stored as given, with no null checks.
            State = state;
            View = view;
        }
    }
}
