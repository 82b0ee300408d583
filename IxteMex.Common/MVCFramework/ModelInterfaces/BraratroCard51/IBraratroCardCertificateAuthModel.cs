using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Model for entering the number of a certificate card.
	/// </summary>
	public interface IBraratroCardCertificateAuthModel : IDisposable
	{
		/// <summary>
		/// Состояние нампада для ввода номера карты.
		/// </summary>
		IDigitStringValueInputModel CardNumberNumpadState { get; }
	}
}
