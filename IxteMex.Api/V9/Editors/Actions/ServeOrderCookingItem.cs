/*
 * Marks one cooking item of an order as served, stamping the current local time through the orders
 * service. WriteChanges resolves the order first and then the cooking item, whose stub may be
 * converted against that order. Validation requires the item to be printed and, for product items,
 * to have started cooking and not yet been served; the order must be New and accessible. The order
 * is then registered as changed. Only the order id is offered for locking.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using V900 = IxteMex.Api.V9;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ServeOrderCookingItem : IEditActionBase
	{
		private static void Apply([NotNull] ICookingOrderItemBuilder cookingItem, [NotNull] IBaseOrderBuilder order, SessionContext context)
		{
			// The serve time is local DateTime.Now.
			ServiceFactory.Instance.Orders.SetServeTime(cookingItem, DateTime.Now, true);
		}

		public IOrderCookingItemStub CookingItem { get; set; }

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only the order is locked; the cooking item adds no id.
			if(Order is IEntity orderEntity) yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(CookingItem == null) throw new ArgumentNullException("ServeOrderCookingItem.CookingItem");
			if(Order == null) throw new ArgumentNullException("ServeOrderCookingItem.Order");
		}

		private void CheckArguments(ICookingOrderItemBuilder cookingItem, IBaseOrderBuilder order, SessionContext context)
		{
			// The print check applies to every cooking item; the started and already-served checks
			// below apply only to product items.
			if(cookingItem.PrintTime == null)
			{
				throw new ConstraintViolationException("Order item product “{0}” ({1}) isn't printed, so it cannot be served.",
					cookingItem.GetName(), cookingItem.Id);
			}
			if(cookingItem is IProductOrderItemBuilder cookingProduct)
			{
				if(cookingProduct.CookingStartTime == null)
				{
					throw new ConstraintViolationException("Cooking of order item product “{0}” ({1}) isn't started, so it cannot be served.",
						cookingItem.GetName(), cookingItem.Id);
				}
				// Example: a printed product with CookingStartTime set and ServeTime null passes;
				// once ServeTime is set, a second serve action fails here.
				if(cookingProduct.ServeTime != null)
				{
					throw new ConstraintViolationException("Order item product “{0}” ({1}) has already been served, cannot serve it twice.",
						cookingItem.GetName(), cookingItem.Id);
				}
			}
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The conversion lambda captures the order resolved just above, which is why the order
			// must be fetched first.
			var cookingItem = EditSessionWriter.GetOrderCookingItem(createdEntities, CookingItem,
				() => EditSessionWriter.ConvertOrderCookingItem(CookingItem, order));

			CheckArguments(cookingItem, order, context);
			Apply(cookingItem, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// These are two separate ifs: the cooking-item stub is checked only when it is new,
			// while the order stub always goes through one of the two checks.
			if(CookingItem is INewEntityStub os) EditSessionWriter.CheckNewEntityStub((NewEntityStub) os,  sessionNumber, actionIndex);
			if(Order is INewEntityStub oss) EditSessionWriter.CheckNewEntityStub((NewEntityStub) oss,  sessionNumber, actionIndex);
			else EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}

		public override string ToString()
		{
			return $"{GetType().Name}: CookingItem=\"{(CookingItem as IEntity)?.Id.ToString() ?? CookingItem?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
	}
}
