/*
 * Validates and applies a request to combine several cooking order items of one order into a mix
 * group. WriteChanges resolves the order stub and each item stub into builders, then runs
 * CheckArguments on terminal mode, order kind, section settings and list shape. Apply then checks
 * guest ownership, adjacency and existing groups and sets the HasMix flags, after which the order
 * is registered as changed. PreCheckArguments and CheckEntityStubs check the raw stubs beforehand,
 * and GetLockableEntitiesIds yields an id only for an order that already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10.Editors.Actions
{
	/// <summary>
	/// Действия по объединению блюд горячего в группу.
	/// </summary>
	[Serializable]
	internal sealed class GroupOrderCookingItems : IEditActionBase
	{
		/// <summary>
		/// Объединяет горячие блюда в группу.
		/// </summary>
		/// <param name="cookingItems">Объединяемые горячие блюда.</param>
		/// <param name="order">Чек, содержащий горячие блюда.</param>
		/// <param name="context">Контекст сессии.</param>
		private static void Apply(List<ICookingOrderItemBuilder> cookingItems, IBaseOrderBuilder order, SessionContext context)
		{
			// CheckArguments has already rejected lists with fewer than two items, so element 0
			// exists; every other item must belong to its guest.
			var guestId = cookingItems[0].GuestId;
			if (cookingItems.Skip(1).Any(orderItem => orderItem.GuestId != guestId))
			{
				throw new ArgumentException("Order item products belong to different guests.", nameof(cookingItems));
			}

			// The same guest's remaining items are the only ones that can sit between the grouped
			// items or just before them.
			var guestOrderItems = order.Items
				.Where(orderItem => orderItem.GuestId == guestId)
				.Except(cookingItems)
				.ToList();
			var mixingItems = cookingItems.OrderBy(orderItem => orderItem.OrderRank).ToList();

			var firstItemRank = mixingItems.First().OrderRank;
			var lastItemRank = mixingItems.Last().OrderRank;

			// Bounds are strict: with grouped ranks 2 and 5, a guest item at rank 3 is rejected,
			// while one at rank 6 lies outside and is allowed.
			var breakingItem =
				guestOrderItems.FirstOrDefault(orderItem => orderItem.OrderRank > firstItemRank && orderItem.OrderRank < lastItemRank);
			if (breakingItem != null)
			{
				throw new ConstraintViolationException(
					"Only consecutive order items can be combined into group. " +
					"There is “{0}” ({1}) breaking item between specified products.",
					breakingItem.GetName(),
					breakingItem.Id);
			}

			// LastOrDefault takes the last qualifying item in the sequence of order.Items. The
			// cast yields null for items of other builder types, which then skip the check below.
			var previousMixingItem =
				guestOrderItems.LastOrDefault(orderItem => orderItem.OrderRank < firstItemRank) as IProductOrderItemBuilder;
			
			// The final step marks each item except the last, so a flag on an item links it to the
			// next one; a flagged preceding item would therefore already pull the first grouped
			// item into its own group.
			if (cookingItems.Any(orderItem => orderItem.HasNotDeletedMix()) || previousMixingItem != null && previousMixingItem.HasNotDeletedMix())
			{
				throw new ConstraintViolationException("Some of the specified order items are already part of another group.");
			}

			// For grouped ranks 2, 3 and 4, the items at ranks 2 and 3 get HasMix and the item at
			// rank 4 stays unflagged as the end of the group.
			mixingItems.SkipLast(1).ForEach(orderItem => orderItem.HasMix = true);
		}

		#region Свойства
		/// <inheritdoc cref="ICookingOrderItems.MixToGroup"/>
		public IReadOnlyList<IOrderCookingItemStub> CookingItems { get; set; }

		/// <inheritdoc cref="IBaseOrderItems.Order"/>
		public IOrderStub Order { get; set; }
		#endregion Свойства

		#region Реализации IEditActionBase
		/// <inheritdoc cref="IEditActionBase.Description"/>
		string IEditActionBase.Description => GetType().Name;

		/// <inheritdoc cref="IEditActionBase.GetLockableEntitiesIds" />
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// A new order has no id yet, so nothing is locked for it.
			if (Order is IEntity existingOrder)
				yield return existingOrder.Id;
		}

		/// <inheritdoc cref="IEditActionBase.GetRequiredPermissions" />
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		/// <inheritdoc cref="IEditActionBase.PreCheckArguments"/>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only nulls are rejected here; empty lists, duplicates and the other rules are
			// checked later in CheckArguments, once the builders exist.
			if (CookingItems == null)
			{
				throw new ArgumentNullException($"{nameof(GroupOrderCookingItems)}.{nameof(CookingItems)}");
			}
			if (Order == null)
			{
				throw new ArgumentNullException($"{nameof(GroupOrderCookingItems)}.{nameof(Order)}");
			}
		}

		/// <summary>
		/// Проверяет корректность аргументов действия.
		/// </summary>
		/// <param name="cookingItems">Объединяемые горячие блюда.</param>
		/// <param name="order">Чек, содержащий горячие блюда.</param>
		/// <param name="context"></param>
		private void CheckArguments([AutoGenerated] IReadOnlyList<ICookingOrderItemBuilder> cookingItems, [AutoGenerated] IBaseOrderBuilder order, SessionContext context)
		{
			// The terminal mode is checked first, before any property of the order is read.
			if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.POSTerminal)
			{
				throw new ConstraintViolationException(
					"Combining order item products into groups supported only in “{0}” terminals group service mode.",
					CashServerRoutine.FrontPOS);
			}

			if (order.TabName != null)
			{
				throw new ConstraintViolationException("Combining order item products into groups isn't supported for order marked as a tab.");
			}

			// Спец блюда для fast food нужно смешивать/разделять через изменение только верхнего блюда
			if (order.IsFastFoodOrder())
			{
				throw new ConstraintViolationException("Combining order item products into groups isn't supported for FastFood order.");
			}

			if (!order.RestaurantSection.MixEnabled)
			{
				throw new ConstraintViolationException(
					"Combining order item products into groups is disabled for current restaurant section. " +
					"Check mix-group settings for section {0}",
					order.RestaurantSection.Name);
			}

			// Empty and single-element lists are rejected here, which Apply relies on when it
			// reads element 0 and takes the first and last ranks.
			if (cookingItems.Count == 0)
			{
				throw new ArgumentException("Order item products list is empty.", nameof(cookingItems));
			}

			if (cookingItems.Count == 1)
			{
				throw new ArgumentException(
					"Order item products list contains single element. " +
					"Combining single element into group is meaningless.",
					nameof(cookingItems));
			}

			if (cookingItems.HasDuplicates())
			{
				throw new ArgumentException("Order item products list contains duplicated elements.", nameof(cookingItems));
			}

			if (cookingItems.Any(orderItem => orderItem.PrintTime != null))
			{
				throw new ArgumentException(
					"Order item products list contains printed element. " +
					"Products cannot be grouped after printing.",
					nameof(cookingItems));
			}

			// The access check runs only after all argument rules have passed.
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		/// <inheritdoc cref="IEditActionBase.WriteChanges"/>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			// The order is resolved first because converting a cooking item stub needs the
			// resolved order.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

			var cookingItems = CookingItems
				.Select(s => EditSessionWriter.GetOrderCookingItem(createdEntities, s, () => EditSessionWriter.ConvertOrderCookingItem(s, order)))
				.ToList();

			// Checks run before Apply, so a rejected request leaves every HasMix flag unchanged.
			CheckArguments(cookingItems, order, context);
			Apply(cookingItems, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <inheritdoc cref="IEditActionBase.CheckEntityStubs"/>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for new items are checked here; existing item stubs are not passed to any
			// check.
			foreach (var cookingItem in CookingItems)
			{
				if (cookingItem is INewEntityStub newCookingItem)
				{
					EditSessionWriter.CheckNewEntityStub((NewEntityStub)newCookingItem, sessionNumber, actionIndex);
				}
			}

			if (Order is INewEntityStub newOrder)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newOrder, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}
		#endregion Реализации IEditActionBase

		/// <summary>
		/// Prints the item count or "null", and the order id when Order is an entity, otherwise the
		/// stub's own text.
		/// </summary>
		public override string ToString() =>
			$"{GetType().Name}: {nameof(CookingItems)} within {CookingItems?.Count.ToString() ?? "null"} items, " +
			$"{nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
	}
}
