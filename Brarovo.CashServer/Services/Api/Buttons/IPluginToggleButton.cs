using System;
using System.Windows.Media;

namespace Brarovo.CashServer.Services.Api.Buttons {
	/// <summary>
	/// This non-generic form lets callers hold any toggle button and fetch its icon without knowing
	/// its callback argument type.
	/// </summary>
	public interface IPluginToggleButton : IPluginButtonBase {
		/// <summary>
		/// Получает содержимое кнопки в виде иконки.
		/// </summary>
		/// <param name="iconString">Строка, описывающая иконку плагина из диалога настройки плагина.</param>
		Geometry GetIcon(string iconString);
	}

	/// <summary>
	/// The "in" modifier makes this contravariant: a button written for a base argument type can
	/// serve where a derived argument type is expected. OnClick receives the previous state tuple
	/// and returns the replacement.
	/// </summary>
	public interface IPluginToggleButton<in TCallbackArgs> : IPluginToggleButton, IPluginButtonBase<TCallbackArgs> {
		/// <summary>
		/// Обработать нажатие на кнопку.
		/// </summary>
		/// <param name="args">Аргументы для обработки нажатия на кнопку.</param>
		/// <param name="state">Значение состояния.</param>
		/// <param name="changeMessage">Метод обратного вызова для обновления данных в кнопке на экране.</param>
		/// <returns>Новое значение состояния.</returns>
		(string message, bool isActive, string state) OnClick(TCallbackArgs args, (string message, bool isActive, string state) state, Action<string> changeMessage);

		/// <summary>
		/// Получить состояние кнопки.
		/// </summary>
		/// <param name="args">Аргументы для обработки нажатия на кнопку.</param>
		/// <returns>Значения состояний кнопки.</returns>
		(string message, bool isActive, string state) GetState(TCallbackArgs args);
	}
}
