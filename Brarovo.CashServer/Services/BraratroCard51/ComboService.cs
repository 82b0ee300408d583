namespace Brarovo.CashServer.Services.BraratroCard51
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.Framework.Common;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.EntityBuilders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Extensions;

	using ICookingOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder;

	/// <summary>
	/// Сервис для работы с комбо.
	/// </summary>
	internal sealed class ComboService : ServiceBase, IComboService
	{
		#region Constructors

		// ReSharper disable once SuggestBaseTypeForParameter
		public ComboService(IServiceProvider serviceProvider)
			: base(serviceProvider, null)
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Adds new combo to the order.
		/// </summary>
		/// <param name="orderBuilder">Source order builder, which to be modified.</param>
		/// <param name="newCombo">New combo to add to the given order.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="orderBuilder"/> is <c>null</c> or <paramref name="newCombo"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">Order already contains combo with the same <see cref="BraratroCard51.Contracts.Combo.Id"/>.</exception>
		public void AddCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder newCombo)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}

			if (newCombo == null)
			{
				throw new ArgumentNullException("newCombo");
			}

			Log.DebugFormat("Adding combo with id = {0}, sourceActionId = {1} into order with id = {2}", newCombo.Id, newCombo.SourceActionId, orderBuilder.Id);

			// Combo ids are unique within an order, and adding never replaces an existing combo.
			if (orderBuilder.Combos.Any(i => i.Id == newCombo.Id))
			{
				throw new InvalidOperationException("Combo with same id already exists");
			}

			CheckCanAddOrUpdateCombo(orderBuilder, newCombo);
			// This query is lazy: it runs in the foreach below, after the combo has been added.
			// Single throws unless each root item id matches exactly one order item.
			// CheckCanAddOrUpdateCombo has already rejected ids missing from the order.
			var orderRootItemsByGroups = (from g in newCombo.OrderRootItemsByGroups
									  select orderBuilder.Items.Single(i => i.Id == g.Value)).Cast<ICookingOrderItemBuilder>();
			// The combo takes its rank before its items, so it sits in front of them in the
			// guest's list.
			var newComboOrderRank = Services.Orders.GetNextOrderItemOrderRank(orderBuilder, newCombo.GuestId); //сначала тоже самое для комбо
			newCombo.OrderRank = newComboOrderRank;
			orderBuilder.Combos.Add(newCombo);

			foreach (var orderRootItem in orderRootItemsByGroups)
			{
				// Each root item is numbered one after another behind the combo. Sending objects
				// one by one to the server would otherwise leave the two sides with different
				// numbering.
				orderRootItem.OrderRank = Services.Orders.GetNextOrderItemOrderRank(orderBuilder, newCombo.GuestId); //этот код нужен, чтобы не было рассинхрона в номерах с сервером, так как при передаче по одному объекту, сервер добавляет их в начало списка, у нас же он оказывается в самом конце.
			}
		}
		
		/// <summary>
		/// Updates combo in the order.
		/// </summary>
		/// <param name="orderBuilder">Source order builder, which to be modified.</param>
		/// <param name="updatedCombo">Updated combo to update combo in the given order.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="orderBuilder"/> is <c>null</c> or <paramref name="updatedCombo"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">Order doesn't contain combo with the same <see cref="BraratroCard51.Contracts.Combo.Id"/>.</exception>
		public void UpdateCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder updatedCombo)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}

			if (updatedCombo == null)
			{
				throw new ArgumentNullException("updatedCombo");
			}

			Log.DebugFormat("Updating combo with id = {0}, sourceActionId = {1} into order with id = {2}", updatedCombo.Id, updatedCombo.SourceActionId, orderBuilder.Id);

			// SingleOrDefault also throws if the order holds two combos with this id.
			var oldCombo = orderBuilder.Combos.SingleOrDefault(i => i.Id == updatedCombo.Id);
			if (oldCombo == null)
			{
				throw new InvalidOperationException("The order must contain the combo");
			}

			// An update may swap the items in the groups, but never the set of groups itself.
			if (!ComboSpecificationValidator.HasExactGroupSet(
				oldCombo,
				updatedCombo.OrderRootItemsByGroups.Keys.Select(k => k.GroupId)))
			{
				throw new InvalidOperationException("Different combo specification.");
			}

			CheckCanAddOrUpdateCombo(orderBuilder, updatedCombo);

			// Both joins are lazy and run after the replacement below. Group ids that have no
			// cooking item in the order drop out of the join.
			var oldPairs = from idByGroup in oldCombo.OrderRootItemsByGroups
						   join item in orderBuilder.Items.OfType<ICookingOrderItemBuilder>() on idByGroup.Value equals item.Id
						   select new { Group = idByGroup.Key, Item = item };
			var newPairs = from idByGroup in updatedCombo.OrderRootItemsByGroups
						   join item in orderBuilder.Items.OfType<ICookingOrderItemBuilder>() on idByGroup.Value equals item.Id
						   select new { Group = idByGroup.Key, Item = item };

			// The updated combo keeps the old rank, so its position in the order does not move.
			updatedCombo.OrderRank = oldCombo.OrderRank;
			orderBuilder.Combos[orderBuilder.Combos.IndexOf(oldCombo)] = updatedCombo;

			var joinResult = oldPairs.FullOuterJoin(
					newPairs,
					oldPair => oldPair.Group.GroupId,
					newPair => newPair.Group.GroupId);

			var changedItems = new List<ICookingOrderItemBuilder>();
			// Root items are renumbered straight after the combo. For example, a combo at rank 5
			// with three groups gives its items 6, 7 and 8.
			var currentOrderRankOfRootItemsInOrder = updatedCombo.OrderRank;
			foreach (var grouping in joinResult)
			{
				// Second is read without a check because both combos have the same group set and
				// every new item has been checked to be in the order.
				var newItemForGroup = grouping.Second.Value.Item;
				newItemForGroup.OrderRank = ++currentOrderRankOfRootItemsInOrder;
				var oldItemForGroup = grouping.First;
				if (oldItemForGroup.HasValue)
				{
					// An item that has left its group is no longer in the combo. Below, it gets a
					// fresh rank at the end of the guest's items.
					if (oldItemForGroup.Value.Item.Id != newItemForGroup.Id)
					{
						changedItems.Add(oldItemForGroup.Value.Item);
					}
				}
			}

			// группа после обновления поменяла товар
			changedItems.ForEach(i => i.OrderRank = Services.Orders.GetNextOrderItemOrderRank(orderBuilder, updatedCombo.GuestId));
		}

		/// <summary>
		/// Removes combo in the order.
		/// </summary>
		/// <param name="orderBuilder">Source order builder, which to be modified.</param>
		/// <param name="comboBuilder">Combo to remove from the given order.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="orderBuilder"/> is <c>null</c> or <paramref name="comboBuilder"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Order doesn't contain combo with given id.</exception>
		public void RemoveCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder comboBuilder)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}

			if (comboBuilder == null)
			{
				throw new ArgumentNullException("comboBuilder");
			}

			var comboToRemove = orderBuilder.Combos.SingleOrDefault(combo => combo.Id == comboBuilder.Id);
			if (comboToRemove == null)
			{
				throw new ArgumentException(
					$"Order №{orderBuilder.Number} ({orderBuilder.Id}) doesn't contain combo “{comboBuilder.Name}” ({comboBuilder.Id})",
					"comboBuilder");
			}

			// Only the combo record is removed. Its items stay in the order as ordinary items.
			orderBuilder.Combos.Remove(comboToRemove);
		}

		/// <summary>
		/// Determines whether it is possible to edit the <paramref name="combo"/>.
		/// </summary>
		/// <param name="combo">Combo.</param>
		/// <param name="specificationGroups">Specification groups.</param>
		/// <returns><c>true</c>, if it is possible, <c>false</c> otherwise.</returns>
		public bool CanEditCombo(IOrderCombo combo, IReadOnlyCollection<ComboGroup> specificationGroups)
		{
			return ComboSpecificationValidator.CanEditCombo(combo, specificationGroups);
		}

		/// <summary>
		/// Возвращает все возможные размеры, удовлетворяющие условиям группы и ограничениям размеров от группы.
		/// </summary>
		/// <param name="productBuilder">Продукт.</param>
		/// <param name="comboGroupResrictions">Ограничения на размер от группы.</param>
		/// <param name="order">Заказ, в котором находится продукт.</param>
		/// <param name="isRmsCombo">Флаг вхождения продукта в комбо RMS</param>
		/// <param name="comboSize">Размер комбо</param>
		/// <param name="priceList">прайс-лист</param>
		/// <returns>Список размеров продукта.</returns>
		public IReadOnlyList<IProductSize> GetAvailableSizes(
			IProductOrderItemBuilder productBuilder,
			ComboGroupResrictions comboGroupResrictions,
			IBaseOrder order,
			bool isRmsCombo,
			IProductSize comboSize = null, 
			IPriceListService priceList = null)
		{
			if (productBuilder == null)
			{
				throw new ArgumentNullException("productBuilder");
			}
			if (comboGroupResrictions == null)
			{
				throw new ArgumentNullException("comboGroupResrictions");
			}

			// A chosen size supplies the scale. Without one, the dish's scale is used.
			var productScale = productBuilder.ProductSize != null ? productBuilder.ProductSize.Scale : productBuilder.Dish.Scale;
			// A product with no scale has no sizes to offer, so the result is an empty list rather
			// than null.
			if (productScale == null)
			{
				return Array.Empty<IProductSize>();
			}
			
			// RMS combos only drop sizes disabled on the dish. Other combos filter by section,
			// price category, price list and time. The time falls back to the item's print time
			// when the order has no pricing time.
			var productSizes = isRmsCombo ?
					productScale.GetAvailableSizes(productBuilder.Dish.DisabledSizes)
								.ToList() :
					productScale.GetAvailableSizes(
							productBuilder.Dish, order.RestaurantSection, 
							order.GetPriceCategory(), productBuilder.PriceListDocumentId, 
							order.PricingTime ?? productBuilder.PrintTime)
								.ToList();

			// comboSize and priceList may be null here and are passed on unchanged.
			var availableSizes = ComboPriceListFilter.GetAvailableProductSizesForComboGroup(
					productSizes, productBuilder.Dish, comboGroupResrictions, comboSize, isRmsCombo, order, priceList);
			return availableSizes;
		}

		/// <summary>
		/// Создаёт связку модификатора с размером для товара в комбо.
		/// </summary>
		/// <param name="args">Тип и сущность связки.</param>
		/// <param name="parrent">Составляющий товар.</param>
		/// <param name="conventionalAmount">Кол-во упаковок составляющего товара в комбо.</param>
		/// <returns>Новая связка.</returns>
		public IChoiceBindingEntryBuilder CreateModifierEntryForComboItem(
			Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> args,
			IProductOrderItem parrent,
			int conventionalAmount)
		{
			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			if (parrent == null)
			{
				throw new ArgumentNullException("parrent");
			}

			var res = args.Case(
				childBinding =>
					{
						// Single throws unless the child binding belongs to exactly one fixed
						// modifier group of the parent.
						var groupRank = parrent.FixedGroupModifiers.Single(g => g.ChildBindings.Contains(childBinding)).Rank;

						// сразу дефолтное кол-во в pi процессинге и применяется
						var group = DefaultAmountHelper.GetProductGroup(childBinding, parrent.FixedGroupModifiers);
						return Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), childBinding, group, groupRank, false);
					},
				simpleBinding => Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), simpleBinding, false));

			// The amount is worked out from the parent item's amount and the number of packs it
			// counts for in the combo.
			res.Amount = Services.Orders.GetAbsoluteModifierAmount(res, parrent.Amount, conventionalAmount);
			return res;
		}
		#endregion

		#region Private methods

		// Проверяет, возможно ли добавить комбо в заказ.
		// Исключение комбо даёт заказ у которого кол-во отдельно и кол-во целиком не совпадают, и который не будет разделен.
		// Это происходит, если в заказе есть элемент, у которого кол-во, указанное непосредственно в элементе и кол-во, который указанно в комбо у элемента - не совпадают.
		void CheckCanAddOrUpdateCombo(IBaseOrderBuilder order, IOrderCombo combo)
		{
			// A left join keeps combo ids that have no matching cooking item, so they can be
			// rejected below.
			var pairs = combo.OrderRootItemsByGroups.Values.LeftOuterJoin(
					order.Items.OfType<ICookingOrderItemBuilder>(),
					id => id,
					i => i.Id).ToList();
			foreach (var p in pairs)
			{
				if (p.Second.IsEmpty)
				{
					throw new InvalidOperationException("Combo contains item which does not contains in order.");
				}

				var item = p.Second.Value;
				// Items whose amount differs from the combo's are allowed only when the order is
				// split. A combo that is not a builder, or whose parent is not a common order,
				// skips this check.
				if (combo.Amount != item.GetAmount() && !order.BraratroCard51Info.OrderSplit)
				{
					var iCard50Combo = combo as IOrderComboBuilder;
					if (iCard50Combo != null)
					{
						var iCard50Order = iCard50Combo.Parent as ICommonOrderBuilder;
						if (iCard50Order != null && !iCard50Order.BraratroCard51Info.OrderSplit)
						{
							throw new InvalidOperationException("Combo and order items must be with same amount.");
						}
					}
				}

				// An item can belong to one combo only. Re-checking the same combo during an
				// update is allowed.
				var existingCombo = item.TryGetCombo(order);
				if (existingCombo != null && existingCombo.Id != combo.Id)
				{
					throw new InvalidOperationException("Can't add or update combo. Item belong to another combo.");
				}
			}
		}

		#endregion
	}
}
