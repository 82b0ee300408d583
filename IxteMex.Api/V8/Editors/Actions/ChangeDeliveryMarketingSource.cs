/*
 * Sets or clears the marketing source on a delivery order as one serializable edit action.
 * PreCheckArguments rejects a missing Order, and CheckEntityStubs validates the Order stub as
 * either new or existing. WriteChanges resolves the stub into a delivery order builder, converts
 * the API marketing source to the service type, assigns it and registers the order as changed in
 * the session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8.Editors.Actions
{
	// ReSharper disable once InconsistentNaming
	[Serializable]
	sealed class ChangeDeliveryMarketingSource : IEditActionBase
	{
		/// <summary>
		/// The order to edit; it is either a new-entity stub or an existing entity that exposes an
		/// Id through IEntity.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		/// <summary>
		/// Optional: PreCheckArguments does not check it, and WriteChanges passes null through, so
		/// null clears the order's marketing source.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource MarketingSource { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order that implements IEntity has an Id to lock, so a new-entity stub yields
			// an empty sequence.
			var deliveryGuid = (Order as IEntity)?.Id;
			if (deliveryGuid != null)
			{
				yield return deliveryGuid.GetValueOrDefault();
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryMarketingSource.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// A null source stays null instead of being converted, which is what lets this action
			// clear the field.
			var marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);
			Apply(order, marketingSource, context);
			// Registers the builder as changed only after Apply has modified it.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is checked against the session number and action index, and an existing
			// one is checked as a delivery order entity.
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
			// Each value shows its entity Id if it has one, otherwise its own ToString, otherwise
			// "null".
			return GetType().Name +
				": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") +
				"\", MarketingSource=\"" + (MarketingSource?.Id.ToString() ?? MarketingSource?.ToString() ?? "null") +
				"\"";
		}

		private static void Apply(IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IMarketingSource marketingSource, SessionContext context)
		{
			order.Delivery.MarketingSource = marketingSource;
		}
	}
}
