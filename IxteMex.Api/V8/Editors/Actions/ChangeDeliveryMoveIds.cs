/*
 * Copies up to four move links onto a delivery order: the delivery and terminal group it was moved
 * to, and those it was moved from. Stub checking, locking and argument checks match the other
 * delivery edit actions, and only Order is required. WriteChanges resolves the Order stub into a
 * builder, lets Apply overwrite only the links that carry a value, and then registers the order as
 * changed in the session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8.Editors.Actions
{
	// ReSharper disable once InconsistentNaming
	[Serializable]
	sealed class ChangeDeliveryMoveIds : IEditActionBase
	{
		/// <summary>
		/// Each of the four ids is optional, and null means "leave as is", not "clear".
		/// </summary>
		public Guid? MovedToDeliveryId { get; set; }

		public Guid? MovedToTerminalGroupId { get; set; }

		public Guid? MovedFromDeliveryId { get; set; }

		public Guid? MovedFromTerminalGroupId { get; set; }

		/// <summary>
		/// Required: PreCheckArguments throws if this is null.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// A new-entity stub has no IEntity Id, so nothing is locked for it.
			var deliveryGuid = (Order as IEntity)?.Id;
			if (deliveryGuid != null)
			{
				yield return deliveryGuid.GetValueOrDefault();
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permission is demanded for changing move ids.
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryMoveIds.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var movedToDeliveryId = MovedToDeliveryId;
			var movedToTerminalGroupId = MovedToTerminalGroupId;
			var movedFromDeliveryId = MovedFromDeliveryId;
			var movedFromTerminalGroupId = MovedFromTerminalGroupId;
			// Resolves the Order stub into a delivery order builder from the created entities and
			// the cached entities.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(movedToDeliveryId, movedToTerminalGroupId, movedFromDeliveryId, movedFromTerminalGroupId, order,
				context);
			// The changed order is added to the cache only after all the chosen links are written.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New stubs and existing entities go through separate checks. Only existing ones are
			// checked against the delivery order entity type.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// Null ids are formatted as empty strings by string.Format, so an unset link shows as
			// "".
			return
				string.Format(
					"{0}: MovedToDeliveryId=\"{1}\", MovedToTerminalGroupId=\"{2}\", MovedFromDeliveryId=\"{3}\", MovedFromTerminalGroupId=\"{4}\", Order=\"{5}\"",
					GetType().Name, MovedToDeliveryId, MovedToTerminalGroupId, MovedFromDeliveryId,
					MovedFromTerminalGroupId, (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}

		/// <summary>
		/// Each link is written only when its argument has a value. For example, with only
		/// movedToDeliveryId set, just Delivery.MovedToDeliveryId changes and the other three keep
		/// their stored values. Because of this, the action can set a link but never reset one to
		/// null.
		/// </summary>
		private static void Apply(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderBuilder order, SessionContext context)
		{

			if (movedToDeliveryId.HasValue)
			{
				order.Delivery.MovedToDeliveryId = movedToDeliveryId;
			}
			if (movedToTerminalGroupId.HasValue)
			{
				order.Delivery.MovedToTerminalGroupId = movedToTerminalGroupId;
			}
			if (movedFromDeliveryId.HasValue)
			{
				order.Delivery.MovedFromDeliveryId = movedFromDeliveryId;
			}
			if (movedFromTerminalGroupId.HasValue)
			{
				order.Delivery.MovedFromTerminalGroupId = movedFromTerminalGroupId;
			}
		}
	}
}
