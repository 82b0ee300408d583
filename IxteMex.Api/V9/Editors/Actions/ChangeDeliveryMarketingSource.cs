/*
 * Replaces the marketing source of a delivery order as an edit-session action. Only the order is
 * validated and offered for locking. WriteChanges resolves the order builder and converts the API
 * marketing source into the server-side one. It then stores that source on the delivery and
 * registers the order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryMarketingSource : IEditActionBase
	{
		public IDeliveryOrderStub Order { get; set; }
		/// <summary>
		/// This property is optional. PreCheckArguments does not require it, and a null value
		/// clears the delivery's marketing source.
		/// </summary>
		public IMarketingSource MarketingSource { get; set; }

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
				throw new ArgumentNullException(nameof(ChangeDeliveryMarketingSource) + "." + nameof(Order));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// GetMarketingSource is called only for a non-null API value. A null goes straight
			// through as null.
			var marketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource(MarketingSource);

			Apply(order, marketingSource, context);
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		/// <summary>
		/// The parameter is the server-side IMarketingSource, named in full because it is a
		/// different type from the API IMarketingSource held in the MarketingSource property.
		/// </summary>
		private static void Apply(IDeliveryOrderBuilder order, global::Brarovo.CashServer.Services.Data.IMarketingSource marketingSource, SessionContext context)
		{
			order.Delivery.MarketingSource = marketingSource;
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
			// Order and MarketingSource are each shown as their Id when they are entities,
			// otherwise as their own text, and otherwise as "null".
			return GetType().Name + ": "
				   + $"{nameof(Order)}=\"{((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", "
				   + $"{nameof(MarketingSource)}=\"{((MarketingSource as IEntity)?.Id.ToString() ?? MarketingSource?.ToString() ?? "null")}\"";
		}
	}
}
