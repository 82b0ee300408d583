/*
 * Edit-session action that reassigns the waiter of an order. PreCheckArguments only requires both
 * the order stub and the waiter to be present. WriteChanges resolves the order builder and the
 * user, runs CheckArguments, and applies the change through the orders service unless that user is
 * already the waiter. In every case that passes the checks, the builder is then recorded as
 * changed in the context cache.
 */
extern alias IxteMexApiV9;
#nullable enable

using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using Service = Brarovo.CashServer.Services.Data.IUser;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Changes <see cref="IOrderInfo.Waiter"/>. Available only in edit sessions created with API version 9 or above.
	/// <para>
	/// Version: 9.0.
	/// </para>
	/// </summary>
	[Serializable]
	internal sealed partial class ChangeOrderWaiter : IEditActionBase
	{
		/// <inheritdoc cref="ChangeOrderWaiter.Order"/>
		public IOrderStub? Order { get; set; }

		/// <inheritdoc cref="ChangeOrderWaiter.Waiter"/>
		public IxteMexApiV9::IxteMex.Api.Data.Security.IUser? Waiter { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only the order is locked, and only when its stub is an IEntity; the waiter is never
		/// listed.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity orderEntity)
			{
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) throw new ArgumentNullException(nameof(ChangeOrderWaiter) + "." + nameof(Order));
			if (Waiter == null) throw new ArgumentNullException(nameof(ChangeOrderWaiter) + "." + nameof(Waiter));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object>? createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var orderBuilder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// Resolves the API user to a service user before any check runs.
			var waiter = EditSessionWriter.GetUser(Waiter);
			CheckArguments(orderBuilder, waiter, context);

			Apply(orderBuilder, waiter, context);
			context.CachedEntities.AddChangedOrder(orderBuilder);
		}

		private void CheckArguments(IBaseOrderBuilder order, Service waiter, SessionContext context)
		{
			// The session user must pass the cashier check before the new waiter is validated.
			EditSessionWriter.CheckCashier(context.User);
			EditSessionWriter.CheckOrderWaiterForChanging(waiter);
			// Any status but closed or deleted is accepted, not only open orders.
			EditSessionWriter.CheckOrderStatusIsNotClosedOrDeleted(order.Status);
			EditSessionWriter.CheckOrderIsNotDelivery(order);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			// Deleted users cannot become waiters.
			EditSessionWriter.CheckUserIsNotDeleted(waiter);
		}

		private static void Apply(IBaseOrderBuilder order, Service waiter, SessionContext context)
		{
			// Same waiter id: returns without calling the service, although WriteChanges still
			// registers the order as changed.
			if (order.Waiter.Id == waiter.Id)
			{
				return;
			}

			ServiceFactory.Instance.Orders.ChangeWaiter(order, waiter, false);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub?)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// The waiter is shown by id only when it is an IEntity; any other value prints as
			// "null".
			return $"{GetType().Name}: {nameof(Order)}=\"{(Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\", {nameof(Waiter)}=\"{(Waiter is IEntity waiterEntity ? waiterEntity.Id.ToString() : "null")}\"";
		}
	}
}
