using System;
using System.Windows.Input;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins {
    /// <summary>Модель набора интерактивных кнопок</summary>
    public interface IPluginButtonsModel {
        /// <summary>Состояние, указывающее на разрешение взаимодействия с кнопками</summary>
        Boolean IsEnabled {
            // When false, none of the buttons in the set can be used.
            get;
            set;
        }

        /// <summary>Одиночная кнопка без набора</summary>
        /// <remarks>
        /// Если данный атрибут не задан, 
        /// свойство <see cref="PluginButtonCommand"/> трактуется как вызов списка кнопок.
        /// </remarks>
        IPluginButtonModel SingleButton { get; }

        /// <summary>Команда по взаимодействию с кнопками</summary>
        ICommand PluginButtonCommand { get; }
    }

    /// <summary>Модель набора интерактивных кнопок, параметризованная по типу контекста вызова</summary>
    public interface IPluginButtonsModel<in TCallbackArgs, out TResult> : IPluginButtonsModel {
        /// <summary>Регистрация обработчика команд по взаимодействию кнопок с контекстом вызова</summary>
        /// <param name="handler">делегат обработки, получающий контекст вызова и делегат для возврата строки статуса</param>
        /// <returns>IDisposable для управления сроком жизни обработки</returns>
        /// <exception cref="ArgumentNullException"><paramref name="handler"/> is null</exception>
        IDisposable RegisterCallContextHandler(Action<Func<TCallbackArgs, Action<String>, TResult>> handler);
    }
}
