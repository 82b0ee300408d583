/*
 * Extension helpers that classify order statuses and turn them into localized text. NEW and BILL
 * count as open and only CLOSED counts as closed, so CLOSING, STORNING and DELETED are neither.
 * Printing is allowed only for NEW. ConvertToString maps each of the six listed statuses to a
 * resource string and throws for any other value.
 */
using System.ComponentModel;
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data
{
    public static class OrderStatusExtentions
    {
        #region Static methods

        public static bool IsOpenStatus(this OrderStatus status)
        {
            // For example, CLOSING returns false here and also false from IsClosedStatus.
            return status == OrderStatus.NEW || status == OrderStatus.BILL;
        }

        public static bool IsClosedStatus(this OrderStatus status)
        {
            return status == OrderStatus.CLOSED;
        }

        public static bool PrintAllowed(this OrderStatus status)
        {
            // BILL is open but still returns false here.
            return status == OrderStatus.NEW;
        }

        public static string ConvertToString(this OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.NEW:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusNew;
                case OrderStatus.BILL:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusBill;
                case OrderStatus.CLOSING:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusClosing;
                case OrderStatus.CLOSED:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusClosed;
                case OrderStatus.STORNING:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusStorning;
                case OrderStatus.DELETED:
                    return CurrentCafeSessionOrdersLocalResources.OrderStatusDeleted;

                default:
                    // The message names the unmapped value, for example "OrderStatus.X has no
                    // converter option.", where X is the enum name or its number.
                    throw new InvalidEnumArgumentException($"OrderStatus.{status} has no converter option.");
            }
        }

        #endregion
    }
}
