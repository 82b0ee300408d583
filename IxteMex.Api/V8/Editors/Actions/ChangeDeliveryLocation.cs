/*
 * An edit action that sets a delivery order's latitude and longitude. Validation, locking and stub
 * checks match the other delivery edit actions. WriteChanges resolves the order, writes both
 * coordinates through Apply and registers the order as changed in the session cache. Apply has no
 * status check and no range check on the coordinates.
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
	internal sealed class ChangeDeliveryLocation : IEditActionBase
	{
		private static void Apply(
			double? latitude,
			double? longitude,
			IDeliveryOrderBuilder order,
			SessionContext context)
		{
			var delivery = order.Delivery;
			// Both coordinates are always written together, so a null in either one clears that
			// coordinate even when the other is supplied.
			delivery.Latitude = latitude;
			delivery.Longitude = longitude;
		}
		
		#pragma warning disable 1591
		
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
		public IDeliveryOrderStub Order { get; set; }
		
		#pragma warning restore 1591

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// An id is yielded only for a stub that is an IEntity, so a new order contributes
			// nothing to locking.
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
			// The coordinates are nullable and are not validated here; only the order must be
			// present.
			if (Order == null)
				throw new ArgumentNullException("ChangeDeliveryLocation.Order");
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var latitude = Latitude;
			var longitude = Longitude;
			// Resolves the stub through the session's created entities and the cached entities, so
			// the order may be one created earlier in the same session.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(latitude, longitude, order, context);
			// Runs after Apply so that the cache holds the builder carrying the new coordinates.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var entity = Order;
			// New stubs are verified against the session and action index; any other stub must be
			// an existing delivery order entity.
			if (entity is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)entity, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(entity);
		}

		public override string ToString()
		{
			// A null coordinate appears as empty quotes, for example Latitude="".
			return $"{GetType().Name}: Latitude=\"{Latitude}\", Longitude=\"{Longitude}\", Order=\"{(Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null")}\"";
		}
	}
}
