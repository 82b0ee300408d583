/*
 * Updates the links that record a delivery order being moved to or from another delivery and
 * terminal group, as one edit-session action. Only the order is validated and offered for locking.
 * WriteChanges gets the order builder from the session's created entities or the cache and applies
 * only the ids that carry a value. It then registers the order as changed. Because of that, the
 * action can set a link but cannot clear one.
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
	internal sealed class ChangeDeliveryMoveIds : IEditActionBase
	{
		/// <summary>
		/// Each of the four ids is optional. A null means "leave this field unchanged", not "clear
		/// it".
		/// </summary>
		public Guid? MovedToDeliveryId { get; set; }
		public Guid? MovedToTerminalGroupId { get; set; }
		public Guid? MovedFromDeliveryId { get; set; }
		public Guid? MovedFromTerminalGroupId { get; set; }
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
				throw new ArgumentNullException(nameof(ChangeDeliveryMoveIds) + "." + nameof(Order));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var movedToDeliveryId = MovedToDeliveryId;
			var movedToTerminalGroupId = MovedToTerminalGroupId;
			var movedFromDeliveryId = MovedFromDeliveryId;
			var movedFromTerminalGroupId = MovedFromTerminalGroupId;
			// GetDeliveryOrder is given both the session's created entities and the cache, so
			// Order may be a new stub or an existing order, matching the two branches in
			// CheckEntityStubs.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(movedToDeliveryId, movedToTerminalGroupId, movedFromDeliveryId, movedFromTerminalGroupId, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		private static void Apply(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderBuilder order, SessionContext context)
		{
			// Each field is overwritten only when its id has a value. For example, with
			// MovedToDeliveryId set and the other three null, only MovedToDeliveryId changes. The
			// existing terminal group id and the two "from" ids stay as they were.
			if (movedToDeliveryId.HasValue)
				order.Delivery.MovedToDeliveryId = movedToDeliveryId;
			if (movedToTerminalGroupId.HasValue)
				order.Delivery.MovedToTerminalGroupId = movedToTerminalGroupId;
			if (movedFromDeliveryId.HasValue)
				order.Delivery.MovedFromDeliveryId = movedFromDeliveryId;
			if (movedFromTerminalGroupId.HasValue)
				order.Delivery.MovedFromTerminalGroupId = movedFromTerminalGroupId;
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
			// A null id is formatted as empty quotes. Order is shown as its Id when it is an
			// entity, otherwise as its own text, and otherwise as "null".
			return string.Format("{0}: {1}=\"{2}\", {3}=\"{4}\", {5}=\"{6}\", {7}=\"{8}\", {9}=\"{10}\"",
				GetType().Name,
				nameof(MovedToDeliveryId), MovedToDeliveryId,
				nameof(MovedToTerminalGroupId), MovedToTerminalGroupId,
				nameof(MovedFromDeliveryId), MovedFromDeliveryId,
				nameof(MovedFromTerminalGroupId), MovedFromTerminalGroupId,
				nameof(Order), (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}
	}
}
