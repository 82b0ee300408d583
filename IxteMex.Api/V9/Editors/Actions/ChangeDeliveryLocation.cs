/*
 * Writes a latitude and longitude onto a delivery order within an edit session. Validation
 * requires only the order, and the order's Id is offered for locking when Order is an entity.
 * WriteChanges gets the order builder from the session's created entities or the cache, sets both
 * coordinates together, and marks the order changed.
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
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryLocation : IEditActionBase
	{
		/// <summary>
		/// Both coordinates are nullable and copied without checks, so a null clears the stored
		/// value rather than keeping it. No range is enforced here.
		/// </summary>
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
		public IDeliveryOrderStub Order { get; set; }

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
				throw new ArgumentNullException(nameof(ChangeDeliveryLocation) + "." + nameof(Order));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var latitude = Latitude;
			var longitude = Longitude;
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			// Apply always writes both fields together. For example, Latitude 55.7 with Longitude
			// null leaves the delivery with a latitude and no longitude.
			Apply(latitude, longitude, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(double? latitude, double? longitude, IDeliveryOrderBuilder order, SessionContext context)
		{
			order.Delivery.Latitude = latitude;
			order.Delivery.Longitude = longitude;
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// string.Format renders a null coordinate as empty quotes, for example Latitude="".
			// Order is shown as its Id when it is an entity.
			return string.Format("{0}: {1}=\"{2}\", {3}=\"{4}\", {5}=\"{6}\"",
				GetType().Name,
				nameof(Latitude), Latitude,
				nameof(Longitude), Longitude,
				nameof(Order), (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}
	}
}
