/*
 * Binds the shown order to a guest's client card or removes that binding, and works only in the
 * OldBraratroCard entry card mode. Both handlers fetch the order entity by Id and change it
 * through a builder via the orders service. They then save it with the lock token given to the
 * base class. Binding first asks for a card in a popup and, if an opened order already carries the
 * same track, asks the user to confirm.
 */
using System;
using System.Linq;
using System.Windows;

using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.EntryCard.OldBraratroCard
{
    internal sealed class OrderToClientCardBindingController : ControllerWithLocks
    {
        /// <summary>
        /// Only its Id is used, to fetch the order entity before each change.
        /// </summary>
        private readonly IOrderModel order;

        public OrderToClientCardBindingController(IOrderModel order, ILockedObjectsToken token) : base(token)
        {
            // The constructor throws unless the group is in OldBraratroCard mode.
            if (ModelFactory.GroupSettings.EntryCardMode != EntryCardMode.OldBraratroCard)
            {
                throw new InvalidOperationException("OrderToClientCardBindingController available only for old braratroCard");
            }
            
            this.order = order;
            Events.BindOrderToClientCard += Events_BindOrderToClientCard;
            Events.UnbindOrderFromClientCard += Events_UnbindOrderFromClientCard;
        }

        private void Events_UnbindOrderFromClientCard(object sender, RoutedEventArgs routedEventArgs)
        {
            // If no entity is found for the order, nothing is changed.
            var orderEntity = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            if (orderEntity == null)
            {
                return;
            }
            IBaseOrderBuilder orderBuilder = orderEntity.CreateBuilder();
            Services.Orders.UnbindFromClient(orderBuilder);
            // Saved under the controller's lock token.
            orderBuilder.ToBaseOrder().Save(LockedObjectsToken);
        }

        private void Events_BindOrderToClientCard(object sender, RoutedEventArgs routedEventArgs)
        {
            // A null result means no card was entered, and binding is abandoned.
            var guestUser = ViewManager.ShowClientCardInputPopup(null);
            if (guestUser == null)
            {
                return;
            }

            string cardTrack = guestUser.AuthCardInfo.Track;
            // Any currently opened order bound to this track counts as a conflict; only the first
            // one found is named in the question.
            var orderWithSameTrack = ModelFactory.AllOrders.CurrentOpenedOrders.FirstOrDefault(
                o => o.ClientCardBinding != null && o.ClientCardBinding.CardTrack == cardTrack);

            if (orderWithSameTrack != null)
            {
                var question = string.Format(OrderMoveOperationsLocalResources.ClientCardBindingConflictMessageFormat, orderWithSameTrack.Number);
                // Cancelling leaves this order unchanged.
                if (!MessageBox.ShowOkCancel(question, OrderMoveOperationsLocalResources.ClientCardBindingConflictMessageTitle))
                {
                    return;
                }
            }

            var orderEntity = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            if (orderEntity == null)
            {
                return;
            }
            IBaseOrderBuilder orderBuilder = orderEntity.CreateBuilder();
            // The card's payments limit is passed along with the track.
            Services.Orders.BindToClientCard(orderBuilder, cardTrack, guestUser.AuthCardInfo.PaymentsLimit);
            orderBuilder.ToBaseOrder().Save(LockedObjectsToken);
        }
    }
}
