/*
 * Marks a delivery order's IsCustomerAuthorizedInBraratroBiz flag as true, as one serializable
 * action in an edit session. PreCheckArguments rejects a missing Order, and CheckEntityStubs
 * validates the stub as either new or existing. WriteChanges resolves the order's builder, applies
 * the change through Apply, and registers the builder as changed in the session's entity cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
#pragma warning disable 1591

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
	[Serializable]
	internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase
	{
		#region IEditActionBase

		#region Data members

		public IDeliveryOrderStub Order { get; set; }
		#endregion

		#region IEditActionBase implementation

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Only an Order that is an existing entity contributes its Id for locking, so a new-entity
		/// stub makes this sequence empty.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var orderEntity = Order as IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
			if (orderEntity != null) yield return orderEntity.Id;
			yield break;
		}

		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The array is empty, so this action asks for no permissions of its own.
			return new Brarovo.Data.Permission[]
			{
			};
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroBiz.Order");
			}
		}

		#region private void Apply()

		private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
		{
			// The check runs before the assignment, so if it throws the flag is left unset.
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroBiz");
			// This action only ever sets the flag to true and has no way to clear it.
			order.Delivery.IsCustomerAuthorizedInBraratroBiz = true;
		}
		#endregion

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Both the session's created entities and the cache are passed in, so Order may name
			// an order created earlier in the session or one that already exists.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(order, context);
			// Registering the builder after Apply records the modified order in the session cache.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-entity stub is checked against the session number and action index; any other
			// stub must resolve to an existing IDeliveryOrderEntity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}
		#endregion
		#endregion

		#region Object methods

		public override string ToString()
		{
			// Shows the Id for an entity order, "null" when Order is unset, and the stub's own
			// text otherwise.
			return GetType().Name + ": Order=\"" + (Order is IEntity ? Order.Id.ToString() : (Order == null ? "null" : Order.ToString())) + "\"";
		}
		#endregion
	}
}
#pragma warning restore 1591
