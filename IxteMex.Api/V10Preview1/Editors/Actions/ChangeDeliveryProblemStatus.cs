/*
 * Sets or clears the problem flag on the delivery of one delivery order as a single edit-session
 * action. The order stub is checked as either a new or an existing entity, and a null order is
 * rejected. When writing, the stub is resolved to an order builder, the flag is copied onto its
 * delivery, and the order is added to the session cache's changed orders.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class ChangeDeliveryProblemStatus : IEditActionBase
	{
		public Boolean HasProblem { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
	// Only a stub that is an IEntity yields its id; any other stub yields nothing, so no entity is
	// locked.
	if (Order is IEntity __guid) yield return __guid.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// An empty list means this action demands no permissions.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
	if (Order == null)
		throw new ArgumentNullException(nameof(ChangeDeliveryProblemStatus) + "." + nameof(Order));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var hasProblem = HasProblem;
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(hasProblem, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(bool hasProblem, IDeliveryOrderBuilder order, SessionContext context)
		{
	order.Delivery.HasProblem = hasProblem;
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
		{
			if (Order is INewEntityStub)
			{
				// A new stub is checked against the session number and action index. Any other
				// stub is checked as an existing delivery order entity.
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
				return;
			}
			EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
	}

		public override string ToString()
		{
			// Order prints as its id when it is an IEntity, otherwise as its own text, or as
			// "null" when missing.
			return string.Format(@"{0}: HasProblem=""{1}"", Order=""{2}""", GetType().Name, HasProblem, Order is IEntity __guid ? __guid.Id.ToString() : Order?.ToString() ?? "null");
		}
	}
}
