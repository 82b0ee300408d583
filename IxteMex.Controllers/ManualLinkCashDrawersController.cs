/*
 * Keeps the list of cash-drawer link items in sync with the server mapping of cash-drawer holders
 * to users, and lets the operator bind or unbind employees. A refresh event rebuilds the list from
 * a newly fetched mapping. The bind and unbind events first change the link through
 * Services.CashDrawers, then patch a freshly fetched mapping with the chosen user and rebuild.
 * Every rebuild runs through Update(IDictionary).
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
    internal sealed class ManualLinkCashDrawersController : Controller
    {
        private readonly IManualLinkCashDrawersModel model;
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();

        public ManualLinkCashDrawersController( IManualLinkCashDrawersModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            this.model = model;

            Common.Ui.MvcFramework.Events.RefreshCashDrawersList += (s, e) => Update();
            Common.Ui.MvcFramework.Events.CashDrawerToUserBind += Events_CashDrawerToUserBind;
            Common.Ui.MvcFramework.Events.CashDrawerToUserUnBind += Events_CashDrawerToUserUnBind;

            AddDisposable(System.Reactive.Disposables.Disposable.Create(() => cancellationToken.Cancel()));

            Update();
        }

        private void Events_CashDrawerToUserBind(object sender, ModelEventArgs<ICashDrawerLinkModel> e)
        {
            // Offers only employees who have a personal session, hold at least one of the four
            // listed permissions and have no cash drawer yet on this item's register, so nobody
            // already linked there is listed.
            Func<IUser, bool> filter = user => Services.Users.HasPersonalSession(user) && user.AllowedAny(
                Permission.CAN_HAVE_ORDERS, Permission.CAN_AUTH_PAY_IN_OUT, Permission.CAN_STORN_CLOSED_ORDERS, Permission.CAN_PROCESS_PREPAY) &&
                !Services.CashDrawers.GetUserCashDrawers(e.Model.CashRegister, user).Any();

            UserSelectionResult result = Controllers.GetUserOperation().SearchUser(filter, CommonLocalResources.ChooseEmployeeForCashDrawerLink);
            if (result == null)
                return;
            var user = result.User;
        
            // CashDrawer may be null, which gives a null drawer id; the last argument is the id of
            // the current active session's user.
            Services.CashDrawers.Add(e.Model.CashRegister.Id, e.Model.CashDrawer?.Id, user.Id, Services.CurrentUser.ActiveSession.User.Id);
            var cashDrawersWithUsers = Services.CashDrawers.GetCashDrawersWithUsers();
            IList<IUser> users;
            // The chosen user is merged into the refetched mapping without duplicates: appended to
            // an existing holder list, or added as a one-element array for a new holder.
            if (cashDrawersWithUsers.TryGetValue(e.Model.CashDrawerHolder, out users))
            {
                if (!users.Contains(user))
                    users.Add(user);
            }
            else
            {
                cashDrawersWithUsers.Add(e.Model.CashDrawerHolder,new[]{user});
            }
            Update(cashDrawersWithUsers);
        }

        private void Events_CashDrawerToUserUnBind(object sender, ModelEventArgs<ICashDrawerLinkModel> e)
        {
            if(!e.Model.Users.Any())
                return;

            var users = e.Model.Users.ToList();

            // A single linked user is taken without asking; otherwise the chooser popup is shown,
            // and cancelling it yields null and ends the handler.
            var user2unbind = users.Count == 1 ? users.First() : ViewManager.ShowChooserPopup<IUser>(users, user => user.Name, CommonLocalResources.ChooseEmployeeForCashDrawerUnlink).GetValueOrDefault();
            if (user2unbind == null)
                return;

            // The unbind must be confirmed in this dialog; false leaves the link unchanged.
            if (!ViewManager.ShowUnbindCashDrawer(e.Model.CafeSession, e.Model.CashDrawerHolder, user2unbind, users))
                return;

            Services.CashDrawers.Remove(e.Model.CashRegister.Id, e.Model.CashDrawer?.Id, user2unbind.Id, Services.CurrentUser.ActiveSession.User.Id);
            var cashDrawersWithUsers = Services.CashDrawers.GetCashDrawersWithUsers();
            IList<IUser> usersList;
            // The unbound user is dropped from the refetched holder's list, if present, before
            // rebuilding.
            if (cashDrawersWithUsers.TryGetValue(e.Model.CashDrawerHolder, out usersList))
            {
                if (usersList.Contains(user2unbind))
                {
                    usersList.Remove(user2unbind);
                }
            }
            
            Update(cashDrawersWithUsers);
        }

        private void Update()
        {
            var cashDrawersWithUsers = Services.CashDrawers.GetCashDrawersWithUsers();
            Update(cashDrawersWithUsers);
        }

        /// <summary>
        /// Builds one item per cash-drawer holder of each active cafe session that can be taken for
        /// use, and replaces model.Items in one Set call; holders missing from the mapping get an
        /// empty list.
        /// </summary>
        private void Update(IDictionary<ICashDrawerHolder, IList<IUser>> cashDrawersWithUsers)
        {
            var models = new List<ICashDrawerLinkModel>();
            foreach (var cafeSession in Services.CafeSessions.ActiveCafeSessions.Select(cafeSession => cafeSession))
            {
                var unblocking = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister);
                // Null means other cash operations block this register; the session is logged and
                // skipped, so its holders are left out of the list.
                if (unblocking == null)
                {
                    Log.WarnFormat("Cannot manage cash drawer because some cash operations are blocking the cash register “{0}”.", cafeSession.CashRegister);
                    continue;
                }
                // The handle is disposed with the controller, not at the end of this pass.
                AddDisposable(unblocking);

                foreach (var cashDrawerHolder in Services.CashDrawers.GetAllCashDrawerHolders(cafeSession.CashRegister))
                {
                    IList<IUser> users;

                    if (!cashDrawersWithUsers.TryGetValue(cashDrawerHolder, out users))
                    {
                        users = new List<IUser>();
                    }

                    models.Add(CreateCashDrawerLinkModel(cafeSession, cashDrawerHolder, users));
                }
            }

            model.Items.Set(models);
        }

        /// <summary>
        /// Rejects nulls, which is why Update passes an empty list for a holder without users.
        /// </summary>
        private static ICashDrawerLinkModel CreateCashDrawerLinkModel(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IList<IUser> users)
        {
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");
            if (cashDrawerHolder == null)
                throw new ArgumentNullException("cashDrawerHolder");
            if (users == null)
                throw new ArgumentNullException("users");

            return ModelFactory.GetCashDrawerLink(cafeSession, cashDrawerHolder, users);
        }
    }
}
