using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Model for paying with a card. Entry is limited to MaxPaymentSum.
	/// </summary>
	public interface IBraratroCard51PaymentModel : IDisposable
	{
		/// <summary>
		/// Whether the OK button is enabled.
		/// </summary>
		bool IsOkButtonEnabled { get; }

		/// <summary>
		/// The upper limit for the sum entered on the numpad.
		/// </summary>
		decimal MaxPaymentSum { get; }

		/// <summary>
		/// Сумма бонусов на карте.
		/// </summary>
		decimal? BonusesSum { get; }

		/// <summary>
		/// Отображать ли сумму бонусов.
		/// </summary>
		bool ShowBonusesSum { get; }

		/// <summary>
		/// Состояние нампада ввода суммы.
		/// </summary>
		IMoneyValueInputModel SumNumpadState { get; }

		/// <summary>
		/// Указывать ли сумму в SumNumpadState автоматически как точную (экзакт) сумму заказа.
		/// </summary>
		bool SetExactSum { get; }
	}
}
