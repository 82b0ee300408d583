/*
 * Removes an order's price category through the orders service, as one edit-session action.
 * WriteChanges resolves the order builder from the Order stub and checks that the order is New and
 * accessible to the user, and that the user may add discounts. It then deletes the category and
 * adds the order to the session's changed set. CAN_USE_DISCOUNT_SYSTEM is declared as required,
 * and the order id is offered for locking when the stub is an existing entity.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using V900 = IxteMex.Api.V9;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ResetPriceCategory : IEditActionBase
	{
		private static void Apply([NotNull] IBaseOrderBuilder order, SessionContext context)
		{
			ServiceFactory.Instance.Orders.DeletePriceCategory(order);
		}

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if(Order is IEntity orderEntity) yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// An iterator, so the permission is produced only when the caller enumerates the
			// sequence.
			yield return Permission.CAN_USE_DISCOUNT_SYSTEM;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(Order == null) throw new ArgumentNullException("ResetPriceCategory.Order");
		}

		private void CheckArguments(IBaseOrderBuilder order, SessionContext context)
		{
			// A null builder fails here with ArgumentNullException, before its Status is read.
			if (order == null) throw new ArgumentNullException(nameof(order));

			// Requires New status rather than the open-status check used by other actions.
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			// The discount permission is checked against the user again at write time, alongside
			// the declared permission.
			EditSessionWriter.CheckAddDiscountPermission(context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			CheckArguments(order, context);
			Apply(order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if(Order is INewEntityStub os) EditSessionWriter.CheckNewEntityStub((NewEntityStub) os,  sessionNumber, actionIndex);
			else EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}

		public override string ToString()
		{
			return $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
	}
}
