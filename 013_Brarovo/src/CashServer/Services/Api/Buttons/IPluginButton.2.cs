using System;

namespace Brarovo.CashServer.Services.Api.Buttons {
	/// <summary>
	/// Аналог IPluginButton, но которая может возвращать результат.
	/// </summary>
	public interface IPluginButton<in TCallbackArgs, out TResult>: IPluginButton {
		/// <summary>
		/// Метод, описывающий, что нужно делать при нажатии кнопки на стороне плагина.
		/// Если OnClick выбрасывает исключение - при нажатии кнопки оно будет залогировано в файл (на Кассе или на Back Office).
		/// 
		/// Внимание! Оно не будет показано пользователю везде (например, при открытом модале!)
		/// Поэтому плагинам, которые выполняют действия с открытым модалом, следует сообщать о возникших ошибках самостоятельно.
		/// </summary>
		/// <returns>Объект, который будет возвращен при выполнении функции "GetResult&lt;IPluginButtonWithResult&gt;" в CashServerLib.
		/// </returns>
		TResult OnClick(TCallbackArgs args, Action<string> changeMessage);
	}
}
