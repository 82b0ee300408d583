/*
 * Moves a set of root order items from one order to a chosen guest of another order, as one
 * edit-session action. The caller sets the stub properties, and PreCheckArguments and
 * CheckEntityStubs validate them. WriteChanges then turns the stubs into order builders, either
 * from entities created earlier in the session or from the session cache. CheckArguments runs
 * every business rule before Apply changes anything. Apply performs the move and repoints the
 * session's element-to-order map, and both orders are then registered as changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
/// <summary>
/// The four stub properties are nullable until PreCheckArguments has rejected any null ones.
/// </summary>
[Serializable]
internal sealed class MoveOrderItemsToAnotherOrder : IEditActionBase
{
	/// <summary>
	/// The steps run in a fixed order: collect cooking places if the restaurant section changes,
	/// reset confirmed sums, move, repoint session references, then recalculate the source order's
	/// confirmed sums.
	/// </summary>
	private static void Apply(IReadOnlyList<IRootOrderItemBuilder> orderItems, IBaseOrderBuilder sourceOrder, Brarovo.CashServer.Services.Data.IBaseOrderGuest destinationGuest, IBaseOrderBuilder destinationOrder, SessionContext context)
	{
		Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSection = destinationOrder.RestaurantSection;
		// This stays null when both orders share a restaurant section, and the null map is then
		// passed on to MoveProductsToAnotherOrder.
		Dictionary<Brarovo.CashServer.Services.Data.IProduct, (Brarovo.CashServer.Services.Data.IRestaurantSection, IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection>)> readOnlyDictionary = null;
		if (!restaurantSection.Equals(sourceOrder.RestaurantSection))
		{
			readOnlyDictionary = new Dictionary<Brarovo.CashServer.Services.Data.IProduct, (Brarovo.CashServer.Services.Data.IRestaurantSection, IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection>)>();
			// Each item is queried on its own so that a missing cooking-place configuration can be
			// reported with that item's name and id.
			foreach (IRootOrderItemBuilder order in orderItems)
			{
				try
				{
					foreach (KeyValuePair<Brarovo.CashServer.Services.Data.IProduct, (Brarovo.CashServer.Services.Data.IRestaurantSection, IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection>)> item in ServiceFactory.Instance.Orders.CollectCookingPlaces(new Brarovo.CashServer.Services.Data.Orders.IRootOrderItem[1]
					{
                        order
                    }, restaurantSection))
					{
						// The indexer overwrites existing keys, so when several items share a
						// product, the entry from the last item processed wins.
						readOnlyDictionary[item.Key] = item.Value;
					}
				}
				catch (Brarovo.CashServer.Services.Exceptions.CookingPlaceTypeNotConfiguredException ex)
				{
					// Turns the configuration error into an EntityUsingException that names the
					// item, its id and the destination section, and keeps the original message.
					throw new EntityUsingException(order.Id, string.Format("Cannot move the order item \"{0}\" ({1}) to another restaurant section {2}. {3}", new object[]
					{
						Brarovo.CashServer.Services.Extensions.RootOrderItemExtensions.GetName(order),
						order.Id,
						restaurantSection.Name,
                        ex.Message
					}));
				}
			}
		}
		// Confirmed result sums of the moved items are reset before the move, and the source
		// order's sums are recalculated afterwards, but only for a bill cancelled without
		// confirmation.
		if (sourceOrder.BillCancelledWithoutConfirmation)
		{
			ServiceFactory.Instance.Orders.ResetConfirmedResultSums(orderItems);
		}
		// Every item goes to the same guest, and this array runs parallel to orderItems, one entry
		// per item.
		Brarovo.CashServer.Services.Data.IBaseOrderGuest[] destinationGuests = orderItems.Select((IRootOrderItemBuilder _) => destinationGuest).ToArray();
		ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(sourceOrder, destinationOrder, orderItems.ToArray(), destinationGuests, (IReadOnlyDictionary<Brarovo.CashServer.Services.Data.IProduct, (Brarovo.CashServer.Services.Data.IRestaurantSection, IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection>)>)readOnlyDictionary);
		foreach (IRootOrderItemBuilder orderItem in orderItems)
		{
			// Runs after the move, so the map reflects each item's new owner.
			UpdateOrderElementToOrderReferences(orderItem, destinationOrder, context);
		}
		if (sourceOrder.BillCancelledWithoutConfirmation)
		{
			ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
		}
	}

	private static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder, SessionContext context)
	{
		// Gathers the ids of the item's children plus the item itself and drops duplicates. Only
		// ids already present in OrderElementToOrder are reassigned, and ids absent from the map
		// are not added.
		orderItem.WithAllChildren().Select((IDishOrderEntryBuilder i) => i.Id)
			.ContinueWith(orderItem.Id)
			.Distinct()
			.Where(context.OrderElementToOrder.ContainsKey)
			.ForEach((Guid elementId) =>
			{
				context.OrderElementToOrder[elementId] = newOrder;
			});
	}

	[CanBeNull]
	public IReadOnlyList<IOrderRootItemStub> OrderItems { get; set; }

	[CanBeNull]
	public IOrderStub SourceOrder { get; set; }

	[CanBeNull]
	public IOrderGuestItemStub DestinationGuest { get; set; }

	[CanBeNull]
	public IOrderStub DestinationOrder { get; set; }

	/// <summary>
	/// The description is simply the class name.
	/// </summary>
	string IEditActionBase.Description => GetType().Name;

	/// <summary>
	/// Yields zero, one or two ids, because only orders that are IEntity instances yield an id and
	/// other stubs are skipped.
	/// </summary>
	IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
	{
		if (SourceOrder is IEntity entity)
		{
			yield return entity.Id;
		}

		if (DestinationOrder is IEntity entity2)
		{
			yield return entity2.Id;
		}
	}

	/// <summary>
	/// No permission is demanded up front, because the permissions this action needs depend on the
	/// items and orders and are checked in CheckArguments.
	/// </summary>
	IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
	{
		return Array.Empty<Permission>();
	}

	/// <summary>
	/// Checks only that each property is non-null, and throws for the first missing one in
	/// declaration order.
	/// </summary>
	void IEditActionBase.PreCheckArguments([NotNull] SessionContext context)
	{
		if (OrderItems == null)
		{
			throw new ArgumentNullException("MoveOrderItemsToAnotherOrder.OrderItems");
		}
		if (SourceOrder == null)
		{
			throw new ArgumentNullException("MoveOrderItemsToAnotherOrder.SourceOrder");
		}
		if (DestinationGuest == null)
		{
			throw new ArgumentNullException("MoveOrderItemsToAnotherOrder.DestinationGuest");
		}
		if (DestinationOrder == null)
		{
			throw new ArgumentNullException("MoveOrderItemsToAnotherOrder.DestinationOrder");
		}
	}

	/// <summary>
	/// Checks run in this order: distinct orders, guest membership, per-item type and course rules,
	/// order status, access, cancelled-bill rules, then the conditional permissions.
	/// </summary>
	private void CheckArguments([AutoGenerated] IReadOnlyList<IRootOrderItemBuilder> orderItems, [AutoGenerated] IBaseOrderBuilder sourceOrder, [AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest destinationGuest, [AutoGenerated] IBaseOrderBuilder destinationOrder, SessionContext context)
	{
		if (destinationOrder.Equals(sourceOrder))
		{
			throw new EntityUsingException(sourceOrder.Id, "Can't move items to the same order №{0} ({1}).", new object[]
			{
				destinationOrder.Number,
				destinationOrder.Id
			});
		}
		// The target guest must already be among the destination order's guests.
		if (!destinationOrder.Guests.Contains(destinationGuest))
		{
			throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain guest \"{2}\" ({3}).", new object[]
			{
				destinationOrder.Number,
				destinationOrder.Id,
				destinationGuest.Name,
				destinationGuest.Id
			}), "destinationGuest");
		}
		foreach (IRootOrderItemBuilder orderItem in orderItems)
		{
			// Time pay service items cannot go to an order that has a TabName or to a fast-food
			// order.
			if (orderItem is ITimePayServiceOrderItem)
			{
				if (destinationOrder.TabName != null)
				{
					throw new ConstraintViolationException("Order item \"{0}\" ({1}) is time pay service and cannot be moved to order marked as a tab.", new object[]
					{
						Brarovo.CashServer.Services.Extensions.RootOrderItemExtensions.GetName(orderItem),
						orderItem.Id
					});
				}
				if (Brarovo.CashServer.Services.Extensions.BaseOrderExtensions.IsFastFoodOrder(destinationOrder))
				{
					throw new ConstraintViolationException("Order item \"{0}\" ({1}) is time pay service and cannot be moved to FastFood order.", new object[]
					{
						orderItem.GetName(),
						orderItem.Id
					});
				}
			}
			// Every item, not only time pay ones, must have a course compatible with the
			// destination order.
			EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((OrderItemCourse)orderItem.GetCourse(), orderItem.GetName()!, destinationOrder);
		}
		// Both orders must have status New.
		EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
		EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
		EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
		EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
		// The cancelled-bill check runs once per item against the source order.
		foreach (IRootOrderItemBuilder orderItem2 in orderItems)
		{
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(sourceOrder, context.User, Either<Brarovo.CashServer.Services.Data.Orders.IRootOrderItem, Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry>.CreateLeft(orderItem2));
		}
		// The permission is demanded once if at least one item has a PrintTime.
		if (orderItems.Any((IRootOrderItemBuilder i) => i.PrintTime.HasValue))
		{
			EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
		}
		// Moving between orders with different waiters needs the order-waiter-change permission.
		if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter))
		{
			EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order", Permission.CAN_CHANGE_ORDER_WAITER);
		}
	}

	void IEditActionBase.WriteChanges([NotNull] SessionContext context, [NotNull] IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
	{
		// The source order is resolved first, because converting item stubs needs it. Likewise,
		// converting the guest stub needs the destination order.
		IBaseOrderBuilder sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
		List<IRootOrderItemBuilder> orderItems = OrderItems.Select((IOrderRootItemStub s) => EditSessionWriter.GetOrderRootItem(createdEntities, s, () => EditSessionWriter.ConvertOrderRootItem(s, sourceOrder))).ToList();
		IBaseOrderBuilder destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
		Brarovo.CashServer.Services.Data.IBaseOrderGuest destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));
		// All validation completes before Apply mutates anything.
		CheckArguments(orderItems, sourceOrder, destinationGuest, destinationOrder, context);
		Apply(orderItems, sourceOrder, destinationGuest, destinationOrder, context);
		// Both orders are registered as changed, since items leave one and join the other.
		context.CachedEntities.AddChangedOrder(sourceOrder);
		context.CachedEntities.AddChangedOrder(destinationOrder);
	}

	void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
	{
		// New stubs are checked against this session and action index. Item and guest stubs that
		// are not new get no existence check here, unlike the two orders.
		foreach (IOrderRootItemStub orderItem in OrderItems)
		{
			if (orderItem is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderItem, sessionNumber, actionIndex);
			}
		}
		if (SourceOrder is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)SourceOrder, sessionNumber, actionIndex);
		}
		else
		{
			EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
		}
		if (DestinationGuest is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationGuest, sessionNumber, actionIndex);
		}
		if (DestinationOrder is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationOrder, sessionNumber, actionIndex);
		}
		else
		{
			EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
		}
	}

	public override string ToString()
	{
		// Shows the item count rather than the items, and shows entity ids where available,
		// otherwise the stub's text or "null".
		object arg = OrderItems?.Count ?? ((object)"null");
		object arg2 = ((SourceOrder is IEntity entity) ? entity.Id : (SourceOrder?.ToString() ?? "null"));
		object arg3 = ((DestinationGuest is IEntity entity2) ? entity2.Id : (DestinationGuest?.ToString() ?? "null"));
		return $"{GetType().Name}: OrderItems within {arg} items, SourceOrder=\"{arg2}\", DestinationGuest=\"{arg3}\", DestinationOrder=\"" + (((DestinationOrder is IEntity entity3) ? ((object)entity3.Id) : (DestinationOrder?.ToString() ?? "null"))?.ToString() + "\"");
	}
}
}
