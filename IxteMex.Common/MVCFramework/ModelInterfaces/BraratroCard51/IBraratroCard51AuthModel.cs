using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Модель для ввода номера карты
	/// </summary>
	public interface IBraratroCard51AuthModel : IDisposable
	{
		/// <summary>
		/// Активна ли кнопка Ok
		/// </summary>
		bool IsOkButtonEnabled { get; }

		/// <summary>
		/// Состояние нампада для ввода номера карты.
		/// </summary>
		IDigitStringValueInputModel CardNumberNumpadState { get; }
	}
}
