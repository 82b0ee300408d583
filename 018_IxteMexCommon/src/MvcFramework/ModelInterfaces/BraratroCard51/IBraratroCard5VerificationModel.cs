using System;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Model for confirming a phone number with a code.
	/// </summary>
	public interface IBraratroCard5VerificationModel : IDisposable
	{
		/// <summary>
		/// Активна ли кнопка Ok
		/// </summary>
		bool IsOkButtonEnabled { get; }

		/// <summary>
		/// Состояние нампада для ввода кода верификации
		/// </summary>
		IDigitStringValueInputModel VerificationCodeNumpadState { get; }

		/// <summary>
		/// Текущий код верификации, который сейчас необходимо отправить.
		/// </summary>
		string CurrentVerificationCode { get; set; }

		/// <summary>
		/// Общее количество отправленных кодов верификации.
		/// </summary>
		int SentVerificationCodesCount { get; set; }

		/// <summary>
		/// Количество попыток проверки текущего кода верификации.
		/// </summary>
		int TryVerifyCurrentCodeCount { get; set; }

		/// <summary>
		/// Заказ, в котором проводится авторизация.
		/// </summary>
		IBaseOrder Order { get; }

		/// <summary>
		/// Введенный пользователем номер телефона
		/// </summary>
		string PhoneNumber { get; }
	}
}
