/*
 * Reassigns the delivery operator of a delivery order as one action of an edit session.
 * PreCheckArguments rejects a missing order or operator, and CheckEntityStubs validates the order
 * stub. WriteChanges resolves the order stub and the API user to server entities, sets the
 * operator and registers the order as changed in the session cache. Only an order that is an
 * IEntity is offered for locking, and no permissions are demanded.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliveryOperator : IEditActionBase 
    {
        private static void Apply(IDeliveryOrderBuilder order, IUser deliveryOperator, SessionContext context)
        {
            order.Delivery.DeliveryOperator = deliveryOperator;
        }

		public IDeliveryOrderStub Order { get; set; }
		public IxteMexApiV7::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
			// Yields the order's Id only when the stub is an IEntity; otherwise nothing is
			// reported for locking.
			if (Order is IEntity order) yield return order.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) throw new ArgumentNullException("ChangeDeliveryOperator.Order");
			if (DeliveryOperator == null) throw new ArgumentNullException("ChangeDeliveryOperator.DeliveryOperator");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Passing createdEntities lets an order created by an earlier action in this session
			// be resolved alongside cached existing orders.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			var deliveryOperator = EditSessionWriter.GetUser(DeliveryOperator);
			Apply(order, deliveryOperator, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-entity stub is checked against its session number and action index, while any
			// other stub is checked as an existing delivery order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Each value prints its Id when it is an IEntity, else its ToString(), else "null".
			return $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", DeliveryOperator=\"{(DeliveryOperator as IEntity)?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null"}\"";
		}
	}
}
