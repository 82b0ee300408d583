extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class ChangeOrderItemWaiter : IEditActionBase
	{
		
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="context">SessionContext</param>
      /// </summary>
      void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only null stubs are rejected here; whether they reference valid entities is checked
			// later in CheckEntityStubs.
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeOrderItemWaiter.Order");
			}
			
			if (OrderItem == null)
			{
				throw new ArgumentNullException("ChangeOrderItemWaiter.OrderItem");
			}
		}

		private void CheckArguments(IBaseOrderBuilder order, IRootOrderItemBuilder orderItem, IUser waiter, SessionContext context)
		{
			// Once an item has a print time its waiter can no longer change; any printed item is
			// refused whoever the new waiter is.
			if (orderItem.PrintTime.HasValue)
			{
				throw new ConstraintViolationException("Cannot change waiter associated with printed item.");
			}

			// Access is checked against the session user, not the waiter being assigned.
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      string IEditActionBase.Description
		{
			get
			{
				return GetType().Name;
			}
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// MUST return complete list of entity ids that need to be locked before modification

			if (Order is IEntity orderEntity)
				yield return orderEntity.Id;
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      System.Collections.Generic.IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No extra permission is demanded up front; access is enforced per order in
			// CheckArguments.
			return Enumerable.Empty<Permission>();
		}

      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="createdEntities">IDictionary&lt;int, object&gt;</param>
      /// <param name="actionNumbersToCreatedApiEntities">IDictionary&lt;int, IActionResult&gt;</param>
      /// <param name="i">int</param>
      /// </summary>
      void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Resolves the order from entities created earlier in this session or from the session
			// cache, so an order built by a previous action in the same session is what gets
			// edited.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

			// An item created earlier in the session is taken from createdEntities; otherwise the
			// stub is converted against the order just resolved, so the order has to be resolved
			// first.
			var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem,
				() => EditSessionWriter.ConvertOrderRootItem(OrderItem, order));

			// A null Waiter is passed through unchanged, so the item's waiter is cleared rather
			// than rejected.
			var waiter = Waiter == null ? null : EditSessionWriter.GetUser(Waiter);

			// Checks run against the resolved builders rather than the stubs, because print time
			// and access rights are only known once the real order and item are loaded.
			CheckArguments(order, orderItem, waiter, context);

			Apply(order, orderItem, waiter, context);

			// Registers the order as changed in the session cache after the item is updated;
			// without it the new waiter may not be saved with the order.
			context.CachedEntities.AddChangedOrder(order);
		}

      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="sessionNumber">int</param>
      /// <param name="actionIndex">int</param>
      /// </summary>
      void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// external object Order could be created inside edit session or might reference an existing object.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else 
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			
			// external object OrderItem could be created inside edit session or might reference an existing object.
			if (OrderItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
		
		}
		
		private static void Apply(IBaseOrderBuilder order, IRootOrderItemBuilder orderItem, IUser waiter, SessionContext context)
		{
			orderItem.Waiter = waiter;
		}

      /// <summary>
      /// inherited from Object
      /// </summary>
      public override string ToString()
		{
			// Each stub prints its Id when it is an IEntity, otherwise its own ToString, otherwise
			// "null".
			return $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItem=\"{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}\", Waiter=\"{Waiter?.Id.ToString() ?? Waiter?.ToString() ?? "null"}\"";
		}

   
		public IOrderStub Order
		{
			get; set;
		}

		public IOrderRootItemStub OrderItem
		{
			get; set;
		}

		public IxteMexApiV10::IxteMex.Api.Data.Security.IUser Waiter
		{
			get; set;
		}
	}
}
