/*
 * Marks a delivery order as delivered, as one serializable action in an edit session. After
 * PreCheckArguments rejects a missing Order and CheckEntityStubs validates the stub, WriteChanges
 * resolves the order's builder. It then hands the builder to the deliveries service through Apply
 * and records the builder as changed in the session's entity cache.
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
	internal sealed class SetDeliveryDelivered : IEditActionBase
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

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var orderEntity = Order as IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
			// A new-entity stub has no Id yet, so it adds nothing to the lock list.
			if (orderEntity != null) yield return orderEntity.Id;
			yield break;
		}

		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The array is empty, so this action requires no permissions of its own.
			return new Brarovo.Data.Permission[]
			{
			};
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				// The class name in the parameter name shows which action had the missing Order.
				throw new ArgumentNullException("SetDeliveryDelivered.Order");
			}
		}

		#region private void Apply()

		private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
		{
			// The whole state change is delegated to the shared deliveries service, which works
			// directly on the builder.
			ServiceFactory.Instance.Deliveries.SetDeliveryDelivered(order);
		}
		#endregion

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// The lookup gets both created entities and the cache, so Order can be a new or an
			// existing order.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(order, context);
			// The builder is added as changed only after the service call has modified it.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is validated by session and action position; otherwise Order must resolve
			// to an existing IDeliveryOrderEntity.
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
			// Falls back to "null" or the stub's own text when Order is not an entity.
			return GetType().Name + ": Order=\"" + (Order is IEntity ? Order.Id.ToString() : (Order == null ? "null" : Order.ToString())) + "\"";
		}
		#endregion
	}
}
#pragma warning restore 1591
