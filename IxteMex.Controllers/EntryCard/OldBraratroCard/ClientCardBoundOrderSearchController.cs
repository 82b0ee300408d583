/*
 * Opens the order bound to a guest's card whenever GuestAuthorized is raised, for example by
 * GuestAuthorizationController. The handler sets a busy flag and queues the search on the UI
 * dispatcher. The search finds currently opened orders whose client card track equals the guest's
 * track. It then creates a new bound order, opens the single match, or lets the user pick among
 * several. The flag is cleared when the search ends, and two other events detach and reattach the
 * handler to pause this behaviour.
 */
using System;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.EntryCard.OldBraratroCard
{
    internal sealed class ClientCardBoundOrderSearchController : Controller
    {
        /// <summary>
        /// True from the moment a search is queued until it finishes; authorizations arriving in
        /// between are dropped.
        /// </summary>
        private bool processingSearchAndOpen;

        public ClientCardBoundOrderSearchController()
        {
            Events.GuestAuthorized += Events_GuestAuthorized;
            // Suspending and resuming only remove and re-add the GuestAuthorized handler.
            Events.SuspendClientCardBoundOrderSearch += (_1, _2) => Events.GuestAuthorized -= Events_GuestAuthorized;
            Events.ResumeClientCardBoundOrderSearch += (_1, _2) => Events.GuestAuthorized += Events_GuestAuthorized;
        }

        private void Events_GuestAuthorized(object sender, ModelEventArgs<IGuestUser> e)
        {
            if (processingSearchAndOpen)
            {
                return;
            }
            processingSearchAndOpen = true;

            // The search runs later on the UI dispatcher; the flag stays set until its finally
            // block runs.
            UiDispatcher.ExecuteAsync(() => SearchAndOpenCardBoundOrder(e.Model));
        }

        internal void SearchAndOpenCardBoundOrder(IGuestUser guest)
        {
            try
            {
                string cardTrack = guest.AuthCardInfo.Track;
                var orders =
                    ModelFactory.AllOrders.CurrentOpenedOrders.Where(
                        o => o.ClientCardBinding != null && o.ClientCardBinding.CardTrack == cardTrack).ToList();

                // Example: with two opened orders bound to the same track the user picks one in a
                // popup, and a popup closed with no choice opens nothing.
                switch (orders.Count)
                {
                    case 0:
                        // открыть новый счёт, привязанный к карте гостя
                        CreateAndOpenCardBoundOrder(guest);
                        break;
                    case 1:
                        // открыть счёт, привязанный к карте гостя
                        Controllers.GetOrderOperations().OpenCardBoundOrder(orders.Single().Id, LockedObjectsTokenExtensions.Empty);
                        break;
                    default:
                        // выбор счёта из нескольких найденных
                        var orderModel = ViewManager.ShowOpenOrderSelectPopup(orders);
                        if (orderModel != null)
                            Controllers.GetOrderOperations().OpenCardBoundOrder(orderModel.Id, LockedObjectsTokenExtensions.Empty);
                        break;
                }
            }
            finally
            {
                // Reset even when opening throws, so later authorizations are handled again.
                processingSearchAndOpen = false;
            }
        }

        /// <summary>
        ///  Открывает новый счёт, привязанный к карте гостя.
        /// </summary>
        private static void CreateAndOpenCardBoundOrder(IGuestUser guestUser)
        {
            var user = ModelFactory.GetWaiterById(CurrentUser.Id);
            var table = Services.Orders.GetDefaultTable();
            // Permissions come from the default table: CAN_HAVE_ORDERS always, plus
            // OPEN_MULTIPLE_ORDERS_ON_TABLE when that table already holds orders.
            var permissions = Permission.CAN_HAVE_ORDERS.AsSequence();
            if (ModelFactory.GetTable(table).Orders.Count > 0)
                permissions = permissions.ContinueWith(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);

            // A null result from the permission check stops the creation.
            if (MessageBox.ShowCheckPermissions(permissions, false) == null)
            {
                return;
            }

            var orderOperations = Controllers.GetOrderOperations();
            var orderType = orderOperations.GetOrderTypeForNewRegularOrder(Services.Orders.TryGetFastFoodSection());
            // An empty order type means no type was obtained for a new regular order, so nothing
            // is created.
            if (orderType.IsEmpty)
            {
                return;
            }

            var holder = ModelFactory.AllOrders.CreateOrder(user, new TablesList(table), -1, 1, orderType.Value, null);
            // Without a successful lock the new order is neither bound nor opened.
            if (!holder.IsSuccessLock)
                return;

            // The holder's locked objects are used both to save the binding and to open the order,
            // and the holder is disposed afterwards.
            using (holder)
            {
                IBaseOrderBuilder orderBuilder = holder.Target.CreateBuilder();
                Services.Orders.BindToClientCard(orderBuilder, guestUser.AuthCardInfo.Track, guestUser.AuthCardInfo.PaymentsLimit);
                orderBuilder.ToBaseOrder().Save(holder.LockedObjects);
                orderOperations.OpenCardBoundOrder(holder.Target.Id, holder.LockedObjects);
            }
        }
    }
}
