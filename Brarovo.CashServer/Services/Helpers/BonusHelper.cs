/*
 * Works out how much of an order was paid in cash or by card, net of change, and tells whether a
 * payment item is cash or card.
 */
using System.Linq;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class BonusHelper
	{
		public static decimal GetCashAndCardPaymentPartSum(this Data.Orders.IBaseOrder order, Data.IOrderCloseParameters closeParameters)
		{
			// Only cash and card items are summed, then change is subtracted. For example, cash
			// 1000 plus card 500 with change 200 gives 1300.
			return order.Payments.Where(p => p.IsCardOrCashPaymentItem()).Sum(p => p.Sum) - closeParameters.ChangeSum;
		}

		public static bool IsCardOrCashPaymentItem(this Data.IPaymentItem paymentItem)
		{
			var paymentDataType = paymentItem.Type;
			// An item with no type counts as neither cash nor card.
			return paymentDataType != null && (paymentDataType.IsCash() || paymentDataType.IsCard());
		}
	}
}
