using System;
using System.ComponentModel;

namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// Contravariant in the click arguments, so a button accepting a base argument type also serves
    /// derived ones.
    /// </summary>
    public interface IPluginButton<in TCallbackArgs> : IPluginButton, INotifyPropertyChanged
    {
        /// <summary>
        /// Обрабатывает нажатие кнопки плагина
        /// </summary>
        /// <param name="args">Контекст нажатия кнопки</param>
        /// <param name="changeMessage">Функцию, переданную в метод, необходимо вызвать в момент изменения сообщения кнопки</param>
        void OnClick(TCallbackArgs args, Action<string> changeMessage);
    }
}
