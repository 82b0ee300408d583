using System;
using System.Windows.Media;

namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// Кнопка плагина с заданным типом аргументов.
    /// </summary>
    public interface IPluginButton<in TCallbackArgs>
    {
        /// <summary>
        /// Заголовок кнопки.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Иконка кнопки.
        /// </summary>
        Geometry Icon { get; }

        /// <summary>
        /// Обработчик кликов по кнопке в UI.
        /// </summary>
        /// <param name="args">Аргументы обработчика.</param>
        /// <param name="changeMessage">Делегат смены сообщения, выводимого под кнопкой.</param>
        void OnClick(TCallbackArgs args, Action<string> changeMessage);
    }
}
