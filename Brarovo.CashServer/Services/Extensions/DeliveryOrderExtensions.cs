/*
 * Decides whether a delivery order is picked up by the customer and computes how much of a
 * delivery order's payments should be paid out, and from which open cafe session.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using System.Linq;
using log4net;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class DeliveryOrderExtensions
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(DeliveryOrderExtensions));

        public static bool IsSelfService(this IDeliveryOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            return IsSelfService(order.OrderType);
        }

        private static bool IsSelfService(IOrderType orderType)
        {
            if (orderType == null)
                throw new ArgumentNullException(nameof(orderType));
            // Common (non-delivery) order types are rejected, so the result is true only for
            // DeliveryPickup and false for the remaining delivery types.
            if (orderType.OrderServiceType == OrderServiceTypes.Common)
                throw new ArgumentException("Delivery order cannot be with 'Common' order type.");
            return orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup;
        }

        /// <summary>
        /// Each guard below logs a warning and returns sum 0 with a null session: an empty session
        /// id, a session that is not among the active ones, or a session whose cash register is not
        /// a local device.
        /// </summary>
        public static Tuple<decimal, ICafeSession> GetSumAndSessionToPayOut(this IDeliveryOrder deliveryOrder)
        {
            var sessionId = deliveryOrder.SessionId;
            if (sessionId == Guid.Empty)
            {
                Log.Warn($"Cannot make pay out for delivery #{deliveryOrder.Number} ({deliveryOrder.Id}): session id is null.");
                return new Tuple<decimal, ICafeSession>(0, null);
            }
            var session = ServiceFactory.Instance.CafeSessions.ActiveCafeSessions.FirstOrDefault(s => s.Id == sessionId);
            if (session == null)
            {
                Log.Warn($"Cannot make pay out for delivery #{deliveryOrder.Number} ({deliveryOrder.Id}): cafe session is closed.");
                return new Tuple<decimal, ICafeSession>(0, null);
            }
            var localCashRegisters = ServiceFactory.Instance.LocalDevices.CashRegisters;
            var cashRegister = session.CashRegister;
            if (!localCashRegisters.Contains(cashRegister))
            {
                Log.Warn($"Cannot make pay out for delivery #{deliveryOrder.Number} ({deliveryOrder.Id}): cash register is not local.");
                return new Tuple<decimal, ICafeSession>(0, null);
            }

            // Сумма подключенных типов оплат в счете
            var sumToPayOut = deliveryOrder.Payments
                .Where(p => p.Status == Brarovo.Data.PaymentItemStatus.Processed && p.IsCanDebt())
                .Sum(p => p.Sum);
            // Example: processed debt-capable payments of 500 and 300 with change 50 give 750; a
            // missing CloseInfo counts as zero change.
            var changeSum = deliveryOrder.CloseInfo?.ChangeSum ?? 0;
            return new Tuple<decimal, ICafeSession>(sumToPayOut - changeSum, session);
        }
    }
}
