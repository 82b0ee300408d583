/*
 * Helpers for the selection-mode state of the order editor that change item amounts, finish item
 * copies, and decide whether a copy or a deletion may go ahead. Amount changes on compounds,
 * products and simple modifiers read the order cost sum before and after the change and report the
 * difference in a front event. Copy helpers reprice, print if required, save and then reselect the
 * new item. Deletion checks share Controller.lastDecreasedItems and
 * Controller.lastDecreasedAuthUser, so a permission granted for one set of items is reused for
 * that same set and its user is passed to the deleted-items events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
	partial class OrderEditController
	{
		#region Selection Mode

		private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
		{
			#region Protected methods

			protected void ChangeOrderItemCompoundAmount(IOrderItemCompoundModel item, decimal amountDiff)
			{
				// The cost sum is read on both sides of ChangeAmount so the event carries the real
				// price effect; for example, 100 before and 130 after reports 30 as an addition.
				var costSumBefore = Order.OrderPrices.GetCostSum();
				item.ChangeAmount(item.Amount + amountDiff);
				var costSumAfter = Order.OrderPrices.GetCostSum();
				item.CompoundOrderItem.Waiter = CurrentUser;
				item.ResetAutoServicePrintDelayStart();

				// A zero amountDiff falls into the deletion branch and reports a quantity of zero.
				if (amountDiff > 0)
				{
					Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(item.CompoundOrderItem), amountDiff, costSumAfter - costSumBefore);
				}
				else
				{
					// The user passed here is whoever last granted the delete permission in
					// CanDeleteNotPrintedItems.
					Services.FrontEvents.FireDeletedNewItems(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(item.CompoundOrderItem), Math.Abs(amountDiff), costSumBefore - costSumAfter, Controller.lastDecreasedAuthUser);
				}
			}

			protected void ChangeOrderItemProductAmount(IOrderItemProductModel item, decimal amountDiff)
			{
				var costSumBefore = Order.OrderPrices.GetCostSum();
				item.ChangeAmount(item.Amount + amountDiff);

				var commodityMark = item.BaseOrderEntry.CommodityMark;
				// A mark with a fractional amount is kept equal to the new item amount, truncated
				// by the int cast, so an amount of 2.7 stores 2.
				if (commodityMark?.FractionalAmount != null)
					item.BaseOrderEntry.CommodityMark.FractionalAmount = (int)item.Amount;

				// The "after" sum is read only once the mark is updated, so any price effect of
				// the mark is included in the difference.
				var costSumAfter = Order.OrderPrices.GetCostSum();
				item.BaseOrderItem.Waiter = CurrentUser;
				// The auto-service print delay restarts only when IsExitNoPrint returns false.
				if (!IsExitNoPrint())
				{
					item.ResetAutoServicePrintDelayStart();
				}

				if (amountDiff > 0)
				{
					Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateRight(item.BaseOrderEntry), amountDiff, costSumAfter - costSumBefore);
				}
				else
				{
					Services.FrontEvents.FireDeletedNewItems(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateRight(item.BaseOrderEntry), Math.Abs(amountDiff), costSumBefore - costSumAfter, Controller.lastDecreasedAuthUser);
				}
			}

			/// <summary>
			/// amountDiffRelative is added to the modifier's own amount, while amountDiffAbsolute
			/// picks the event kind and is the quantity reported; the parent product is the one
			/// stamped with the waiter and whose print delay restarts.
			/// </summary>
			protected void ChangeOrderItemSimpleModifierAmount(IOrderItemSimpleModifierModel item, decimal amountDiffRelative, decimal amountDiffAbsolute)
			{
				var costSumBefore = Order.OrderPrices.GetCostSum();
				item.ChangeAmount(item.Amount + amountDiffRelative);
				var costSumAfter = Order.OrderPrices.GetCostSum();
				item.ParentProduct.BaseOrderItem.Waiter = CurrentUser;
				item.ParentProduct.ResetAutoServicePrintDelayStart();

				if (amountDiffAbsolute > 0)
				{
					Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateRight(item.BaseOrderEntry), amountDiffAbsolute, costSumAfter - costSumBefore);
				}
				else
				{
					Services.FrontEvents.FireDeletedNewItems(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateRight(item.BaseOrderEntry), Math.Abs(amountDiffAbsolute), costSumBefore - costSumAfter, Controller.lastDecreasedAuthUser);
				}
			}

			/// <summary>
			/// No cost sums or events here: the combo and each of its cooking children get the same
			/// diff, so children at 1 and 2 become 2 and 3 when the combo goes from 1 to 2.
			/// </summary>
			protected void ChangeOrderItemComboAmount(IOrderItemComboModel item, decimal amountDiff)
			{
				item.ChangeAmount(item.Amount + amountDiff);
				item.Children.OfType<IOrderItemCookingModel>().ForEach(
					i =>
					{
						var itemProduct = i as IOrderItemProductModel;
						// A cooking child that is not a product is cast to a compound; any other
						// kind would throw InvalidCastException.
						var currentAmount = itemProduct != null ? itemProduct.Amount : ((IOrderItemCompoundModel)i).Amount;
						i.ChangeAmount(currentAmount + amountDiff);
						i.CookingItem.Waiter = CurrentUser;
						i.ResetAutoServicePrintDelayStart();
					});
			}

			/// <summary>
			/// orderItemModel is the new copy and itemModel the source whose multiple selection is
			/// cleared. Prices are set before printing and saving, and the save comes before the
			/// copy is looked up by Id; SingleOrDefault passes null if no item has that Id.
			/// </summary>
			protected void CommonCopyActions(IOrderItemModel orderItemModel, IOrderItemModel itemModel, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token)
			{
				orderItemModel.UpdatePredefinedPriceIfNeed();
				orderItemModel.UpdateSalePrice();
				itemModel.ClearMultipleSelection();
				TryPrintOnAddIfRequired(orderItemModel, token);
				Order.Save(token);

				Log.InfoFormat("Save the copied order item Name: '{0}' Id: '{1}'", orderItemModel.Name, orderItemModel.Id);
				OrderItemClick(Order.Linear.SingleOrDefault(model => model.Id == orderItemModel.Id), token);
			}

			protected bool CheckCommodityMarksOnCopy(IProductOrderItemBuilder productOrderItemBuilder)
			{
				// The product is checked first and each choice binding entry is then checked with
				// the product as its parent; && stops at the first failure. The fourth argument is
				// true only when delayed mark scanning is off for the section.
				return Controller.OrderOperationsController.CheckCommodityMark(Order, productOrderItemBuilder, null, !Order.Builder.RestaurantSection.CommodityMarkDelayedScan, true)
						&& productOrderItemBuilder.ChoiceBindingEntries.All(modifierModel => Controller.OrderOperationsController.CheckCommodityMark(Order, modifierModel, productOrderItemBuilder, !Order.Builder.RestaurantSection.CommodityMarkDelayedScan, true));
			}

			protected bool CheckPOSServiceOnCopyCombo(bool isRmsCombo)
			{
				// RMS combos pass without the POS service; other combos need it, and otherwise a
				// warning is shown and false is returned.
				if (isRmsCombo || Services.BraratroCard51.IsAvailable) return true;
				Log.Warn("POS-server is disabled. Copy/Plus combo is not available.");
				MessageBox.ShowWarning(string.Format(BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailableWithComment, CommonLocalResources.CannotCopyCombo));
				return false;
			}

			protected bool CanDeleteNotPrintedItems(IReadOnlyCollection<IOrderItemModel> items)
			{
				// SetEquals ignores order and duplicates, so any re-request for the same set of
				// items skips the prompt.
				if (Controller.lastDecreasedItems.SetEquals(items)) return true;

				var checkPermissionResult = MessageBox.ShowCheckPermission(Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
				// A null result means permission was refused, and the cached items and user are
				// left unchanged.
				if (checkPermissionResult == null) return false;
				CollectionHelper.Set(Controller.lastDecreasedItems, items);
				Controller.lastDecreasedAuthUser = checkPermissionResult.User;
				return true;
			}

			protected bool CheckRequiredModifiers(IReadOnlyCollection<IOrderItemLeafModifierModel> modifiers, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token)
			{
				// The modifiers must be all printed or all unprinted; a mixed set throws. An empty
				// set passes here and ends with true.
				if (!modifiers.All(modifier => modifier.IsPrinted))
				{
					if (!modifiers.All(modifier => !modifier.IsPrinted))
						throw new InvalidOperationException();
				}
				var removableMarkedSimpleModifiers = new List<IOrderItemSimpleModifierModel>();
				foreach (var modifier in modifiers)
				{
					var childModifierModel = modifier as IOrderItemChildModifierModel;
					if (childModifierModel != null)
					{
						// Only a child modifier whose group requires a minimum blocks deletion:
						// its group amount is set to zero instead, saved if that changed
						// something, and false is returned without checking the rest.
						if (childModifierModel.GroupModifier.ChoiceBinding.MinimumAmount <= 0)
							continue;

						if (ChangeGroupModifier(childModifierModel.GroupModifier, 0))
						{
							Order.Save(token);
							CustomerDisplay.ShowTotalSum(Order.TotalSum);
						}
						return false;
					}
					var simpleModifier = (IOrderItemSimpleModifierModel)modifier;
					// Markable simple modifiers are collected for the grouped check below; an
					// unmarkable one with a minimum blocks at once.
					if (simpleModifier.Product.CanSetMark())
						removableMarkedSimpleModifiers.Add(simpleModifier);
					else if (simpleModifier.ChoiceBinding.MinimumAmount > 0)
					{
						MessageBox.ShowOk(string.Format(OrderScreenLocalResources.NonDeletableModifier, simpleModifier.ChoiceBinding.MinimumAmount), AttendanceLocalResources.Attention);
						return false;
					}
				}
				return CheckRequiredMarkedSimpleModifiers(removableMarkedSimpleModifiers);
			}

			private bool CheckRequiredMarkedSimpleModifiers(List<IOrderItemSimpleModifierModel> markedSimpleModifiers)
			{
				if (!markedSimpleModifiers.Any())
					return true;
				// Modifiers are grouped by parent and product, and each amount is per parent unit
				// unless it is independent of the parent amount; for example, 4 under a parent of
				// amount 2 counts as 2.
				var markedSimpleModifiersGroups =
					from x in markedSimpleModifiers
					group x by Tuples.Pair(x.Parent, x.Product) into xmodifiers
					select new
					{
						Parent = xmodifiers.Key.First,
						Product = xmodifiers.Key.Second,
						Amount = xmodifiers.Sum(modifier => modifier.ChoiceBinding.AmountIndependentOfParentAmount ? modifier.Amount : modifier.Amount / modifier.Parent.Amount),
						MinimumAmount = xmodifiers.First().ChoiceBinding.MinimumAmount
					};
				foreach (var group in markedSimpleModifiersGroups)
				{
					// What remains is the current total for that parent and product minus the
					// amount being removed; with 3 present, 2 removed and a minimum of 2, the 1
					// left is below the minimum, so the message is shown.
					if (Order.NotDeletedProducts.FirstOrDefault(p => ReferenceEquals(p, group.Parent)).Children
						.OfType<IOrderItemSimpleModifierModel>()
						.Where(m => Equals(m.Product, group.Product))
						.Sum(modifier => modifier.ChoiceBinding.AmountIndependentOfParentAmount ? modifier.Amount : modifier.Amount / modifier.Parent.Amount)
					  - group.Amount
					  < group.MinimumAmount
					  )
					{
						MessageBox.ShowOk(string.Format(OrderScreenLocalResources.NonDeletableModifier, group.MinimumAmount), AttendanceLocalResources.Attention);
						return false;
					}
				}
				return true;
			}

			protected static void DeleteMix(IOrderItemMixModel mix)
			{
				if (mix == null) throw new ArgumentNullException("mix");

				// A mix on a newly added product is removed outright; otherwise it is flagged
				// deleted and the product item records the deletion.
				if (mix.ParentProduct.State == OrderProductState.Added)
				{
					mix.ParentProduct.RemoveMix();
				}
				else
				{
					mix.SetDeleted();
					mix.ParentProduct.ProductOrderItem.MixDeleted = true;
				}
			}

			/// <summary>
			/// Удаление комментария.
			/// </summary>
			/// <param name="comment">Комментарий.</param>
			protected void DeleteComment(IOrderItemCommentModelBase comment)
			{
				// Deleting a comment is done by setting the cooking item's comment to an empty
				// string.
				Controller.TryChangeCookingItemComment(comment.CookingOrderItem, string.Empty);
			}

			#endregion

			/// <summary>
			/// Удалить позиции заказа.
			/// </summary>
			/// <param name="items">Позиции заказа.</param>
			/// <param name="token">Токен.</param>
			public override void DeleteOrderItems(IList<IOrderItemModel> items, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token)
			{
				// Every item goes through DeleteProducts with the same lock token.
				DeleteProducts(items, token);
			}
		}

		#endregion
	}
}
