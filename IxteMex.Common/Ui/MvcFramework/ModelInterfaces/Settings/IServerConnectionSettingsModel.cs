using System;
using System.Reactive;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Модель формы первого запуска системы
	/// </summary>
	public interface IServerConnectionSettingsModel : IDisposable
    {
		/// <summary>
		/// Модель числового поля ввода
		/// </summary>
		IDigitStringValueInputModel PinpadNumpadState { get; }

		/// <summary>
		/// Значение свойства "Адрес сервера"
		/// </summary>
		string ServerUrl { get; set; }

		/// <summary>
		/// Значение свойства "Имя пользователя"
		/// </summary>
		string UserName { get; set; }

		/// <summary>
		/// Значение свойства "Пароль"
		/// </summary>
		string UserPassword { get; set; }

		/// <summary>
		/// Значение свойства "Сообщение об ошибке"
		/// </summary>
		string ErrorMessage { get; set; }

		/// <summary>
		/// Значение свойства "Код подключения"
		/// </summary>
		string Code { get; set; }

		/// <summary>
		/// Признак, что код подключения корректен.
		/// </summary>
		bool IsConnectionCodeValid { get; }

		/// <summary>
		/// Признак, что код подключения не пустой.
		/// </summary>
		bool IsNotEmptyConnectionCode { get; }

		/// <summary>
		/// Признак, что свойства подключения к серверу корректны.
		/// </summary>
		bool IsServerConnectionPropertiesValid { get; }

		/// <summary>
		/// Признак, что ввёл данные корректно.
		/// </summary>
		bool IsValidInput { get; }
    }
}
