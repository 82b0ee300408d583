/*
 * Payment item that is initialized from an order builder and can then be edited against a delivery
 * order and customer; both calls return a bool result.
 */
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data {
	public interface IInitializablePaymentItem {
		/// <summary>
		/// The card parameter defaults to null, so callers without card info can leave it out.
		/// </summary>
		bool Initialize(IBaseOrderBuilder orderBuilder, PaymentCreationPath paymentCreationPath, bool force, bool interactive, ICardInfo card = null);

		bool Edit(IDeliveryOrderBuilder order, ICustomer customer, bool force);
	}
}
