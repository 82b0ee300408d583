/*
 * Changes the size of a combo item and deletes the selected order item while the order editor is
 * in its single-selection state. ChangeComboSize gathers sizes from the combo definition and, for
 * RMS combos, narrows them by the price list. It asks the user only when several sizes remain,
 * then either opens combo editing, when HasProductWithInvalidSize finds a dish that no longer
 * fits, or reprices and saves. DeleteSelectedOrderItem first lets a licensed guest be deleted or
 * emptied into another guest. It then dispatches on the selected item's type inside one batch
 * update, picks a new selection, saves, and may offer to delete the whole order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api;
using IxteMex.Api.V7;
using IxteMex.Common.Ui.BackgroundNotificationService;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Extensions.Controllers;
using static IxteMex.Common.Ui.MvcFramework.InputEvents;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Loyalty.BonusCard.CheckExprimental;
using Brarovo.CashServer.Services.PriceListFilterServer;
using IOrderComboBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IOrderComboBuilder;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Represents controller responsible for order editing.
	/// </summary>
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
	{
		#region StateSelectionModeSingle and others

		private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
		{
			/// <summary>
			/// Requires a non-null combo item. Returns without changes when no sizes are found or
			/// the user cancels the chooser.
			/// </summary>
			private void ChangeComboSize(IOrderItemComboModel comboItem, ILockedObjectsToken token)
			{
				if (comboItem == null)
				{
					throw new ArgumentNullException(nameof(comboItem));
				}

				var comboBuilder = comboItem.BaseOrderCombo;
				var definition = Services.ServerEntities.TryGet<IComboDefinition>(comboBuilder.SourceActionId);

				// Explicit Sizes win; otherwise the scale's sizes for an empty product list are
				// used. The result is null when the definition is missing.
				var availableComboSizes = definition?.Sizes ?? definition?.Scale?.GetAvailableSizes(Array.Empty<IProductSize>());

				// For RMS combos the list is replaced by the price-list-filtered sizes for the
				// order's price category and pricing time. A null filter result keeps the
				// unfiltered list.
				if (comboBuilder.IsRmsCombo && availableComboSizes != null && availableComboSizes.Count > 0 && definition != null)
				{
					var spec = RmsComboToSpecificationConverter.Convert(definition);

					var filteredSizes = ComboPriceListFilter.GetAvailableComboSizes(
						spec,
						Order.Builder.GetPriceCategory(),
						Order.Builder.PricingTime,
						ServiceFactory.Instance.PriceList,
						true,
						null
					);

					if (filteredSizes != null)
					{
						availableComboSizes = filteredSizes;
					}
				}

				// With nothing to offer, the combo keeps its current size.
				if (availableComboSizes == null || availableComboSizes.Count == 0)
				{
					return;
				}

				IProductSize size;

				// A single size is applied without showing the chooser.
				if (availableComboSizes.Count == 1)
				{
					size = availableComboSizes.Single();
				}
				else
				{
					// A null result means the user closed the chooser, so the size stays as it
					// was.
					size = ViewManager.ShowComboSizeChooser(availableComboSizes);

					if (size == null)
					{
						return;
					}
				}

				// The assignment is made inside the scope returned by SuspendExternalOrderEdit,
				// which is disposed right after it.
				using (Controller.SuspendExternalOrderEdit())
				{
					comboBuilder.Size = size;
				}

				// When a chosen dish violates the new size, the user is sent to combo editing and
				// nothing is saved here. Otherwise the combo price is recalculated from its items
				// before saving.
				if (HasProductWithInvalidSize(comboItem))
				{
					EditComboItem(token);
				}
				else
				{
					Services.Orders.UpdateRmsComboPriceFromItems(comboBuilder, Order.Builder, Order.OrderPrices);

					Order.Save(token);
				}
			}

			/// <summary>
			/// Валидация выбранного размера в комбо на нарушения требований к размеру блюд групп комбо.
			/// </summary>
			private bool HasProductWithInvalidSize(IOrderItemComboModel comboItem)
			{
				// Only RMS combos with a known definition are checked; every other case counts as
				// valid.
				var comboBuilder = comboItem.BaseOrderCombo;

				if (!comboBuilder.IsRmsCombo)
				{
					return false;
				}

				var definition = Services.ServerEntities.TryGet<IComboDefinition>(comboBuilder.SourceActionId);

				if (definition == null)
				{
					return false;
				}

				var comboSpecification = RmsComboToSpecificationConverter.Convert(definition);



				// Задать размер комбо всем группам, чтобы получить наиболее корректные данные.
				foreach (var comboGroup in comboSpecification.Groups)
				{
					// Each group of the converted specification receives the combo's current size
					// so the group restrictions are evaluated for that size.
					comboGroup.ComboSize = comboBuilder.Size;
				}

				// Валидировать все блюда группы на корректность их размеров.
				foreach (var group in comboSpecification.Groups)
				{
					// Groups with no chosen root item are skipped.
					if (!comboBuilder.OrderRootItemsByGroups.TryGetValue(new ComboGroupIdAndName(group.Id, group.Name), out var itemId))
						continue;

					// The root item is looked up by id among the combo's product children. A
					// missing item, or one without a size, is skipped.
					var productItem = comboItem.Children
						.OfType<IOrderItemProductModel>()
						.FirstOrDefault(p => p.Id == itemId);

					if (productItem?.ProductSize == null)
						continue;

					var restrictions = new ComboGroupResrictions(group);

					// Sizes the dish's scale allows for the order's section, price category, the
					// item's price-list document and pricing time. The item's print time is used
					// when the order has no pricing time.
					var availableProductSizes = productItem.ProductSize.Scale
						.GetAvailableSizes(productItem.Dish, Order.Builder.RestaurantSection,
							Order.Builder.GetPriceCategory(), productItem.ProductOrderItem.PriceListDocumentId,
							Order.Builder.PricingTime ?? productItem.PrintTime);

					// An item is valid only if its current size id is among the group-restricted
					// sizes. Example: the group allows sizes with ids A and B and the dish has
					// size C, so the method returns true at once.
					bool isValidComboItem =
						restrictions.GetAvailableSizesForComboGroup(availableProductSizes, productItem.Dish,
				  	        comboBuilder.IsRmsCombo,
							comboBuilder.Size)
							.Any(s => s.Id == productItem.ProductSize.Id);

					if (!isValidComboItem)
					{
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Returns null when the product maps to no group, the group id is empty, or no
			/// specification is found. Both arguments must be non-null.
			/// </summary>
			private ComboGroup GetComboGroupForOrderItem(
				IOrderItemProductModel product, IOrderItemComboModel comboOfProduct)
			{
				if (product == null)
				{
					throw new ArgumentNullException(nameof(product));
				}

				if (comboOfProduct == null)
				{
					throw new ArgumentNullException(nameof(comboOfProduct));
				}

				var comboBuilder = comboOfProduct.BaseOrderCombo;
				// When no entry maps to the product id, the default pair has a null key, so
				// groupId becomes null.
				var groupIdAndName = comboBuilder.OrderRootItemsByGroups.FirstOrDefault(g => g.Value == product.Id).Key;
				var groupId = groupIdAndName?.GroupId;

				if (groupId == null || groupId == Guid.Empty)
				{
					return null;
				}

				ComboSpecification comboSpecification;

				if (comboBuilder.IsRmsCombo)
				{
					var definition = Services.ServerEntities.TryGet<IComboDefinition>(comboBuilder.SourceActionId);

					if (definition == null)
					{
						return null;
					}

					comboSpecification = RmsComboToSpecificationConverter.Convert(definition);
				}
				else
				{
					// Non-RMS combos take their specification from the loyalty data cached for
					// this order.
					var loyalty = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(Order.Id);

					if (loyalty == null)
					{
						return null;
					}

					// The first combo with a matching SourceActionId across all programs is used.
					// When none matches, the default tuple's Item2 is null.
					comboSpecification =
						loyalty.Programs.SelectMany(p => p.Combos.Where(c => c.SourceActionId == comboBuilder.SourceActionId).Select(c => (p.ProgramId, c)))
							.FirstOrDefault()
							.Item2;

					if (comboSpecification == null)
					{
						return null;
					}
				}

				return comboSpecification.Groups.FirstOrDefault(g => g.Id == groupId.Value);
			}

			///	<summary>
			/// Получить модель выбранного блюда с услугами или услугу с часами
			///</summary>
			private IOrderItemTimePayServiceModel GetSelectedTimePayService()
			{
				// The selected item must be either a time-pay service or one of its entries; for
				// an entry, its parent service is returned.
				return Order.SelectedItem as IOrderItemTimePayServiceModel ??
					((IOrderItemTimePayServiceEntryModel) Order.SelectedItem).ParentTimePayServiceItem;
			}

			/// <summary>
			/// Удалить выбранный продукт (гостя, комментарий или модификатор) из заказа
			/// </summary>
			public override void DeleteSelectedOrderItem(ILockedObjectsToken token)
			{
				// в лицензии есть гости - может удаляться гость
				if (Services.License.IsModulePresent(LicenseModules.Guests))
				{
					var selectedItem = Order.SelectedItem;
					var selectedGuest = selectedItem as IOrderItemGuestModel;

					// если выбрали гостя, удаляем его и все его продукты
					if (selectedGuest != null && selectedGuest.ProductsWithCompoundsAndCombos.Count > 0)
					{
						// второй гость
						var otherGuest = Order.Guests.First(g => g != selectedGuest);

						// A guest holding any already-deleted item cannot be removed.
						if (selectedGuest.ProductsWithCompoundsAndCombos.Any(x => x.Deleted))
						{
							MessageBox.ShowWarning(OrderScreenLocalResources.CannotDeleteGuestWhenItHasDeletedOrderItem);
							return;
						}

						// When some product is past the Added state, only moving or cancelling is
						// offered. A false answer from that dialog becomes null (cancel), and
						// otherwise the result is false (move). The three-way dialog yields true
						// to delete, false to move and null to cancel.
						var isGuestWithOrderContent = selectedGuest.ProductsWithCompoundsAndCombos.Any(x => x.GetState() != OrderProductState.Added);

						var result = isGuestWithOrderContent
							? MessageBox.ShowVariant1Variant2(
									string.Format(OrderScreenLocalResources.GuestDeletionDialogueMoveText,
									selectedGuest.Name, otherGuest.Name),
									OrderScreenLocalResources.GuestDeletionDialogueCaption,
									OrderScreenLocalResources.GuestDeletionDialogueMove,
									CommonUILocalResources.CANCEL) == false
								? null
                                : false
							: MessageBox.ShowVariant1Variant2Cancel(
								string.Format(OrderScreenLocalResources.GuestDeletionDialogueMoveOrDeleteText,
								selectedGuest.Name, otherGuest.Name),
								OrderScreenLocalResources.GuestDeletionDialogueCaption,
								OrderScreenLocalResources.GuestDeletionDialogueDelete,
								OrderScreenLocalResources.GuestDeletionDialogueMove);

						if (result.HasValue)
						{

							if (result.Value)
							{
								var productsToDelete = selectedGuest.ProductsWithCompoundsAndCombos.ToList();
								var result1 = DeleteProducts(productsToDelete, token);

								if (!result1.ItemWasDeleted)
									return;
							}
							else
							{
								var productsToMove = new List<IOrderItemModel>();

								// Combos are moved together with their children.
								foreach (var product in selectedGuest.ProductsWithCompoundsAndCombos)
								{
									productsToMove.Add(product);

									if (product is IOrderItemComboModel)
									{
										productsToMove.AddRange(product.Children);
									}
								}

								Order.MoveProductsToAnotherGuest(otherGuest, productsToMove, token);
							}
						}
						else
							return;
					}
				}

				// After a guest's products are deleted or moved, execution continues here with
				// whatever item is selected at that point.
				var selectedProduct = Order.SelectedItem as IOrderItemProductModel;
				if (selectedProduct != null)
				{
					// The selected product may be checked and reselected first; a false result
					// aborts the deletion.
					if (!CheckSelectedItemAndReselectIfNeed(selectedProduct, ReselectMode.OrderItemDelete))
					{
						return;
					}
				}

				var selectedOrderItem = Order.SelectedItem;
				if (selectedOrderItem == null)
				{
					throw new InvalidOperationException("Selected order item is null");
				}

				var suggestToDeleteOrder = false;

				// Any return inside this block leaves the batch without reaching Save.
				using (Order.InBatchUpdate(token))
				{
					var modifier = selectedOrderItem as IOrderItemLeafModifierModel;
					// Removing a leaf modifier is refused when the required-modifier check fails.
					if (modifier != null && !CheckRequiredModifiers(new [] { modifier }, token))
					{
						return;
					}

					// Zero-amount modifiers are not deleted; instead their group amount is set to
					// 0. The order is saved and the total shown only when that changed something.
					var zeroAmountModifier = selectedOrderItem as IOrderItemZeroAmountModifierModel;
					if (zeroAmountModifier != null)
					{
						if (ChangeGroupModifier(zeroAmountModifier.GroupModifier, 0))
						{
							Order.Save(token);
							CustomerDisplay.ShowTotalSum(Order.TotalSum);
						}

						return;
					}

					// The source of the next selection is obtained before deleting and invoked
					// only after the deletion.
					var getNextSelectedItemSource = GetNextSelectedItemSourceAfterDeleteSelectedItem(Order);

					if (selectedOrderItem is IOrderItemLeafModifierModel)
					{
						var result = DeleteModifiers(
							new List<IOrderItemLeafModifierModel>() {(IOrderItemLeafModifierModel) selectedOrderItem}, token);

						if (!result)
						{
							return;
						}
					}
					else if (selectedOrderItem is IOrderItemWithChildrenModelBase)
					{
						var result = DeleteProducts(
							new List<IOrderItemModel>() {(IOrderItemWithChildrenModelBase) selectedOrderItem}, token);

						if (!result.ItemWasDeleted)
						{
							return;
						}

						suggestToDeleteOrder = result.SuggestToDeleteOrder;
					}
					else if (selectedOrderItem is IOrderItemCompoundModel)
					{
						var result = DeleteProducts(
							new List<IOrderItemModel> {(IOrderItemCompoundModel) selectedOrderItem}, token);

						if (!result.ItemWasDeleted)
						{
							return;
						}

						suggestToDeleteOrder = result.SuggestToDeleteOrder;
					}
					else if (selectedOrderItem is IOrderItemComboModel)
					{
						var result = DeleteProducts(new IOrderItemComboModel[] { (IOrderItemComboModel)selectedOrderItem }, token);

						if (!result.ItemWasDeleted)
						{
							return;
						}

						suggestToDeleteOrder = result.SuggestToDeleteOrder;
					}
					else if (selectedOrderItem is IOrderItemGuestModel)
					{
						if (!DeleteGuest((IOrderItemGuestModel) selectedOrderItem, token))
						{
							return;
						}
					}
					else if (selectedOrderItem is IOrderItemCommentModelBase)
					{
						DeleteComment((IOrderItemCommentModelBase) selectedOrderItem);
					}
					else if (selectedOrderItem is IOrderItemMixModel)
					{
						DeleteMix((IOrderItemMixModel)selectedOrderItem);
					}
					else
					{
						throw new InvalidOperationException(
							$"Order items of type {selectedOrderItem.GetType()} are not supported");
					}

					var newSelectedOrderItem = getNextSelectedItemSource();
					// After a mix or comment is deleted, the selection is left unchanged.
					if (newSelectedOrderItem != null
						&& !(selectedOrderItem is IOrderItemMixModel)
						&& !(selectedOrderItem is IOrderItemCommentModelBase)
						)
					{
						Order.SelectedItem = newSelectedOrderItem;
					}

					Order.Save(token);
				}

				// Runs after the batch has ended. Deletion of the whole order is offered only when
				// DeleteProducts asked for it.
				Controller.ResetIsPrintedBillActualIfNeeded();

				if (suggestToDeleteOrder)
				{
					SuggestForOrderDeletionAndDeleteOrderIfRequired(token);
				}
			}
		}

		#endregion
	}
}
