#if !V2
using System;
using System.Collections.Generic;
using ServerDataContracts = Brarovo.Data;
using ServicesServerDataContracts = Brarovo.CashServer.Services.Data;
using ServicesEntityBuilders = Brarovo.CashServer.Services.EntityBuilders;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.View;
using ServicesData = Brarovo.CashServer.Services.Data;

#pragma warning disable CS1591

namespace IxteMex.Api.V10.Editors.Actions
{
	/// <summary>Измениение id заказов, из которых одного перемещается доставка, и в которые</summary>
	[Serializable]
	internal sealed class ChangeDeliveryMoveIds : IEditActionBase
	{
		private static void Apply(Nullable<Guid> movedToDeliveryId, Nullable<Guid> movedToTerminalGroupId, Nullable<Guid> movedFromDeliveryId, Nullable<Guid> movedFromTerminalGroupId, ServicesEntityBuilders.Deliveries.IDeliveryOrderBuilder order, SessionContext context)
		{
			if(movedToDeliveryId.HasValue)
				order.Delivery.MovedToDeliveryId = movedToDeliveryId;
			if(movedToTerminalGroupId.HasValue)
				order.Delivery.MovedToTerminalGroupId = movedToTerminalGroupId;
			if(movedFromDeliveryId.HasValue)
				order.Delivery.MovedFromDeliveryId = movedFromDeliveryId;
			if(movedFromTerminalGroupId.HasValue)
				order.Delivery.MovedFromTerminalGroupId = movedFromTerminalGroupId;
		}

		/// <summary>Id доствки, на которую была перемещена доставка.</summary>
		public Nullable<Guid> MovedToDeliveryId { get; set; }

		/// <summary>Id smоны, в которую была перемещена доставка.</summary>
		public Nullable<Guid> MovedToTerminalGroupId { get; set; }

		/// <summary>Id доставки, из которой была перемещена доставка..</summary>
		public Nullable<Guid> MovedFromDeliveryId { get; set; }

		/// <summary>Id смены, из которой была перемещена доставка.</summary>
		public Nullable<Guid> MovedFromTerminalGroupId { get; set; }

		/// <summary>Заказ-доставка</summary>
		public IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

		#region IEditActionBase Implementation

		String IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var orderEntity = Order as IEntity;
			if(orderEntity != null)
				yield return orderEntity.Id;

		}

		IEnumerable<ServerDataContracts.Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<ServerDataContracts.Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(Order == null)
				throw new ArgumentNullException("ChangeDeliveryMoveIds.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			var movedToDeliveryId = MovedToDeliveryId;
			var movedToTerminalGroupId = MovedToTerminalGroupId;
			var movedFromDeliveryId = MovedFromDeliveryId;
			var movedFromTerminalGroupId = MovedFromTerminalGroupId;
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(movedToDeliveryId, movedToTerminalGroupId, movedFromDeliveryId, movedFromTerminalGroupId, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
		{
			if(Order is IxteMex.Api.Editors.Stubs.INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((IxteMex.Api.Editors.Stubs.NewEntityStub)(object)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<ServicesData.Deliveries.IDeliveryOrderEntity>((IEntity)(object)Order);
		}

		/// <returns>Строковое представление объекта.</returns>
		public override String ToString()
		{
			return string.Format("{0}: MovedToDeliveryId=\"{1}\", MovedToTerminalGroupId=\"{2}\", MovedFromDeliveryId=\"{3}\", MovedFromTerminalGroupId=\"{4}\", Order=\"{5}\"", GetType().Name, MovedToDeliveryId, MovedToTerminalGroupId, MovedFromDeliveryId, MovedFromTerminalGroupId, (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}

		#endregion
	}
}
#endif
