using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Payment made with vouchers.
	/// </summary>
	public interface IVoucherPaymentItem : IPaymentItem
	{
		/// <summary>
		/// Количество ваучеров
		/// </summary>
		int Count { get; set; }
	}
}
