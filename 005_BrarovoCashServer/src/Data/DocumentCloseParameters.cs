/*
 * Carries the parameters for closing a document as an order. The constructor passes the closing
 * user, the auth data, the cafe session and the prices to the base, along with an empty discount
 * list, several nulls and the current time. It then sets the document's destination customer as
 * the counteragent on the payment event.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data
{
	internal sealed class DocumentCloseParameters : OrderCloseParameters
	{
	    public DocumentCloseParameters(
	        IDocument document,
            IAuthData closeAuth, 
            ICafeSession cafeSession,
            IOrderPrices orderPrices
	        )
            : base(closeAuth.User, document, closeAuth, cafeSession, null, orderPrices, null, System.Array.Empty<IAppliedDiscountItem>(), null, System.DateTime.Now)
	    {
            PaymentEvent.SetCounteragent(document.DestinationCustomer);
	    }

        public override IOrderPaymentEvent BuildPaymentEvent(IBaseOrder order)
        {
            // The assignment inside the call zeroes ChangeSum and hands that same zero to the
            // event.
            PaymentEvent.SetChangeSum(ChangeSum = 0);
            PaymentEvent.SetPaymentByType(PaymentByType);
            PaymentEvent.DiscountData = new List<IAppliedDiscountItem>();
            PaymentEvent.SetCloseTime(System.DateTime.Now);
            return PaymentEvent;
        }
	}
}
