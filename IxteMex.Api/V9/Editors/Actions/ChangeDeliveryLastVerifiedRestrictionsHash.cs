/*
 * Sets the last verified delivery restrictions hash on a delivery order as one step of an edit
 * session. Before writing, the session calls PreCheckArguments and CheckEntityStubs, and
 * GetLockableEntitiesIds offers the order's Id for locking. WriteChanges then gets the order
 * builder from the session's created entities or the context cache, overwrites the hash, and
 * registers the order as changed. The action demands no permissions.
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
	internal sealed class ChangeDeliveryLastVerifiedRestrictionsHash : IEditActionBase
	{
		public string LastVerifiedDeliveryRestrictionsHash { get; set; }
		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Yields the order's Id only when Order implements IEntity. Otherwise the sequence is
		/// empty and no lock is requested.
		/// </summary>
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
				throw new ArgumentNullException(nameof(ChangeDeliveryLastVerifiedRestrictionsHash) + "." + nameof(Order));
		}

		/// <summary>
		/// The hash is copied without checks, so a null hash clears the stored value.
		/// AddChangedDeliveryOrder runs after Apply so the changed builder is recorded in the
		/// session cache.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var lastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(lastVerifiedDeliveryRestrictionsHash, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderBuilder order, SessionContext context)
		{
			order.Delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is checked against the session number and action index. Any other stub is
			// checked as an existing delivery order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Concatenating a null hash gives empty quotes. Order is shown as its Id when it is an
			// entity, otherwise as its own text, and otherwise as "null".
			return GetType().Name + ": "
			       + nameof(LastVerifiedDeliveryRestrictionsHash) + "=\"" + LastVerifiedDeliveryRestrictionsHash + "\", "
			       + nameof(Order) + "=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
		}
	}
}
