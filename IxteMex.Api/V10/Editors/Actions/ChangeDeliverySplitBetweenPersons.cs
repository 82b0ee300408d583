/*
 * Records a change to whether a delivery order is split between persons, as one serializable
 * action of an edit session. The session validates the action through PreCheckArguments and
 * CheckEntityStubs, and locks the order's id when the stub is an existing entity. Later
 * WriteChanges resolves the stub to an order builder, sets the delivery's flag on it and registers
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
	internal sealed class ChangeDeliverySplitBetweenPersons: IEditActionBase {

		public bool SplitBetweenPersons { get; set; }
		public IDeliveryOrderStub Order { get; set; }

		#region Implementation of IEditActionBase ...

		string IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Only a stub that is also an IEntity yields an id; for any other stub the sequence is
		/// empty and nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			if (Order is IEntity orderEntity) {
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			// No permission beyond the session's own is demanded for this change.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			// Rejects a missing order up front, so WriteChanges never resolves a null stub.
			if (Order == null) throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var splitBetweenPersons = this.SplitBetweenPersons;
			// The lookup gets both the entities created earlier in this session and the cache, so
			// the stub can name an order added by a previous action.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(splitBetweenPersons, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex) {
			// New-entity stubs are checked against the session and action numbers, and any other
			// stub must refer to an existing delivery order entity.
			if (Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
			}
		}

		#endregion

		private static void Apply(bool splitBetweenPersons, Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context) {
			order.Delivery.SplitBetweenPersons = splitBetweenPersons;
		}

		public override string ToString() {
			// Prints the id for entity stubs, otherwise the stub's own text, or "null" when Order
			// is unset.
			return String.Format("{0}: SplitBetweenPersons=\"{1}\", Order=\"{2}\"", this.GetType().Name, SplitBetweenPersons, Order is IEntity ? Order.Id.ToString() : ((object)Order)?.ToString() ?? "null");
		}
	}
}
