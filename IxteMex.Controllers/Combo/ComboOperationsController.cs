/*
 * Builds or edits a combo inside an order. GetExistingOrderItemsByGroups turns a prompt's
 * group-to-item mapping into diffs, one single-unit copy per group taken from an existing order
 * item. ApplyDiff then works on a new builder of the order and a builder made from the combo. It
 * places each diff's item through ApplyDiffToOrderItems, stores the chosen item ids per group, and
 * adds, updates or re-adds the combo. Both builders are returned to the caller as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.Combo
{
	internal sealed class ComboOperationsController : OperationsController
	{
		/// <summary>
		/// Вносит изменения в OrderItemsBuilder'ы в комбо
		/// </summary>
		/// <param name="combo">Выбранное комбо</param>
		/// <param name="inputParams">Параметры, устанавливаемые пользователем</param>
		/// <param name="comboGroupDiffs">Список OrderItemDiff'ов</param>
		public static Pair<IOrderComboBuilder, IBaseOrderBuilder> ApplyDiff(
			IOrderComboBuilder combo,
			BaseComboInputParams inputParams,
			List<ComboGroupDiff> comboGroupDiffs)
		{
			if (combo == null)
			{
				throw new ArgumentNullException("combo");
			}
			if (inputParams == null)
			{
				throw new ArgumentNullException("inputParams");
			}
			if (comboGroupDiffs == null)
			{
				throw new ArgumentNullException("comboGroupDiffs");
			}

			// All item changes go into this builder rather than into inputParams.Order; it is
			// returned as the second member of the pair.
			var orderBuilder = inputParams.Order.CreateBuilder();

			IOrderComboBuilder comboBuilder = Services.DataFactory.CreateBuilder(combo, null);
			Dictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> addedItems =
				ApplyDiffToOrderItems(orderBuilder, combo, comboGroupDiffs);

			// Maps every group to the Id of the item picked for it, so the combo points at the
			// items now in orderBuilder.
			DictionaryHelper.Set(comboBuilder.OrderRootItemsByGroups, addedItems.Select(p => new KeyValuePair<ComboGroupIdAndName, Guid>(p.Key, p.Value.Id)));

			if (inputParams is EditExistingComboParams)
			{
				// For example, a combo that had 3 group entries and now gets 4 takes the
				// remove-and-add path; an equal count only updates it.
				if (combo.OrderRootItemsByGroups.Count != comboBuilder.OrderRootItemsByGroups.Count)
				{
					// если добавлены/удалены какие то элементы надо изменить количество в комб. пицце
					// на правильное это делается посредством добавлния и удаления комб. пиццы с таким же набором элементов
					Services.Combo.RemoveCombo(orderBuilder, combo);
					Services.Combo.AddCombo(orderBuilder, comboBuilder);
				}
				else
				{
					Services.Combo.UpdateCombo(orderBuilder, comboBuilder);
				}
			}
			else
			{
				// Any params other than EditExistingComboParams mean a new combo, so it is only
				// added.
				Services.Combo.AddCombo(orderBuilder, comboBuilder);
			}

			return new Pair<IOrderComboBuilder, IBaseOrderBuilder>(comboBuilder, orderBuilder);
		}

		/// <summary>
		/// Places each diff's item in the order and returns the item builder chosen for each group.
		/// Dictionary.Add throws if two diffs name the same group.
		/// </summary>
		private static Dictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> ApplyDiffToOrderItems(
			IBaseOrderBuilder orderBuilder,
			IOrderComboBuilder combo,
			List<ComboGroupDiff> comboGroupDiffs)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}
			if (comboGroupDiffs == null)
			{
				throw new ArgumentNullException("comboGroupDiffs");
			}
			if (comboGroupDiffs == null)
			{
				throw new ArgumentNullException("comboGroupDiffs");
			}

			var result = new Dictionary<ComboGroupIdAndName, ICookingOrderItemBuilder>();

			// Diffs with a null ExistingItem fall into one group with a null key. Diffs sharing an
			// existing item are handled one after another, so each one sees the amount the
			// previous one left.
			IEnumerable<IGrouping<ICookingOrderItem, ComboGroupDiff>> grouppedByExistingItem = comboGroupDiffs.GroupBy(p => p.ExistingItem);
			foreach (var existingItemGroup in grouppedByExistingItem) 
			{
				ICookingOrderItem existingItem = existingItemGroup.Key;

				foreach (var comboGroupDiff in existingItemGroup)
				{
					var groupId = comboGroupDiff.GroupIdAndName.GroupId;
					var groupName = comboGroupDiff.GroupIdAndName.GroupName;
					var newItem = comboGroupDiff.NewComboItem;

					if (existingItem == null)
					{
						// A brand-new item must not reuse the Id of an item already in the order.
						if (orderBuilder.Items.Any(i => i.Id == newItem.Id))
						{
							throw new InvalidOperationException("Item with same id already exist.");
						}

						Services.Orders.AddItem(orderBuilder, newItem);

						result.Add(new ComboGroupIdAndName(groupId, groupName), newItem);
					}
					else
					{
						// Single throws unless the order holds exactly one item with that Id, and
						// the cast needs it to be a cooking item builder.
						ICookingOrderItemBuilder orderItemBuilder = (ICookingOrderItemBuilder)orderBuilder.Items.Single(i => i.Id == existingItem.Id);

						if (orderItemBuilder.Printed() != newItem.Printed())
						{
							throw new InvalidOperationException(string.Format("New item and existing item must be in same workflow status. NewComboItem printed = {0}, ExistingItem printed = {1}", newItem.Printed(), existingItem.Printed()));
						}

						// The new item is carved out of the existing one. For example, an existing
						// amount of 2 with two diffs of 1 each: the first leaves 1 on the existing
						// item and adds the new item, and the second reaches 0.
						decimal amount = orderItemBuilder.GetAmount() - newItem.GetAmount();
						if (amount < 0)
						{
							throw new InvalidOperationException("Amount can not be less than zero.");
						}
						else if (amount == 0)
						{
							// The index is read before the slot is overwritten, so the new item
							// takes the old item's place in the list.
							int index = orderBuilder.Items.IndexOf(orderItemBuilder);
							if (orderItemBuilder.Printed())
							{
								// A printed item is kept and used for the group itself, and
								// newItem is dropped.
								result.Add(new ComboGroupIdAndName(groupId, groupName), orderItemBuilder);
							}
							else
							{
								// сохраняем старый порядок в какие место в заказе должна вставится позиция
								newItem.OrderRank = orderItemBuilder.OrderRank;
								orderBuilder.Items[index] = newItem;

								result.Add(new ComboGroupIdAndName(groupId, groupName), newItem);
							}
						}
						else
						{
							Services.Orders.AddItem(orderBuilder, newItem);
							Services.Orders.ChangeCookingItemAmount(orderItemBuilder, amount);

							result.Add(new ComboGroupIdAndName(groupId, groupName), newItem);
						}
					}
				}
			}

			// Every item in the result, including a kept printed item, is bound to the combo's
			// guest.
			result.Values.ForEach(i => i.GuestId = combo.GuestId);

			return result;
		}

		/// <summary>
		/// Получает текущий OrderItem для ComboGroup
		/// </summary>
		/// <param name="createComboByPromptParams">Параметры, устанавливаемые пользователем</param>
		/// <returns>Текущий OrderItem для каждого ComboGroup</returns>
		public static List<ComboGroupDiff> GetExistingOrderItemsByGroups(CreateComboByPromptParams createComboByPromptParams)
		{
			if (createComboByPromptParams == null)
			{
				throw new ArgumentNullException("createComboByPromptParams");
			}

			var result = new List<ComboGroupDiff>();
			// Only cooking items can be matched to groups.
			var orderItems = createComboByPromptParams.Order.Items.OfType<ICookingOrderItem>().ToList();

			// OrderItemIds maps a group id to an optional item id. Grouping by the item id gathers
			// all groups that point at the same order item, and a null key means no item was
			// chosen for those groups.
			foreach (var groupedByItemIdComboGroups in createComboByPromptParams.AvailableCombo.OrderItemIds.GroupBy(i => i.Value))
			{
				if (groupedByItemIdComboGroups.Key != null)
				{
					var existingItem = orderItems.SingleOrDefault(i => i.Id == groupedByItemIdComboGroups.Key.Value);

					// For example, 2 groups on an item of amount 3 give two diffs. With amount 1
					// they give none, and no error is raised.
					if (existingItem != null && groupedByItemIdComboGroups.Count() <= existingItem.GetAmount())
					{
						// Если пришло combo товаров меньше чем можно поделить, то надо сделать их копии и поделить между groups
						groupedByItemIdComboGroups.ForEach(comboGroup =>
						{
							var newItem = Services.Orders.GetCopyOfOrderItem(existingItem);
							// A group missing from the specification gets an empty name.
							var groupName = createComboByPromptParams.ComboSpecification.Groups.SingleOrDefault(i => i.Id == comboGroup.Key)?.Name ?? string.Empty;
							// Each copy holds one unit, which ApplyDiffToOrderItems later
							// subtracts from the existing item.
							Services.Orders.ChangeCookingItemAmount(newItem, decimal.One);
							result.Add(new ComboGroupDiff(new ComboGroupIdAndName(comboGroup.Key, groupName), newItem, existingItem));
						});
					}
				}
			}

			return result;
		}
	}
}
