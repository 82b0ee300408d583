/*
 * Finds the point of sale for a payment. The cash register comes from the payment item or, if it
 * has none, from the order's cafe session, and the cash register service then maps that register
 * to its point of sale. Returns null when no register is found or when the service finds no point
 * of sale.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace IxteMex.Api.Extensions
{
    internal static class PaymentItemExtensions
    {
        internal static IPointOfSale GetPointOfSale(this IPaymentItem paymentItem, IBaseOrder order)
        {
            ICashRegister cashRegister = paymentItem.CashRegister ?? TryGetCashRegisterFromOrder(order);

            if (cashRegister == null)
            {
                return null;
            }

            IPointOfSale pointOfSale = ServiceFactory.Instance.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);

            return pointOfSale;
        }

        private static ICashRegister TryGetCashRegisterFromOrder(IBaseOrder order)
        {
            // An empty session id means the order has no session, so no entity lookup is
            // attempted.
            if (order.SessionId == Guid.Empty)
            {
                return null;
            }

            // A session that cannot be found yields a null register instead of an exception.
            ICafeSession session = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(order.SessionId);
            ICashRegister cashRegister = session?.CashRegister;
            return cashRegister;
        }
    }
}
