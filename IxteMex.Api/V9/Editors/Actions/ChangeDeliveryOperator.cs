/*
 * Assigns a delivery operator user to a delivery order as an edit-session action. Both the order
 * and the operator must be supplied, and only the order is offered for locking. WriteChanges
 * resolves the order builder, maps the API user to the server-side user, stores it on the delivery
 * and registers the order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryOperator : IEditActionBase
	{
		public IDeliveryOrderStub Order { get; set; }
		public IUser DeliveryOperator { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var entity = Order as IEntity;
			if (entity != null)
				yield return entity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
				throw new ArgumentNullException(nameof(ChangeDeliveryOperator) + "." + nameof(Order));
			// Unlike the marketing source action, this one makes the user mandatory. WriteChanges
			// passes DeliveryOperator to GetUser with no null guard, so it depends on this check
			// running first. As a result, the action cannot clear the operator.
			if (DeliveryOperator == null)
				throw new ArgumentNullException(nameof(ChangeDeliveryOperator) + "." + nameof(DeliveryOperator));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// Converts the API user into the server-side IUser that Apply stores on the delivery.
			var deliveryOperator = EditSessionWriter.GetUser(DeliveryOperator);

			Apply(order, deliveryOperator, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(IDeliveryOrderBuilder order, global::Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			order.Delivery.DeliveryOperator = deliveryOperator;
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is checked against the session number and action index. Any other stub is
			// checked as an existing delivery order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Order and DeliveryOperator are each shown as their Id when they are entities,
			// otherwise as their own text, and otherwise as "null".
			return GetType().Name + ": "
				   + $"{nameof(Order)}=\"{((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", "
				   + $"{nameof(DeliveryOperator)}=\"{((DeliveryOperator as IEntity)?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null")}\"";
		}
	}
}
