using System;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	/// <summary>
	/// Model for activating a gift certificate within an order.
	/// </summary>
	public interface IBraratroCard5CertificateActivationModel : IDisposable
	{
		/// <summary>
		/// Активна ли кнопка Ok
		/// </summary>
		bool IsOkButtonEnabled { get; }

		/// <summary>
		/// Данные авторизации по карте
		/// </summary>
		AuthorizationData AuthData { get; set; }

		/// <summary>
		/// Состояние нампада для ввода номера карты.
		/// </summary>
		IDigitStringValueInputModel CardNumberNumpadState { get; }

		/// <summary>
		/// Заказ, в котором проводится активация подарочного сертификата.
		/// </summary>
		IBaseOrder Order { get; }
	}
}
