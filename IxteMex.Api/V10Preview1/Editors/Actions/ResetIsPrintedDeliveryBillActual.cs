/*
 * Clears a delivery order's IsPrintedBillActual flag as one step of an edit session.
 * PreCheckArguments rejects a null Order, and CheckEntityStubs validates the stub. WriteChanges
 * resolves the stub to a delivery order builder through EditSessionWriter, runs its
 * new-or-unconfirmed check, clears the flag and registers the order as changed in the session
 * cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
	{
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity) yield return entity.Id; // entity is null for a new entity stub
		}
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		public IDeliveryOrderStub Order {get; set;}

		string IEditActionBase.Description => this.GetType().Name;

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order is null) throw new ArgumentNullException("ResetIsPrintedDeliveryBillActual.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// Apply runs before AddChangedDeliveryOrder, so if the check inside Apply throws, the
			// order is never registered as changed.
			Apply(order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
		{
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsPrintedBillActual");
			order.Delivery.IsPrintedBillActual = false;
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New stubs are validated against the session number and action index, while existing
			// stubs are validated as IDeliveryOrderEntity.
			if (Order is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// This prefers the entity Id and falls back to the stub's own ToString; it prints
			// "null" when Order is unset, for example before PreCheckArguments has run.
			return $"{nameof(ResetIsPrintedDeliveryBillActual)}: {nameof(Order)}=\"{((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\"";
		}
	}
}
