/*
 * Edit action that sets a delivery order's customer-authorized flag to true. WriteChanges resolves
 * the order builder from the session's created entities or entity cache, Apply checks and sets the
 * flag, and the order is then registered as changed; the other members validate the Order stub and
 * expose its id for locking.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase
	{
		static void Apply(
			IDeliveryOrderBuilder order,
			SessionContext context)
		{
			// Runs before the assignment, so the flag is only written after the delivery's state
			// has passed this check.
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroBiz");

			order.Delivery.IsCustomerAuthorizedInBraratroBiz = true;
		}

		/// <summary>
		/// Заказ на доставку.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only a stub that is an existing entity has an id to lock; a new-entity stub yields
			// an empty sequence.
			if (Order is IEntity id)
			{
				yield return id.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) { throw new ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroBiz.Order"); }
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New stubs are checked against this session number and action index, existing ones as
			// delivery order entities.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Prints the entity id when there is one, otherwise the stub's own text, otherwise
			// "null".
			return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
		}
	}
}
