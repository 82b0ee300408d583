/*
 * Assigns a delivery operator (a user) to a delivery order. Both the order and the operator must
 * be supplied, or PreCheckArguments throws. WriteChanges resolves the Order stub into a builder,
 * converts the API user into the service user type, assigns it to the delivery and registers the
 * order as changed in the session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8.Editors.Actions
{
	// ReSharper disable once InconsistentNaming
	[Serializable]
	sealed class ChangeDeliveryOperator : IEditActionBase
	{
		/// <summary>
		/// The order to edit; only an existing entity (IEntity) contributes a lockable Id.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		/// <summary>
		/// Required, unlike the marketing source in the sibling action, so this action cannot clear
		/// the operator.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// A new-entity stub yields no id, so the sequence is then empty.
			var deliveryGuid = (Order as IEntity)?.Id;
			if (deliveryGuid != null)
			{
				yield return deliveryGuid.GetValueOrDefault();
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryOperator.Order");
			}

			// The operator is checked here because WriteChanges converts it without a null guard.
			if (DeliveryOperator == null)
			{
				throw new ArgumentNullException("ChangeDeliveryOperator.DeliveryOperator");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// Converts the API user into the service user type that the delivery builder accepts.
			var deliveryOperator = EditSessionWriter.GetUser(DeliveryOperator);
			Apply(order, deliveryOperator, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// The stub check depends on whether the order is new in this session or already
			// exists.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// The operator shows its Id, or its ToString when it has no Id, or "null".
			return GetType().Name +
				": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") +
				"\", DeliveryOperator=\"" + (DeliveryOperator?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null") +
				"\"";
		}

		private static void Apply(IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			// This overwrites any previous operator on the delivery.
			order.Delivery.DeliveryOperator = deliveryOperator;
		}
	}
}
