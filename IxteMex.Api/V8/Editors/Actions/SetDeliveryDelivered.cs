/*
 * Edit action that marks a delivery order as delivered. It follows the same sequence as the other
 * delivery edit actions: PreCheckArguments rejects a missing Order, and the order Id is offered
 * for locking. WriteChanges fetches the order's builder, hands it to the deliveries service, and
 * records it in the session cache as changed. Unlike flag-setting actions, this one makes no local
 * state check and leaves all delivered-state rules to the service.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;

namespace IxteMex.Api.V8.Editors.Actions
{
	[Serializable]
	internal sealed class SetDeliveryDelivered : IEditActionBase
	{
		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// No Id is yielded when Order is null, so nothing gets locked.
			if (Order != null)
				yield return Order.Id;
		}

		/// <summary>
		/// Requires no permissions, so any session that reaches this action may mark the order
		/// delivered.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
				throw new ArgumentNullException("SetDeliveryDelivered.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(order, context);

			// The changed builder is registered only after the service call returns without
			// throwing.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New-entity stubs are validated against the session and action numbers; existing ones
			// as delivery order entities.
			if (Order as INewEntityStub != null)
				EditSessionWriter.CheckNewEntityStub(Order as NewEntityStub, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			return GetType().Name + ": Order=\"" + (Order != null ? Order.Id.ToString() : (Order != null ? Order.ToString() : "null")) + "\"";
		}
		
		static void Apply(IDeliveryOrderBuilder order, SessionContext context)
		{
			// The actual state change is delegated to the shared service instance from
			// ServiceFactory.
			ServiceFactory.Instance.Deliveries.SetDeliveryDelivered(order);
		}
	}
}
