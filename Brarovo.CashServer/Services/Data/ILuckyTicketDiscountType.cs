using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Discount type whose item is built from the ticket number, secret and percent rather than
	/// from a fixed rate.
	/// </summary>
	public interface ILuckyTicketDiscountType : IBaseDiscountType, IServerEntity
	{
		/// <summary>
		/// Создает DiscountItem для данного типа скидки по заданным данным
		/// </summary>
		IDiscountItem CreateDiscountItem (DiscountSource source, IAuthData authData, string cardNumber,
			string cardSecret, decimal discountPercent);
	}
}
