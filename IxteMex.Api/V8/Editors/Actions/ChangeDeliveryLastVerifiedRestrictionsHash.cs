/*
 * An edit action that stores a restrictions hash on a delivery order. It follows the same flow as
 * the other delivery edit actions: stubs are validated, an existing order's id is offered for
 * locking, and WriteChanges resolves the order, applies the value and marks the order changed.
 * Apply performs no status checks, and PreCheckArguments checks only Order, so any hash, including
 * null, is written.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V8.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryLastVerifiedRestrictionsHash : IEditActionBase
	{
		private static void Apply(
			string lastVerifiedDeliveryRestrictionsHash,
			IDeliveryOrderBuilder order,
			SessionContext context)
		{
			var delivery = order.Delivery;
			// Overwrites the previous hash unconditionally; a null value clears it.
			delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
		}
		
		#pragma warning disable 1591
		
		public string LastVerifiedDeliveryRestrictionsHash { get; set; }
		public IDeliveryOrderStub Order { get; set; }
		
		#pragma warning restore 1591

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only stubs that are IEntity yield an id; new-order stubs lock nothing.
			var id = (Order as IEntity)?.Id;
			if (id != null)
				yield return id.Value;
		}

		System.Collections.Generic.IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// The hash itself is optional, so only the order reference is required.
			if (Order == null)
				throw new ArgumentNullException("ChangeDeliveryLastVerifiedRestrictionsHash.Order");
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var lastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
			// Looks up the order among entities created earlier in the session or the cached
			// entities, so the action also works on an order created in the same session.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(lastVerifiedDeliveryRestrictionsHash, order, context);
			// Runs after Apply so that the cache records the builder that holds the new hash.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var entity = Order;
			// New stubs are checked against the session and action numbers; other stubs must name
			// an existing delivery order entity.
			if (entity is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)entity, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(entity);
		}

		public override string ToString()
		{
			// The hash is printed in quotes; a null hash appears as empty quotes.
			return $"{GetType().Name}: LastVerifiedDeliveryRestrictionsHash=\"{LastVerifiedDeliveryRestrictionsHash}\", Order=\"{(Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null")}\"";
		}
	}
}
