/*
 * Contract for the signed-in session: current and last users with observable change streams, the
 * current user's permission collection and waiter team, and Can flags that gate navigation and
 * views.
 */
using System;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ISessionModel
	{
		ObservableCollectionEx<Permission> CurrentUserPermissions { get; }

		IObservable<IUser> CurrentUserChanged { get; }

		IObservable<IUser> LastUserChanged { get; }

		IUser CurrentUser { get; }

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
