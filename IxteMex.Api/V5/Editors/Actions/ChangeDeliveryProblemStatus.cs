/*
 * Sets or clears the problem flag on one delivery order inside an edit session. PreCheckArguments
 * rejects a null order stub, and CheckEntityStubs validates the stub when it is a new-entity stub.
 * WriteChanges then resolves the stub to a builder, looking in the entities created earlier in the
 * session and in the session cache. It writes the flag and records the order as changed.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors.Actions
{
	/// <summary>
	///     Change delivery order problem status action.
	/// </summary>
	[Serializable]
	internal sealed class ChangeDeliveryProblemStatus : IEditActionBase
	{
		/// <summary>
		///     New problem status.
		/// </summary>
		public bool HasProblem { get; set; }

		/// <summary>
		///     Changed delivery order.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order that is an IEntity contributes an Id to lock; any other stub yields an
			// empty sequence, so nothing is locked.
			if (Order is IEntity orderEntity)
			{
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The action demands no permission, whichever order it targets.
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryProblemStatus.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool hasProblem = HasProblem;
			IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(hasProblem, order, context);
			// The builder, now carrying the new flag, is added to the cache's changed delivery
			// orders after the flag is written.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
		}

		private static void Apply(bool hasProblem, IDeliveryOrderBuilder order, SessionContext context)
		{
			order.Delivery.HasProblem = hasProblem;
		}
	}
} // namespace IxteMex.Api.V5.Editors.Actions
