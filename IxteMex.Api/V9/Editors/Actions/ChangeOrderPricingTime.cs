/*
 * Edit-session action that sets or clears the pricing time of an order whose status is still new.
 * The argument pre-check runs before the order is resolved: it needs the order stub and checks
 * only a supplied time. WriteChanges resolves the stub to an order builder through
 * EditSessionWriter, using the created-entities map and the context cache. It then checks status
 * and user access, assigns the time and records the builder as changed in the context cache.
 */
extern alias IxteMexApiV9;
#nullable enable

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Changes <see cref="IOrder.PricingTime">pricing time of an order</see>.
	/// Available only in edit sessions created with API version 9 or above.
	/// <para>
	/// Version: 9.0.
	/// </para>
	/// </summary>
	[Serializable]
	internal sealed class ChangeOrderPricingTime : IEditActionBase
	{
		/// <inheritdoc cref="ChangeOrderPricingTime.PricingTime"/>
		public DateTime? PricingTime { get; set; }

		/// <inheritdoc cref="ChangeOrderPricingTime.Order"/>
		public IOrderStub? Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Yields the order id only when the stub is an IEntity; any other stub, or null, gives an
		/// empty sequence, so nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity orderEntity)
			{
				yield return orderEntity.Id;
			}
		}

		/// <summary>
		/// No extra permissions are declared here; the order access check runs later, in
		/// WriteChanges.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only Order is mandatory; a null PricingTime passes every check and is later assigned
			// as is, clearing the value.
			if (Order == null) throw new ArgumentNullException(nameof(ChangeOrderPricingTime) + "." + nameof(Order));
			PreCheckArguments(PricingTime, Order);
		}

		private void PreCheckArguments(DateTime? pricingTime, IOrderStub? order)
		{
			if (pricingTime.HasValue)
			{
				// Only a supplied value is checked for SQL compatibility; null skips this.
				EditSessionWriter.CheckDateTimeIsSqlCompatible(pricingTime.Value, nameof(pricingTime));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object>? createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var pricingTime = PricingTime;
			var orderBuilder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// Both checks run before Apply, so a rejected order is neither modified nor added to
			// the changed-order cache.
			EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
			EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, context.User);
			Apply(pricingTime, orderBuilder, context);
			// Registers the builder with the context cache.
			context.CachedEntities.AddChangedOrder(orderBuilder);
		}

		private static void Apply(DateTime? pricingTime,
			IBaseOrderBuilder order, SessionContext context)
		{
			order.PricingTime = pricingTime;
		}


		/// <summary>
		/// A new-entity stub is validated against the session number and action index; any other
		/// stub must refer to an existing order entity.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub?)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// Shows the order id for entity stubs, otherwise the stub's own text or "null".
			return $"{GetType().Name}: {nameof(PricingTime)}=\"{PricingTime}\", {nameof(Order)}=\"{(Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\"";
		}
	}
}
