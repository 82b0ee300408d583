using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The order state questions of <see cref="IOrderService"/> that the front asks before it
    /// deletes, pays or shows an order: what the order holds (items, printed items, payments,
    /// prepays, donations).
    /// </summary>
    internal sealed partial class OrderService
    {
        /// <summary>An order is empty while nothing was ever added to it: no item (even deleted) and no payment.</summary>
        public bool IsEmpty(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.Count == 0 && order.Payments.Count == 0 && order.Donations.Count == 0;
        }

        public bool IsEmptyFastChequeOrder(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.IsFastFoodOrder() && IsEmpty(order);
        }

        public bool HasNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any();
        }

        /// <summary>Printed items are those sent to the kitchen (they have a print time).</summary>
        public bool HasPrintedNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any(item => item.PrintTime.HasValue);
        }

        public bool HasNonPrintedNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any(item => !item.PrintTime.HasValue);
        }

        /// <summary>An order is prepaid while it holds a prepayment that was not removed.</summary>
        public bool IsPrepaid(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.GetPrepayItems().Any(item => item.IsVisibleInPrepayments());
        }

        /// <summary>An order is donated while it holds a donation that was not removed.</summary>
        public bool IsDonated(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Donations.Any(item => item.Status.NotIn(PaymentItemStatus.Removed, PaymentItemStatus.RemovedWithoutPrinting));
        }

        /// <summary>Whether every payment item of the order is processed (by the server or externally).</summary>
        public bool AllItemsProcessed(IBaseOrder baseOrder)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            return baseOrder.Payments.All(item => item.IsProcessedPayment());
        }

        public decimal GetProcessedPaymentSum(IBaseOrder baseOrder)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            return baseOrder.ProcessedPaymentsSum();
        }

        /// <summary>
        /// What DeleteOrder accepts: no printed item that is still in the order, no prepay sum,
        /// and (as the front's order model asks) no donation.
        /// </summary>
        public bool CanDelete(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return !order.Items.Any(item => item.PrintTime.HasValue && !item.IsDeleted())
                   && order.GetPrepaySum() == 0
                   && !IsDonated(order);
        }

        /// <summary>
        /// The cafe session setting CanDeleteOrdersOutOfSession: all orders, none, or only those
        /// whose deletion writes nothing off (no item removed with a write-off, no removed
        /// cooked item).
        /// </summary>
        public bool CanDeleteOutOfSession(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var setup = ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession;
            if (setup == CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL)
                return true;
            if (setup != CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY)
                return false;

            return !order.Items.Any(item => item.DeletionMethod?.ShouldWriteoff == true) && order.RemovedOrderItems.Count == 0;
        }

        /// <summary>
        /// The user's own order needs CAN_HAVE_ORDERS; another waiter's order is open to the
        /// user when the section lets waiters open others' orders, the waiter is of the user's
        /// team, or the user may access others' tables; a reserve's order with no waiter needs
        /// CAN_EDIT_RESERVES (the permissions 009's ReserveEditController asks when this says no).
        /// </summary>
        public bool HasEditPermissions(IBaseOrder order, IUser currentUser)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (currentUser == null)
                throw new ArgumentNullException(nameof(currentUser));

            if (order.Waiter == null)
                return order.ReserveId == Guid.Empty || currentUser.Allowed(Permission.CAN_EDIT_RESERVES);

            if (currentUser.Equals(order.Waiter))
                return currentUser.Allowed(Permission.CAN_HAVE_ORDERS);

            return order.RestaurantSection.WaiterCanOpenOthersOrders
                   || WaiterTeamHelper.IsSameWaiterTeam(currentUser, order.Waiter)
                   || currentUser.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES);
        }
    }
}
