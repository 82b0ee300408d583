/*
 * Extends the base session model with the current user's permissions, waiter team and personal
 * session state. It adds an observable stream of last-user changes and flags for which views the
 * user may open.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ISessionModel : ISessionModelBase
    {
        ObservableCollectionEx<Permission> CurrentUserPermissions { get; }

        IObservable<IUser> LastUserChanged { get; }

        IWaiterTeam CurrentUserWaiterTeam { get; }

        IUser LastUser { get; }

        bool IsPersonalSessionOpened { get; }

        bool CanViewDelivery { get; }

        bool CanViewGoToOrdersList { get; }

        bool CanViewGoToCurrentOrder { get; }

        bool CanViewTabsByWaiter { get; }

        bool CanViewClosedOrderSums { get; }
    }
}
