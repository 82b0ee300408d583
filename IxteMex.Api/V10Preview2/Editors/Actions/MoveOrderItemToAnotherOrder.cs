extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Edit action that moves one root order item into a guest of a different order; combo items
	/// are refused and must go through the multi-item action.
	/// </summary>
	[Serializable]
	internal sealed class MoveOrderItemToAnotherOrder : IEditActionBase
	{
		private static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderBuilder sourceOrder, IBaseOrderGuest destinationGuest, IBaseOrderBuilder order, SessionContext context)
		{
			var newSection = order.RestaurantSection;
			// Stays null when both orders share a restaurant section, and is passed as null to
			// MoveProductsToAnotherOrder in that case.
			Dictionary<IProduct, (IRestaurantSection FromSection, IReadOnlyList<IRestaurantSection> Sections)> cookingPlaceData = null;
			try
			{
				// Cooking places are collected only on a section change; a missing cooking place
				// type is rethrown as an error on the item that names the target section.
				if (!newSection.Equals(sourceOrder.RestaurantSection))
				{
					cookingPlaceData = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.CollectCookingPlaces(orderItem.AsSequence(), newSection);
				}
			}
			catch (CookingPlaceTypeNotConfiguredException ex)
			{
				throw new Exceptions.EntityUsingException(orderItem.Id, $"Cannot move the order item \"{orderItem.GetName()}\" ({orderItem.Id}) to another restaurant section {newSection.Name}. {ex.Message}");
			}
			// For a source bill cancelled without confirmation, the item's confirmed sums are
			// reset before the move and the source totals are recalculated after it, so the source
			// no longer counts the moved item.
			if (sourceOrder.BillCancelledWithoutConfirmation)
			{
				Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.ResetConfirmedResultSums(orderItem.AsSequence());
			}
			Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(
					sourceOrder,
					order,
					new[] { orderItem },
					new[] { destinationGuest },
					cookingPlaceData);
			// Repoints the item and its children in the session map after the move, so later
			// actions in the same session resolve them to the destination order.
			UpdateOrderElementToOrderReferences(orderItem, order, context);
			if (sourceOrder.BillCancelledWithoutConfirmation)
			{
				Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
			}
		}

		/// <summary>
		/// Only ids already in the map are updated; Distinct keeps the root id from being handled
		/// twice if WithAllChildren already includes it.
		/// </summary>
		private static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder, SessionContext context)
		{
			orderItem.WithAllChildren()
				.Select(i => i.Id)
				.ContinueWith(orderItem.Id)
				.Distinct()
				.Where(context.OrderElementToOrder.ContainsKey)
				.ForEach(elementId => context.OrderElementToOrder[elementId] = newOrder);
		}

		public IOrderRootItemStub OrderItem { get; set; }
		public IOrderStub SourceOrder { get; set; }
		public IOrderGuestItemStub DestinationGuest { get; set; }
		public IOrderStub DestinationOrder { get; set; }

		#region IEditActionBase Members

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Locks both orders when they are existing entities; new-entity stubs yield no id.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (SourceOrder is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity sourceOrderEntity)
				yield return sourceOrderEntity.Id;
			if (DestinationOrder is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity destinationOrderEntity)
				yield return destinationOrderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (OrderItem is null)
				throw new ArgumentNullException("MoveOrderItemToAnotherOrder.OrderItem");
			if (SourceOrder is null)
				throw new ArgumentNullException("MoveOrderItemToAnotherOrder.SourceOrder");
			if (DestinationGuest is null)
				throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationGuest");
			if (DestinationOrder is null)
				throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationOrder");
		}

		/// <summary>
		/// Throws when the orders are the same, the guest is not in the destination, a time-pay
		/// item targets a tab or fast-food order, or the item is in a combo. It then checks both
		/// orders are new, access to both, and the bill-cancellation rule on the source. Printed
		/// items require CAN_MOVE_PRINTED, a different waiter requires CAN_CHANGE_ORDER_WAITER, and
		/// the course must suit the destination order type.
		/// </summary>
		void CheckArguments([AutoGenerated] IRootOrderItemBuilder orderItem, [AutoGenerated] IBaseOrderBuilder sourceOrder, [AutoGenerated] IBaseOrderGuest destinationGuest, [AutoGenerated] IBaseOrderBuilder destinationOrder, SessionContext context)
		{
			// Same-order moves are refused here; MoveOrderItemToAnotherGuest handles moving within
			// one order.
			if (destinationOrder.Equals(sourceOrder))
			{
				throw new Exceptions.EntityUsingException(sourceOrder.Id, "Can't move item to the same order №{0} ({1}).", destinationOrder.Number, destinationOrder.Id);
			}
			else if (!destinationOrder.Guests.Contains(destinationGuest))
			{
				throw new ArgumentException($"Order №{destinationOrder.Number} ({destinationOrder.Id}) doesn't contain guest “{destinationGuest.Name}” ({destinationGuest.Id}).", nameof(destinationGuest));
			}
			// A time-pay service item cannot land in an order with a tab name or in a fast-food
			// order.
			if (orderItem is ITimePayServiceOrderItem)
			{
				if (destinationOrder.TabName != null)
				{
					throw new Exceptions.ConstraintViolationException("Order item “{0}” ({1}) is time pay service and cannot be moved to order marked as a tab.", orderItem.GetName(), orderItem.Id);
				}
				if (destinationOrder.IsFastFoodOrder())
				{
					throw new Exceptions.ConstraintViolationException("Order item “{0}” ({1}) is time pay service and cannot be moved to FastFood order.", orderItem.GetName(), orderItem.Id);
				}
			}
			var combo = orderItem.TryGetCombo(sourceOrder);
			if (combo != null)
			{
				throw new InvalidOperationException($"Item ({orderItem.Id}) is a part of combo “{combo.Name}” ({combo.Id}) and cannot be moved to another order using API. Use MoveOrderItemsToAnotherOrder to move all combo items at once.");
			}
			EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
			EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
			EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
			EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(sourceOrder, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));
			if (orderItem.PrintTime.HasValue)
			{
				EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
			}
			// Moving between orders of different waiters needs the waiter-change permission even
			// when the user may edit both orders.
			if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter))
			{
				EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order", Permission.CAN_CHANGE_ORDER_WAITER);
			}
			EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse)orderItem.GetCourse(), orderItem.GetName(), destinationOrder);
		}

		/// <summary>
		/// Order matters: the source order is resolved before the item, because the item is
		/// converted against it, and the destination order before its guest.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
			var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, sourceOrder));
			var destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
			var destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));
			CheckArguments(orderItem, sourceOrder, destinationGuest, destinationOrder, context);
			Apply(orderItem, sourceOrder, destinationGuest, destinationOrder, context);
			// Both orders are recorded as changed, since the item leaves one and joins the other.
			context.CachedEntities.AddChangedOrder(sourceOrder);
			context.CachedEntities.AddChangedOrder(destinationOrder);
		}

		/// <summary>
		/// Both orders must be valid existing or new stubs; the item and guest are checked only
		/// when they are new-entity stubs.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (OrderItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
			if (SourceOrder is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)SourceOrder, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
			if (DestinationGuest is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationGuest, sessionNumber, actionIndex);
			if (DestinationOrder is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationOrder, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
		}

		#endregion

		public override string ToString()
		{
			return $"{GetType().Name}: OrderItem=\"{(OrderItem is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity e1 ? e1.Id.ToString() : OrderItem?.ToString() ?? "null")}\", SourceOrder=\"{(SourceOrder is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity e2 ? e2.Id.ToString() : SourceOrder?.ToString() ?? "null")}\", DestinationGuest=\"{(DestinationGuest is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity e3 ? e3.Id.ToString() : DestinationGuest?.ToString() ?? "null")}\", DestinationOrder=\"{(DestinationOrder is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity e4 ? e4.Id.ToString() : DestinationOrder?.ToString() ?? "null")}\"";
		}
	}
}
