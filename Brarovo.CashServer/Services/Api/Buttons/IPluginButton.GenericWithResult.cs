using System;
using System.ComponentModel;

namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// кнопка плагина
    /// </summary>
    public interface IPluginButton<in TCallbackArgs, out TResult> : IPluginButton, INotifyPropertyChanged
    {
        /// <summary>
        /// Обработка события клика по кнопке 
        /// </summary>
        /// <param name="args">
        /// Передаваемый по контексту объект, будет соответствовать типу кнопки.
        /// </param>
        /// <param name="changeMessage">
        /// Изменяет текст контекстного окна в соответствии с результатом работы OnClick.
        /// В случае плагинной обработки происходит асинхронное ожидание OnClick.
        /// По окончании ожидания вызывается сообщение changeMessage и скрывается окно с прогрессбаром.
        /// </param>
        TResult OnClick(TCallbackArgs args, Action<string> changeMessage);
    }
}
