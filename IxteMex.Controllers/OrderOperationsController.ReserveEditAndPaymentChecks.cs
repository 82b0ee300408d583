/*
 * Gate checks run before reserve editing and order deletion. Each check returns true to let the
 * caller go on, and false after showing a message or when the user declines. Reserve checks go by
 * the current user's permissions and may ask for another user's permission. Payment checks ask
 * Services.Orders about the order's payments and may delete unprocessed ones.
 */
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// The edit permission passes at once. A user without view permission gets a denial whose
        /// text depends on IsBanquet. A user who can view but not edit is asked for edit
        /// permission, and passes when ShowCheckPermission returns non-null.
        /// </summary>
        private static bool CanEditReserveOrBanquet(IReserve reserve)
        {
            if (CurrentUser.Allowed(Permission.CAN_EDIT_RESERVES))
            {
                return true;
            }

            if (!CurrentUser.Allowed(Permission.CAN_VIEW_RESERVES))
            {
                MessageBox.ShowOk(reserve.IsBanquet ? CommonUILocalResources.BanquetEditDenied : CommonUILocalResources.ReserveEditDenied, CommonUILocalResources.Reserves);
                return false;
            }

            return MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES) != null;
        }

        /// <summary>
        /// Asks for the edit permission without first checking the current user's own rights.
        /// </summary>
        private static bool CheckCanEditReservesOrBanquets()
        {
            return MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES) != null;
        }

        /// <summary>
        /// Despite the name, returns true when the order has no processed payments; false means a
        /// processed payment blocks deletion.
        /// </summary>
        private static bool CheckOrderHasProcessedPayments(IBaseOrder order)
        {
            if (!Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                return true;
            }

            MessageBox.ShowOk(TableViewsLocalResources.UnableToDeleteOrderWithProcessedPayment, TableViewsLocalResources.ConfirmDeleteOrderTitle);
            return false;
        }

        /// <summary>
        /// Orders without only-unprocessed payments pass unchanged. Otherwise, any non-preliminary
        /// payment needs user confirmation before all payments are deleted through the builder.
        /// Returns false only when that confirmation is cancelled.
        /// </summary>
        private static bool DeleteUnprocessedPaymentsIfNeed(IBaseOrderEntity order)
        {
            if (Services.Orders.DoesOrderHaveOnlyUnprocessedPayments(order))
            {
                if (order.GetPaymentItems().Any(pi => !pi.IsPreliminary)
                    && !MessageBox.ShowOkCancel(TableViewsLocalResources.DeleteOrderWithNewPayments, TableViewsLocalResources.ConfirmDeleteOrderTitle))
                {
                    return false;
                }
                Services.Orders.DeletePayments(order.Builder);
            }

            return true;
        }
    }
}
