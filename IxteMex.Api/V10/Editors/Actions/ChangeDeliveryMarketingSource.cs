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
	/// <summary>Изменение маркетингового источника доставки.</summary>
	[Serializable]
	internal sealed class ChangeDeliveryMarketingSource : IEditActionBase
	{
		private static void Apply(ServicesEntityBuilders.Deliveries.IDeliveryOrderBuilder order, ServicesData.IMarketingSource marketingSource, SessionContext context)
		{
			order.Delivery.MarketingSource = marketingSource;
		}

		/// <summary>Заказ-доставка</summary>
		public IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

		/// <summary>Маркетинговый источник</summary>
		public IxteMex.Api.Data.Brd.IMarketingSource MarketingSource { get; set; }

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
				throw new ArgumentNullException("ChangeDeliveryMarketingSource.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			ServicesData.IMarketingSource marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);
			Apply(order, marketingSource, context);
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
			return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\", MarketingSource=\"" + ((MarketingSource as IEntity)?.Id.ToString() ?? MarketingSource?.ToString() ?? "null") + "\"";
		}

		#endregion
	}
}
#endif
