/*
 * Sets the custom API data string on a delivery order during an edit session. PreCheckArguments
 * rejects a null order, and CheckEntityStubs validates the order stub as either new or existing.
 * WriteChanges resolves the stub to a delivery order from the created or cached entities, assigns
 * the string, and records the order as changed in the cache.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors.Actions
{
	using System;
	using System.Collections.Generic;

	using JetBrains.Annotations;

	using Brarovo.Data;

	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
	using IxteMexApiV9::IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;

	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.EntityBuilders.Deliveries;


	/// <summary>
	/// Allows to store custom data in the delivery order.
	/// </summary>
	[Serializable]
	internal sealed class ChangeDeliveryCustomApiData: IEditActionBase
	{
		public string CustomApiData { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// An id is yielded only when the stub is an entity; otherwise nothing is locked.
			var orderEntity = Order as IEntity;
			if (orderEntity != null)
			{
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// Changing this data demands no permissions.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryCustomApiData.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionNumber)
		{
			var customApiData = CustomApiData;
			// The stub may refer to an order created earlier in this session or to one already
			// cached.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(customApiData, order, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New-entity stubs are checked with the session and action numbers; any other stub
			// must be an existing delivery order.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
				return;
			}
			EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			var orderEntity = Order as IEntity;
			// Falls back from the entity id to the stub's own text, then to "null".
			var orderText = orderEntity != null ? orderEntity.Id.ToString() : Order?.ToString() ?? "null";
			return GetType().Name + ": CustomApiData=\"" + CustomApiData + "\", Order=\"" + orderText + "\"";
		}

		private static void Apply(string customApiData, IDeliveryOrderBuilder order, SessionContext context)
		{
			// A null string is assigned as is.
			order.Delivery.CustomApiData = customApiData;
		}
	}
}
