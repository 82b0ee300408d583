/*
 * Sets the custom API data string on one delivery order as a single edit action. PreCheckArguments
 * rejects a missing Order, and CheckEntityStubs validates it as either a new-entity stub or an
 * existing delivery order entity. WriteChanges resolves the stub to an order builder from the
 * created entities and the session cache, assigns the value, and records the order as changed.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Brarovo.Data;
using Brarovo.Framework.Common;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

namespace IxteMex.Api.V10.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryCustomApiData : IEditActionBase
	{
		/// <summary>
		/// Тут пишем что-то вроде order.CustomApiData = customApiData and so on.
		/// Аргументы (order, customApiData) гарантированно извлечены из организованных хранилищ.
		/// </summary>
		private static void Apply([CanBeNull] string customApiData, [NotNull] IDeliveryOrderBuilder order, [NotNull] SessionContext context)
		{
			// Null is accepted and replaces any earlier value.
			order.Delivery.CustomApiData = customApiData;
		}

		public string CustomApiData { get; set; }

		public IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only stubs that implement IEntity yield an id, so the lock list can be empty.
			var isExistingEntity = Order as IxteMex.Api.Data.Common.IEntity;
			if (isExistingEntity != null)
			{
				yield return isExistingEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// An empty array means this action demands no permissions.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
				throw new ArgumentNullException("ChangeDeliveryCustomApiData.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var customApiData = CustomApiData;
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(customApiData, order, context);
			// Apply only mutates the builder, and this call adds it to the cache's changed
			// delivery orders.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is IxteMex.Api.Editors.Stubs.INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub(Order as IxteMex.Api.Editors.Stubs.NewEntityStub, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// A null CustomApiData prints as empty quotes, and an unset Order prints as "null".
			return GetType().Name + ": CustomApiData=\"" + CustomApiData + "\", Order=\"" + ((Order as IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
		}
	}
}
