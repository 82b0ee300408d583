using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Операции входа и выхода пользователя из системы
	/// </summary>
	public interface ILoginOperationsController
	{
		/// <summary>
		/// Авторизация по пину
		/// </summary>
		/// <param name="setErrorText">Метод для вывода ошибки в UI</param>
		/// <param name="setSuccessText">Метод для вывода сообщения об успехе в UI</param>
		bool TryLoginByPin(string pin, Action<string, bool> setErrorText, Action<string, bool> setSuccessText);

		/// <summary>
		/// Card login for a user already found from the card; the callbacks report errors and
		/// success to the UI.
		/// </summary>
		bool LoginByCard(IUser user, Action<string, bool> setErrorText, Action<string, bool> setSuccessText = null);

		/// <summary>
		/// Key login for a user already found from the key; it reports through the same callbacks
		/// as card login.
		/// </summary>
		bool LoginByKey(IUser user, Action<string, bool> setErrorText, Action<string, bool> setSuccessText);

		/// <summary>
		/// Ends the current user's session.
		/// </summary>
		void Logout();
	}
}
