/*
 * Sets or clears the problem flag on a delivery order's delivery as one action of an edit session.
 * PreCheckArguments rejects a missing Order, and CheckEntityStubs validates it as either a new or
 * an existing stub. GetLockableEntitiesIds yields the order's Id for locking, and the action asks
 * for no permissions. WriteChanges resolves the stub to a builder, applies the flag through Apply
 * and records the order as changed.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class ChangeDeliveryProblemStatus : IEditActionBase
	{
		public Boolean HasProblem { get; set; }

		/// <summary>Заказ</summary>
		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// сущности, которые необходимо заблокировать для внесения правок
			var entityStub = Order as IEntity;
			// Stubs that don't implement IEntity yield nothing, so the lock list can be empty.
			if (entityStub != null)
			{
				yield return entityStub.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// список пермишенов, требуемых для работы экшена
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) {
				throw new ArgumentNullException("ChangeDeliveryProblemStatus.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, object> createdEntities,
			IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			var _hasProblem = HasProblem;
			// Order may point to an entity created earlier in the same session, so createdEntities
			// is searched as well as the cached entities.
			var _order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(_hasProblem, _order, context);
			// Runs after Apply, so the order is recorded with its new flag.
			context.CachedEntities.AddChangedDeliveryOrder(_order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub(
					(NewEntityStub) Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			var orderEntity = Order as IEntity;
			// For example, an IEntity order prints its Id, while a null Order gives
			// 'ChangeDeliveryProblemStatus: HasProblem="True", Order="null"'.
			string orderStr = orderEntity == null ? (Order?.ToString() ?? "null") : orderEntity.Id.ToString();
			return $"{GetType().Name}: HasProblem=\"{HasProblem}\", Order=\"{orderStr}\"";
		}

		// вынесенная логика работы экшена
		private static void Apply(Boolean hasProblem, IDeliveryOrderBuilder order, SessionContext context)
		{
			// The flag is overwritten whatever its old value, so false clears a problem that was
			// set before.
			order.Delivery.HasProblem = hasProblem;
		}
	}
}
