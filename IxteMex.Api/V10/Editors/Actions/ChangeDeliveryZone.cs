/*
 * Records a change to the zone of a delivery order as one serializable action of an edit session,
 * in the same shape as the other delivery actions. The session checks that an order is given and
 * that its stub is valid, and locks the order's id when it is an existing entity. WriteChanges
 * then resolves the stub to an order builder, assigns the zone text to its delivery and registers
 * the order as changed in the session cache.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Data.Migrations.V931.Model;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using Brarovo.Data.Migrations.V7800.Trail;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using Brarovo.Data.Migrations.V8600.Company.Trail;
using System.ComponentModel;

namespace IxteMex.Api.V10.Editors.Actions {
	[Serializable]
	internal sealed class ChangeDeliveryZone: IEditActionBase {

		/// <summary>
		/// Zone is not validated in PreCheckArguments, so null or empty text is written to the
		/// delivery as given.
		/// </summary>
		public string Zone { get; set; }
		public IDeliveryOrderStub Order { get; set; }

		#region Implementation of IEditActionBase ...

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			// A stub that is not an IEntity contributes no id, leaving nothing to lock.
			if (Order is IEntity orderEntity) {
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Order == null) throw new ArgumentNullException("ChangeDeliveryZone.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var zone = this.Zone;
			// Created entities are passed along with the cache so that an order made earlier in
			// the same session resolves too.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(zone, order, context);
			// The order is registered as changed only after the zone is assigned.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex) {
			if (Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
			}
		}

		#endregion

		/// <summary>
		/// The session context is accepted but not used; only the delivery's Zone is set.
		/// </summary>
		private static void Apply(string zone, Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context) {
			order.Delivery.Zone = zone;
		}

		public override string ToString() {
			// Order shows as its id for entity stubs, as the stub's text otherwise, and as "null"
			// when unset.
			return this.GetType().Name + ": Zone=\"" + Zone + "\", Order=\"" + (Order is IEntity ? Order.Id.ToString() : ((object)Order)?.ToString() ?? "null") + "\"";
		}
	}
}
