using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.Data.Attributes;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Non-cash payment type that is paid with vouchers.
	/// </summary>
	public interface IVoucherPaymentType : INonCashPaymentType
	{
		/// <summary>
		/// Флаг определяющий, является ли сумма платежа номинальным значением(сумме всех ваучеров). Был введен из-за сложности с переносом оплат со старого механизма.
		/// </summary>
		bool IsAmountNominal { get; }
	}
}
