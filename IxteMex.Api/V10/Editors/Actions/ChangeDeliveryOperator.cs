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
	/// <summary>Изменение оператора доставки.</summary>
	[Serializable]
	internal sealed class ChangeDeliveryOperator : IEditActionBase
	{
		private static void Apply(ServicesEntityBuilders.Deliveries.IDeliveryOrderBuilder order, ServicesData.IUser deliveryOperator, SessionContext context)
		{
			order.Delivery.DeliveryOperator = deliveryOperator;
		}

		/// <summary>Заказ-доставка</summary>
		public IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

		/// <summary>Оператор доставки</summary>
		public IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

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
				throw new ArgumentNullException("ChangeDeliveryOperator.Order");
			if(DeliveryOperator == null)
				throw new ArgumentNullException("ChangeDeliveryOperator.DeliveryOperator");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			var deliveryOperator = EditSessionWriter.GetUser(DeliveryOperator);
			Apply(order, deliveryOperator, context);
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
			return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\", DeliveryOperator=\"" + ((DeliveryOperator as IEntity)?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null") + "\"";
		}

		#endregion
	}
}
#endif
