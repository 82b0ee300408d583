/*
 * Contract for a discount handler: ProcessDiscount takes an order builder, the applied discount
 * and a lock token, while CancelDiscount takes no token.
 */
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	public interface IDiscountDriver
	{
		/// <summary>
		/// The token lets an implementation use CheckLock or IsValid to confirm that the objects it
		/// touches are locked.
		/// </summary>
		void ProcessDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem item, ILockedObjectsToken token);

		void CancelDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem appliedDiscountItem);
	}
}
