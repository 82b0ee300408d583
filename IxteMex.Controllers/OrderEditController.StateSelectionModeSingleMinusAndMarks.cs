/*
 * Adds and removes units of order items while one item is selected, attaching or deleting
 * commodity marks on the way, and lets the user pick between same-dish lines by scanning a
 * barcode. The plus paths for simple modifiers either attach several scanned codes to one modifier
 * or create a separate modifier per mark, then finish through IncrementSimpleModifierAndSave or
 * ResetAndSave. OrderItemMinus checks the selected item's kind, may reselect it by barcode,
 * dispatches on its kind and removes marks first where the dish needs it. The change paths end by
 * resetting the printed-bill flag and saving the order with the lock token.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Serialization;
using Brarovo.Deployment;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Brarovo.Softphone.Shared;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController
	{
		#region StateSelectionModeSingle
		private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
		{
			// Инкрементирует переданный в метод модификатор и проверяет наличие связанной метки (для верификации одной метки + соканированных кодов марок). Обновляет цену заказа.
			// Возвращает true, если обработка модификатора завершена с успехом.
			bool TryPlusSimpleModifierWithMultiQtyMarks(IOrderItemSimpleModifierModel item, decimal amountDiffAbsolute, ILockedObjectsToken token)
			{
				// False means this path handled nothing: the multi-quantity mark license is off,
				// the dish takes no mark, or there is no available modifier.
				if (!Services.License.IsMultiQtyMarksActive ||
					!item.BaseOrderEntry.Dish.CanSetMark() ||
					item.AvailableModifier == null)
					return false;

				// With delayed scanning the modifier grows by one unit now and no codes are
				// requested; the caller's absolute change is passed on unchanged.
				if (Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
				{
					IncrementSimpleModifierAndSave(item, decimal.One, amountDiffAbsolute, token);
					return true;
				}

				// A cancelled scan returns true, so the action counts as handled even though
				// nothing changed or was saved.
				var (markState, commodityMarkInfo, identifierCodes) = OrderOperationsController.GetCommodityMarkForDish(Order, item.ChoiceBindingEntry,
					item.ParentProduct.ProductOrderItem, false, null);
				if (markState == CommodityMarkState.Canceled)
					return true;
				// No scanned codes: false, and the modifier is left untouched.
				if (identifierCodes == null || identifierCodes.Count <= 0)
					return false;


				// Each scanned code becomes its own identifier-code unit with a fresh Guid,
				// flagged as a marking code.
				var units = identifierCodes
					.Select(codeValue => new OrderItemIdentifierCode(Guid.NewGuid(),
						new IdentifierCode(codeValue), IdentifierCodeFlags.MarkingCode, null))
					.ToArray();

				item.ChoiceBindingEntry.AddIdentifierCodesToUnit(units);

				// Example: 3 codes scanned and parent amount 2 give an absolute change of 6 when
				// the binding depends on the parent amount, or 3 when it is independent.
				var amountDiff = item.ChoiceBinding.AmountIndependentOfParentAmount
					? identifierCodes.Count
					: identifierCodes.Count * item.Parent.Amount;

				// The modifier rises by the number of scanned codes, not by one.
				IncrementSimpleModifierAndSave(item, identifierCodes.Count, amountDiff, token);
				return true;
			}

			/// <summary>
			/// Order of steps: change the amount, recompute the parent's sale price so it includes
			/// the change, refresh the customer display, then reset the bill flag and save.
			/// </summary>
			void IncrementSimpleModifierAndSave(IOrderItemSimpleModifierModel modifier, decimal amountChange, decimal absoluteAmountChange, ILockedObjectsToken token)
			{
				ChangeOrderItemSimpleModifierAmount(modifier, amountChange, absoluteAmountChange);
				modifier.ParentProduct.UpdateSalePrice(null);
				ShowOrderItemOnCustomerDisplay(modifier, false);
				ResetAndSave(token);
			}

			/// <summary>
			/// Each mark gets its own freshly created modifier, so one modifier carries one mark;
			/// dishes that take no mark just increment the given item.
			/// </summary>
			void PlusSimpleModifierWithSingleMark(IOrderItemSimpleModifierModel item, decimal amountDiffAbsolute, ILockedObjectsToken token)
			{
				// Stays false when the dish takes no mark, so the existing item is incremented in
				// place and not re-added.
				var createNewModifier = false;
				if (item.BaseOrderEntry.Dish.CanSetMark() && item.AvailableModifier != null)
				{
					var previousModifier = item;
					// The new modifier is built from the same available modifier but is attached
					// to the parent only at the end, after the mark decision.
					item = item.ParentProduct.CreateModifierFor((IAvailableSimpleModifierModel)item.AvailableModifier);

					var (markState, commodityMarkInfo, identifierCodes) = OrderOperationsController.GetCommodityMarkForDish(Order, item.ChoiceBindingEntry,
						item.ParentProduct.ProductOrderItem, false, null);
					if (markState == CommodityMarkState.Canceled)
					{
						// On cancel the unattached modifier is disposed and nothing is saved.
						item.Dispose();
						return;
					}
					item.ChoiceBindingEntry.SetMark(commodityMarkInfo, identifierCodes);
					// When scanning is skipped, an existing modifier of the same product that
					// needs no mark is reused, so unmarked units pile up on one line and the fresh
					// modifier is disposed.
					if (markState == CommodityMarkState.Skipped)
					{
						item.ChoiceBindingEntry.IsCommodityMarkScanningSkipped = true;

						var exactModifier = previousModifier.ParentProduct.Modifiers.OfType<IOrderItemSimpleModifierModel>()
							.Where(m => m.ChoiceBinding.Product == item.ChoiceBinding.Product && !m.IsCommodityMarkRequired)
							.FirstOrDefault();
						if (exactModifier != null)
						{
							item.Dispose();
							item = exactModifier;
						}
						else
						{
							// No unmarked modifier exists yet, so the new one, flagged as skipped,
							// is added.
							createNewModifier = true;
						}
					}
					else
					{
						createNewModifier = true;
					}
				}

				// The amount changes by one unit; for a newly created modifier this happens before
				// it is attached to the parent.
				ChangeOrderItemSimpleModifierAmount(item, decimal.One, amountDiffAbsolute);

				if (createNewModifier)
					item.ParentProduct.AddModifier(item);
				item.ParentProduct.UpdateSalePrice(null);
				ShowOrderItemOnCustomerDisplay(item, false);
				ResetAndSave(token);
			}

			void ResetAndSave(ILockedObjectsToken token)
			{
				Controller.ResetIsPrintedBillActualIfNeeded();
				Order.Save(token);
			}

			/// <summary>
			/// Returns true when the action may go on with Order.SelectedItem, which may have been
			/// switched here, and false when the user cancels or the barcode matches no line.
			/// Without barcode checking or a barcode on the selected item, nothing is asked.
			/// </summary>
			bool CheckSelectedItemAndReselectIfNeed(IOrderItemProductModel selectedItem, ReselectMode mode)
			{
				if (!Controller.SaveAndCheckBarcodeInfo || selectedItem.ProductOrderItem.Barcode == null)
				{
					return true;
				}

				// Candidates are other lines of the same dish that allow the requested operation.
				var sameProductsInOrder = Order.NotDeletedProducts.OfType<IOrderItemProductModel>()
					.Where(same => same.Id != selectedItem.Id && same.Dish.Id == selectedItem.Dish.Id)
					.Where(item =>
					{
						switch (mode)
						{
							case ReselectMode.OrderItemPlus:
								return item.CanAddOne;

							case ReselectMode.OrderItemMinus:
								return item.CanRemoveOne;

							case ReselectMode.OrderItemChangeAmount:
								return item.CanChangeAmount;

							case ReselectMode.OrderItemDelete:
								return item.CanDelete;

							default:
								// Any mode outside the four handled values throws.
								throw new InvalidEnumArgumentException(nameof(mode), (int)mode, typeof(ReselectMode));
						}
					}).ToList();

				// A same-dish line without a barcode is what enables the skip option; when there
				// is none, the skip caption is null.
				var sameItemWithoutBarcode = sameProductsInOrder
					.FirstOrDefault(same => same.ProductOrderItem.Barcode == null);

				string cancelButtonCaption;
				string message;
				string skipButtonCaption;
				switch (mode)
				{
					case ReselectMode.OrderItemPlus:
						cancelButtonCaption = OrderScreenLocalResources.IncreaseProductAmount;
						message = OrderScreenLocalResources.ScanBarcode;
						skipButtonCaption = sameItemWithoutBarcode != null ? OrderScreenLocalResources.AddProductWithoutBarcode : null;
						break;

					case ReselectMode.OrderItemMinus:
						cancelButtonCaption = OrderScreenLocalResources.DecreaseProductAmount;
						message = OrderScreenLocalResources.ScanBarcode;
						skipButtonCaption = sameItemWithoutBarcode != null ? OrderScreenLocalResources.DeleteProductWithoutBarcode : null;
						break;

					case ReselectMode.OrderItemChangeAmount:
						cancelButtonCaption = OrderScreenLocalResources.ChangeProductAmount;
						message = sameItemWithoutBarcode != null
							? OrderScreenLocalResources.ScanBarcodeToChangeAmountWithOrWithoutBarcode
							: OrderScreenLocalResources.ScanBarcodeToChangeAmountWithBarcode;
						skipButtonCaption = sameItemWithoutBarcode != null ? OrderScreenLocalResources.Skip : null;
						break;

					case ReselectMode.OrderItemDelete:
						cancelButtonCaption = OrderScreenLocalResources.DeleteProduct;
						message = OrderScreenLocalResources.ScanBarcode;
						skipButtonCaption = sameItemWithoutBarcode != null ? OrderScreenLocalResources.DeleteProductWithoutBarcode : null;
						break;
					default:
						throw new InvalidEnumArgumentException(nameof(mode), (int)mode, typeof(ReselectMode));
				}

				var (messageBoxVariant, barcode) = ViewManager.MessageBox.ShowBarcode(message, cancelButtonCaption, skipButtonCaption);

				if (messageBoxVariant == BarcodeMessageBoxVariants.WithoutBarcode)
				{
					// Choosing to go without a barcode is expected only when the skip option was
					// offered; otherwise this throws.
					if (sameItemWithoutBarcode == null) throw new InvalidOperationException($"{nameof(sameItemWithoutBarcode)} cannot be null.");

					Order.SelectedItem = sameItemWithoutBarcode;
					//Экран уже перезагружен с последним выбранным товаром, отображение на покупательском необходимо обновить отдельно.
					ShowOrderItemOnCustomerDisplay(sameItemWithoutBarcode, false);
					return true;
				}

				if (messageBoxVariant == BarcodeMessageBoxVariants.WithBarcode)
				{
					if (string.IsNullOrWhiteSpace(barcode)) throw new InvalidOperationException("Barcode cannot be null or empty.");

					// The scanned barcode is the selected line's own, so the selection stays.
					if (selectedItem.ProductOrderItem.Barcode == barcode)
					{
						return true;
					}

					// Otherwise the selection moves to the same-dish line carrying that barcode,
					// and the customer display is refreshed for it.
					var same = sameProductsInOrder.FirstOrDefault(same => same.ProductOrderItem.Barcode == barcode);
					if (same != null)
					{
						Order.SelectedItem = same;
						ShowOrderItemOnCustomerDisplay(same, false);
						return true;
					}

					// No line carries the scanned barcode: an error is shown and the action is
					// abandoned.
					ViewManager.MessageBox.ShowError(
						string.Format(OrderScreenLocalResources.NoProductWithBarcodeFormat, selectedItem.Name));

					return false;
				}

				//Cancelled
				return false;
			}

			/// <summary>
			/// Removes one unit of the selected item. Each early return leaves the batch update
			/// without saving.
			/// </summary>
			public override void OrderItemMinus(ILockedObjectsToken token)
			{
				if (!Order.SelectedItem.CanRemoveOne)
					throw new InvalidOperationException();

				//HACK: Не даём производить действие над элементами, если в заказе есть проблемы с ценой. ВТО. Нужно сделать нормально.
				if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
					return;

				// Only dish-based items, zero-amount modifiers, compounds and combos are accepted;
				// anything else throws.
				if (!(Order.SelectedItem is IOrderItemWithDishModelBase))
				{
					if (!(Order.SelectedItem is IOrderItemZeroAmountModifierModel))
					{
						if (!(Order.SelectedItem is IOrderItemCompoundModel))
						{
							if (!(Order.SelectedItem is IOrderItemComboModel))
								throw new InvalidOperationException();
						}
					}
				}

				// All steps run inside one batch update, which ends when the using block exits,
				// early returns included.
				using (Order.InBatchUpdate(token))
				{
					// The barcode check may change Order.SelectedItem, so the casts below read it
					// again instead of reusing this variable.
					var selectedProduct = Order.SelectedItem as IOrderItemProductModel;
					if (selectedProduct != null && !CheckSelectedItemAndReselectIfNeed(selectedProduct, ReselectMode.OrderItemMinus))
					{
						return;
					}
					// Items still in the Added state must pass CanDeleteNotPrintedItems before a
					// unit is removed.
					if (Order.SelectedItem?.GetState() == OrderProductState.Added)
					{
						if (!CanDeleteNotPrintedItems(new[] { Order.SelectedItem })) return;
					}
					var selectedModifier = Order.SelectedItem as IOrderItemChildModifierModel;
					if (selectedModifier != null)
					{
						// Child modifiers go through their group modifier with
						// ChangeGroupModifier; a false result stops the whole action. Then the
						// parent's waiter becomes the current user, the auto-service print delay
						// restarts and the total goes to the customer display.
						if (!ChangeGroupModifier(selectedModifier.GroupModifier, 0))
							return;

						selectedModifier.ParentProduct.BaseOrderItem.Waiter = CurrentUser;

						selectedModifier.ParentProduct.ResetAutoServicePrintDelayStart();
						CustomerDisplay.ShowTotalSum(Order.TotalSum);
					}
					else
					{
						var selectedZeroModifier = Order.SelectedItem as IOrderItemZeroAmountModifierModel;
						if (selectedZeroModifier != null)
						{
							if (!ChangeGroupModifier(selectedZeroModifier.GroupModifier, 0))
								return;

							selectedZeroModifier.Parent.BaseOrderItem.Waiter = CurrentUser;

							selectedZeroModifier.Parent.ResetAutoServicePrintDelayStart();
							CustomerDisplay.ShowTotalSum(Order.TotalSum);
						}
						else
						{
							var selectedSimpleModifier = Order.SelectedItem as IOrderItemSimpleModifierModel;
							if (selectedSimpleModifier != null)
							{
								if (!VerifySimpleModifierMarkForDeletion(selectedSimpleModifier))
								{
									return;
								}

								// Example: parent amount 3 gives an absolute change of -3 when the
								// binding depends on the parent amount, or -1 when it is
								// independent.
								var amountDiffAbsolute = selectedSimpleModifier.ChoiceBinding.AmountIndependentOfParentAmount
															 ? -1
															 : -selectedSimpleModifier.Parent.Amount;
								ChangeOrderItemSimpleModifierAmount(selectedSimpleModifier, -1, amountDiffAbsolute);

								ShowOrderItemOnCustomerDisplay(selectedSimpleModifier, false);
							}
							else
							{
								var selectedProductItem = Order.SelectedItem as IOrderItemProductModel;
								if (selectedProductItem != null)
								{
									// A mark may have to be removed first; scanning cannot be
									// skipped here, and a failure stops the action.
									if (!TryToDeleteProductMark(selectedProductItem, canSkipScanMark: false, isSingleScanMode: true))
										return;

									ChangeOrderItemProductAmount(selectedProductItem, -1);
									ShowOrderItemOnCustomerDisplay(selectedProductItem, false);
								}
								else
								{
									var compoundModel = Order.SelectedItem as IOrderItemCompoundModel;
									if (compoundModel != null)
									{
										ChangeOrderItemCompoundAmount(compoundModel, -1);
										ShowOrderItemOnCustomerDisplay(compoundModel, false);
									}
									else
									{
										var model = Order.SelectedItem as IOrderItemComboModel;
										if (model != null)
										{
											ChangeOrderItemComboAmount(model, -1);
											ShowOrderItemOnCustomerDisplay(model, false);
										}
									}
								}
							}
						}
					}

					// Reached after every branch that changed an amount; the order is saved only
					// here.
					Controller.ResetIsPrintedBillActualIfNeeded();
					Order.Save(token);
				}
			}

			// Проверяет, нужно ли удалить связанные с изменяемым блюдом метки, только если блюдо поддерживает работу с несколькими марками
			private bool IsNeedToDeleteMarkForMultiQtyItem([NotNull] IDishOrderEntry dishEntry, [NotNull] IProduct dish)
			{
				// Only multi-quantity dishes qualify, and only while the selected item is in the
				// Added state.
				if (!dish.SupportsMultiQtyMarks() || Order.SelectedItem?.GetState() != OrderProductState.Added)
					return false;

				// Counts all codes over all units, with null units adding zero. Example: amount 3
				// with 2 codes gives false; with 3 codes, true.
				var unitsCount = dishEntry.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>()).Count() ?? 0;
				if (unitsCount == 0 || unitsCount < (int)dishEntry.Amount)
					return false;

				return true;
			}

			private bool VerifySimpleModifierMarkForDeletion(IOrderItemSimpleModifierModel modifier)
			{
				if (!IsNeedToDeleteMarkForMultiQtyItem(modifier.ChoiceBindingEntry, modifier.BaseOrderEntry.Dish))
					return true;

				// On success with a pending entry, only the listed codes are removed, or all marks
				// of that entry when no codes are listed; the result's success is returned either
				// way.
				var result = OrderOperationsController.DeleteSimpleModifierMark(Order, modifier, modifier.ParentProduct.ProductOrderItem, modifier.Id, false, isSingleScanMode: true);

				if (result.Success && result.PendingDishEntry != null)
				{
					if (result.PendingMarkCodes != null)
						result.PendingDishEntry.DeleteMarksByCodes(result.PendingMarkCodes);
					else
						result.PendingDishEntry.DeleteAllMarks();
				}

				return result.Success;
			}

			private bool TryToDeleteProductMark(IOrderItemProductModel product, bool canSkipScanMark, bool isSingleScanMode)
			{
				if (!IsNeedToDeleteMarkForMultiQtyItem(product.ProductOrderItem, product.Dish))
					return true;

				// RMS-39831 Для блюда с несколькими марками удаляем марки только в том случае, когда их сканирована одна или больше,
				// т.к. при первом удалении, если для этого блюда еще нет марок, будем фактически удалять все, кроме одной.

				if (Services.License.IsMultiQtyMarksActive && Order.Builder.RestaurantSection.CommodityMarkDelayedScan &&
					product.ScannedCodesCount < (int)product.Amount)
				{
					// Delayed scanning with fewer scanned codes than units, e.g. amount 4 with 2
					// scanned: the unit is removed without deleting any mark.
					return true;
				}

				var result = OrderOperationsController.DeleteProductMark(Order, product, product.Id, canSkipScanMark,
					isSingleScanMode);

				if (result.Success && result.PendingDishEntry != null)
				{
					if (result.PendingMarkCodes != null)
						result.PendingDishEntry.DeleteMarksByCodes(result.PendingMarkCodes);
					else
						result.PendingDishEntry.DeleteAllMarks();
				}

				return result.Success;
			}
		}
		#endregion
	}
}
