/*
 * Contract for a service that holds a LoyaltyResult for each order, keyed by the order Guid, and
 * publishes changes to those results as observables. Implementations must be initialized through
 * IInitable and released through IDisposable. Callers can read a stored result without waiting,
 * subscribe to one order's results, or refresh an order as a task, either normally or through the
 * silent variant. Coupons are bound and unbound through an IBaseOrderBuilder rather than an
 * IBaseOrder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	public interface IBraratroCard51DiscountsCachingService : IInitable, IDisposable
	{
		/// <summary>
		/// Each item pairs an order Guid with a LoyaltyResult, so one subscription can receive
		/// results for different orders.
		/// </summary>
		IObservable<Pair<Guid, LoyaltyResult>> LoyaltyChanges { get; }

		IObservable<LoyaltyResult> GetObservableForOrderLoyaltyChanges(Guid orderId);

		LoyaltyResult TryGetOrderLoyalty(Guid orderId);

		IEnumerable<IBraratroCardDiscountItem> GetDiscountsFor(IBaseOrder order);

		void ClearDiscountCache();

		Task<LoyaltyResult> UpdateOrder(IBaseOrder order);

		/// <summary>
		/// invalidCouponsResult defaults to null, so callers may leave it out.
		/// </summary>
		Task<IReadOnlyCollection<CouponValidationStatusResult>> BindCouponsToOrderAsync(IBaseOrderBuilder orderBuilder, List<CouponValidationStatusResult> invalidCouponsResult = null);

		Task UnbindAllCouponsFromOrderAsync(IBaseOrderBuilder order);

		bool IsInvalidCouponException(BrarovoException exception);

		Task<LoyaltyResult> UpdateOrderSilent(IBaseOrder order);
	}
}
