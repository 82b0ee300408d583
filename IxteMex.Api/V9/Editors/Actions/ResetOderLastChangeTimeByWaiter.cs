/*
 * Stamps an order's last-change-by-waiter time with the current local time as one edit-session
 * action. WriteChanges resolves the order builder from the Order stub and rejects delivery,
 * fast-food, non-open or inaccessible orders. It then sets the time and registers the order as
 * changed in the session cache. The other members validate the stub, offer the order id for
 * locking and declare no permissions.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using V900 = IxteMex.Api.V9;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ResetOderLastChangeTimeByWaiter : IEditActionBase
	{
		private static void Apply([NotNull] IBaseOrderBuilder order, SessionContext context)
		{
			// Local DateTime.Now, not UTC, so the stored value follows the server clock and time
			// zone.
			order.LastChangeTimeByWaiter = DateTime.Now;
		}

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only a stub that is also an IEntity yields an id; any other stub gives an empty
		/// sequence, so nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if(Order is IEntity orderEntity) yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(Order == null) throw new ArgumentNullException("ResetOderLastChangeTimeByWaiter.Order");
		}

		private void CheckArguments(IBaseOrderBuilder order, SessionContext context)
		{
			// The type exclusions run before the status check, so a closed delivery order fails
			// with NotSupportedException rather than a status error.
			if(order is IDeliveryOrder) throw new NotSupportedException("Changing order last change time by waiter is not supported for delivery order. Delivery orders aren't related to table alerts.");
			if(order.IsFastFoodOrder()) throw new NotSupportedException("Changing order last change time by waiter is not supported for FastFood order. FastFood orders aren't related to table alerts.");
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// Validation precedes Apply, so a rejected order is neither modified nor added to the
			// changed set.
			CheckArguments(order, context);
			Apply(order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if(Order is INewEntityStub os) EditSessionWriter.CheckNewEntityStub((NewEntityStub) os,  sessionNumber, actionIndex);
			else EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Yields the type name with the order id for an entity stub, otherwise the stub's own
			// text, or "null" when Order is unset.
			return $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
	}
}
