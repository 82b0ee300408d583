/*
 * Handles a table's alerts popup. Choosing another alerted order makes it the model's selected
 * order. Resetting the waiter's last-change time first checks whether the user may touch that
 * order. It then locks the order through the popup's lock token, resets the time on a builder and
 * saves under the lock.
 */
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class AlertsController : PopupControllerWithLocks
    {
        public AlertsController( ITableModel model,
                                 IPopup control,
                                 ILockedObjectsToken token)
            : base( control, token)
        {
            this.model = model;

            Events.ChooseAnotherAlertedOrder += Events_OnChooseAnotherAlertedOrder;
            Events.ResetLastChangeTimeByWaiter += Events_OnResetLastChangeTimeByWaiter;
        }
    
        private void Events_OnChooseAnotherAlertedOrder( object sender, ModelEventArgs<IOpenedOrderInfoModel> args )
        {
            model.SelectedAlertedOrder = args.Model;
        }

        private void Events_OnResetLastChangeTimeByWaiter( object sender, ModelEventArgs<IAlertModel> args )
        {
            var orderInfo = model.SelectedAlertedOrder;

            // The reset stops only when all four hold: the section forbids opening others' orders,
            // the order belongs to someone else, that waiter is outside the current user's team,
            // and the permission prompt returns null.
            if( !orderInfo.Section.RestaurantSection.WaiterCanOpenOthersOrders &&
                !orderInfo.Waiter.IsCurrentUser &&
                !WaiterTeamHelper.IsSameWaiterTeam( CurrentUserWaiterTeam, orderInfo.Waiter.User ) &&
                MessageBox.ShowCheckPermission( Permission.CAN_ACCESS_OTHERS_TABLES, false ) == null )
            {
                return;
            }

            var order = Services.FrontEntities.Get<IBaseOrderEntity>( orderInfo.BaseOrder.Id );

            // The lock is released when the using block ends; if it cannot be taken, the reset is
            // skipped without a message.
            using(var @lock = order.GetLock( LockedObjectsToken, true ))
            {
                if( !@lock.IsSuccessLock )
                {
                    return;
                }

                var builder = order.CreateBuilder();

                Services.Orders.ResetLastChangeTimeByWaiterToNow( builder );

                // The save is given the locked objects, so it writes under the same lock that was
                // checked above.
                builder.ToBaseOrder().Save( @lock.LockedObjects );
            }
        }

      

        private readonly ITableModel model;
    }
}
