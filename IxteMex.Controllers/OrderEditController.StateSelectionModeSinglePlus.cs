/*
 * Handles the copy and plus-one actions on selected order items while the order edit controller is
 * in a selection state. In multiple selection, only the first selected item is copied as a new
 * item for a chosen guest. In single selection, copying re-runs the menu selection for the item's
 * dish or combo, and plus-one dispatches on the item kind inside one batch update. Most plus paths
 * check the client payment limit before either raising the amount in place or adding a separate
 * new item, and they all act on Order.SelectedItem under the caller's lock token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BaseEntities;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.BaseEntities;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.DeliveryData;
using IxteMex.Common.Print;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.DynamicData.ModifierTreeItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.DynamicItemTree;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.LtoModifiers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu.Items;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu.Items.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductCollections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Stoplists;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Helpers;
using Brarovo.Telemetry;
using Brarovo.Deployment;
using Extensions = Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.LtoModifiers.Extensions;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController :
		ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
	{
		private sealed partial class StateSelectionModeMultiple : StateBaseSelectionMode
		{
			/// <summary>
			/// Copies only the first item of the multiple selection, giving the copy status NEW and
			/// assigning it to the chosen guest's id. Item kinds other than product, compound or
			/// combo throw NotSupportedException.
			/// </summary>
			private IOrderItemModel CopyOrderItem(IOrderItemGuestModel selectedGuest, ILockedObjectsToken token)
			{
				IOrderItemModel orderItemModel;
				var firstSelectedItem = Order.ItemsInMultipleSelection.First();
				switch (firstSelectedItem)
				{
					case IOrderItemProductModel orderItemProductModel:
					{
						// The copied amount is capped at one, so a source amount of 0.5 gives 0.5
						// and a source amount of 3 gives 1.
						orderItemModel = Order.CreateItemCopy
						(
							orderItemProductModel,
							orderItemProductModel.Amount < decimal.One ? orderItemProductModel.Amount : decimal.One,
							false,
							true,
							token,
							CopyProductAdditionalActions,
							true,
							OrderStatus.NEW,
							selectedGuest.Id
						);
						break;
					}
					case IOrderItemCompoundModel orderItemCompoundModel:
					{
						orderItemModel = Order.CreateItemCopy
						(
							orderItemCompoundModel,
							orderItemCompoundModel.Amount < decimal.One ? orderItemCompoundModel.Amount : decimal.One,
							token,
							CopyCompoundAdditionalActions,
							true,
							OrderStatus.NEW,
							selectedGuest.Id
						);
						break;
					}
					case IOrderItemComboModel orderItemComboModel:
					{
						// The combo copy takes no amount argument, unlike the product and compound
						// copies.
						orderItemModel = Order.CreateItemCopy
						(
							orderItemComboModel,
							token,
							CheckCommodityMarksOnCopy,
							true,
							selectedGuest.Id
						);
						break;
					}
					default:
						throw new NotSupportedException();
				}
				return orderItemModel;
			}
		}
		
		private sealed partial class StateSelectionModeSingle : StateBaseSelectionMode
		{
			public StateSelectionModeSingle(OrderEditController controller) : base(controller)
			{ }

			/// <summary>
			/// Does not duplicate the item directly. Products and compounds go back through
			/// ProductSelected with their dish, and combos go back through ComboSelected with the
			/// combo currently offered in the loyalty menu, so the normal selection checks run
			/// again.
			/// </summary>
			public override void OrderItemCopy(ILockedObjectsToken token)
			{
				// TryStartActivity can return null, which is why every later tag and status call
				// uses the null-conditional operator.
				using var activity = BrarovoActivity.TryStartActivity("brarovo.copy_order_item", true)
					?.SetTag("code.function", nameof(OrderItemCopy))
					.SetTag("brarovo.component", "order");

				activity?.SetTag("brarovo.order_id", Order.Id);
				activity?.SetTag("brarovo.selected_item_id", Order.SelectedItem?.Id);
				
				switch (Order.SelectedItem)
				{
					case IOrderItemProductModel orderItemProductModel:
						ProductSelected(orderItemProductModel.Dish, token);
						activity?.SetStatus(ActivityStatusCode.Ok);
						return;
					case IOrderItemCompoundModel orderItemCompoundModel:
						// A compound is re-selected by the dish of its primary component only.
						ProductSelected(orderItemCompoundModel.CompoundOrderItem.PrimaryComponent.Dish, token);
						activity?.SetStatus(ActivityStatusCode.Ok);
						return;
					case IOrderItemComboModel orderItemComboModel:
						// If the POS service check fails, the copy is abandoned and the activity
						// is marked as an error.
						if (!CheckPOSServiceOnCopyCombo(orderItemComboModel.BaseOrderCombo.IsRmsCombo))
						{
							activity?.SetStatus(ActivityStatusCode.Error, "The POS service is not responding");
							return;
						}
						var selectedCombo = orderItemComboModel.BaseOrderCombo;
						// The combo must still exist in the menu, matched on both ProgramId and
						// SourceActionId. A null Loyalty region also leaves currentComboModel null
						// and leads to the warning below.
						var currentComboModel = Controller.Menu.DynamicRegion.Loyalty
							?.ComboMenu.Combos.Descendants<IBaseAddComboActionModel>()
							?.FirstOrDefault(c => c.ProgramId == selectedCombo.ProgramId &&
								c.ComboSpecification.SourceActionId == selectedCombo.SourceActionId);
						if (currentComboModel == null)
						{
							ShowWarningComboDoesNotExist(selectedCombo);
							activity?.SetStatus(ActivityStatusCode.Error, "Combo does not exist in menu");
							return;
						}
						ComboSelected(currentComboModel.ComboSpecification, currentComboModel.ProgramId, token);
						break;
					default:
						// The error status is set before the throw so that the failure is recorded
						// on the activity.
						activity?.SetStatus(ActivityStatusCode.Error, "Unsupported item type");
						throw new NotSupportedException();
				}
				// Only the combo branch reaches this line, because the other branches return
				// early.
				activity?.SetStatus(ActivityStatusCode.Ok);
			}

			/// <summary>
			/// Throws InvalidOperationException when the item cannot take one more unit, and
			/// returns quietly on an open-price conflict. The metric is recorded only after both
			/// checks pass.
			/// </summary>
			public override void OrderItemPlus(ILockedObjectsToken token)
			{
				if (!Order.SelectedItem.CanAddOne)
					throw new InvalidOperationException();
			
				if (Controller.CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
					return;
				
				BrarovoMetrics.Record("brarovo.order.item_plus");
				// Each case returns from inside the using block, so the batch update is disposed
				// right after its handler finishes. The first matching case wins, so an item that
				// implements several of these interfaces goes to the earliest one.
				using (Order.InBatchUpdate(token))
				{
					switch (Order.SelectedItem)
					{
						case IOrderItemChildModifierModel:
						{
							PlusOrderItemChildModifier(token);
							return;
						}
						case IOrderItemZeroAmountModifierModel:
						{
							PlusOrderItemZeroModifier(token);
							return;
						}
						case IOrderItemSimpleModifierModel:
						{
							PlusOrderItemSimpleMofidier(token);
							return;
						}
						case IOrderItemProductModel:
						{
							PlusOrderItemProduct(token);
							return;
						}
						case IOrderItemCompoundModel:
						{
							PlusOrderItemCompound(token);
							return;
						}
						case IOrderItemComboModel: 
						{
							PlusOrderItemCombo(token);
							return;
						}
						default:
							throw new NotSupportedException();
					}
				}
			}

			/// <summary>
			/// Either raises the compound amount by one in place or builds a separate one-unit
			/// copy. Both paths end in ResetAndSave, unless the copy is never created.
			/// </summary>
			private void PlusOrderItemCompound(ILockedObjectsToken token)
			{
				var orderItem = (IOrderItemCompoundModel)Order.SelectedItem;
				var priceWithChildren = orderItem.PriceWithChildren;
				var salePriceIgnoringPredefined = orderItem.GetSalePriceIgnoringPredefinedPrice();
				// The limit is checked with the unit price plus the gap between the sale price and
				// the current price. For example, PriceWithChildren 200, Amount 2 and sale price
				// 200 give 100 + 200 - 200 = 100.
				if (!Controller.CheckClientPaymentsLimit(orderItem.PriceWithChildren / orderItem.Amount + salePriceIgnoringPredefined - priceWithChildren))
					return;
				// Raising the amount in place needs the item to be still Added, not part of a
				// combo, and priced at its sale price. Otherwise a new line is created.
				if (orderItem.State == OrderProductState.Added && orderItem.GetCombo() == null && priceWithChildren == salePriceIgnoringPredefined)
				{
					ChangeOrderItemCompoundAmount(orderItem, decimal.One);
					ShowOrderItemOnCustomerDisplay(orderItem);
				}
				else
				{
					var copyOrderItem = Services.Orders.GetCopyOfOrderItem(orderItem.CompoundOrderItem.ToCompoundOrderItem(), false);
					Services.Orders.ChangeCookingItemAmount(copyOrderItem, decimal.One);
					// The copy's print time is cleared so that it does not inherit the print time
					// of the source item.
					copyOrderItem.PrintTime = null;
					// The cost sum is taken before the copy is created, so newSum - oldSum below
					// is the cost that was added and reported with the new-item event.
					var oldSum = Order.OrderPrices.GetCostSum();
					var createdOrderItemBuilder = Services.Orders.GetNewCompoundOrderItem(copyOrderItem.ToCompoundOrderItem());
					IOrderItemCompoundModel orderItemModel = null;
					TryToExecuteAddItemOrSugestCreateNewOrder(
						() =>
						{
							orderItemModel = Order.CreateCompound(createdOrderItemBuilder, CreateCompoundAdditionalActions, token);
						});

					// If the delegate never assigned a model, the method stops here and skips
					// printing, reselection and ResetAndSave.
					if (orderItemModel == null)
						return;
					TryPrintOnAddIfRequired(orderItemModel, token);

					// The new compound becomes the selection, and the casts on the following lines
					// read it back from SelectedItem.
					Order.SelectedItem = orderItemModel;
					var newSum = Order.OrderPrices.GetCostSum();
					Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder,
						Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(((IOrderItemCompoundModel) Order.SelectedItem).CompoundOrderItem),
						((IOrderItemCompoundModel) Order.SelectedItem).CompoundOrderItem.GetAmount(), newSum - oldSum);

					ShowOrderItemOnCustomerDisplay(orderItemModel);
				}
				
				ResetAndSave(token);
			}
			
			private void PlusOrderItemProduct(ILockedObjectsToken token)
			{
				// This check may change the selection, so SelectedItem is read again on the next
				// line.
				if (!CheckSelectedItemAndReselectIfNeed((IOrderItemProductModel)Order.SelectedItem, ReselectMode.OrderItemPlus))
					return;
				var selecteItem = (IOrderItemProductModel) Order.SelectedItem;
				var priceWithChildren = selecteItem.PriceWithChildren;
				var salePriceIgnoringPredefined = selecteItem.GetSalePriceIgnoringPredefinedPrice();
				if (!Controller.CheckClientPaymentsLimit(selecteItem.PriceWithChildren / selecteItem.Amount + salePriceIgnoringPredefined - priceWithChildren))
					return;
				// Checks the stop list for the amounts that depend on one more unit of the
				// product.
				if (!CheckStopList(GetProductDependentAmounts(selecteItem, decimal.One)))
					return;

				var productCommodityMark = selecteItem.BaseOrderEntry.CommodityMark;
				var productOrderItem = selecteItem.ProductOrderItem;
				ICommodityMarkInfo commodityMark;
				bool needWrite;
				bool needClearCodesOnPlus;
				// A new commodity mark is requested when the item has no mark or when its mark
				// cannot take one more unit. A Canceled result aborts the plus, WriteOut sets
				// needWrite, and ExtraCashItemRequired sets needClearCodesOnPlus.
				if (productCommodityMark is null || !productCommodityMark.CanChangeQuality(1))
				{
					var (resultCommodityMarkState, newMark, notFoundIdentifiers) = Controller.OrderOperationsController.GetCommodityMarkForDish(
						Order,
						productOrderItem,
						null,
						false,
						null,
						true,
						0,
						0
					);
				
					if (resultCommodityMarkState == CommodityMarkState.Canceled)
						return;
						
					needWrite = resultCommodityMarkState == CommodityMarkState.WriteOut;
					needClearCodesOnPlus = resultCommodityMarkState == CommodityMarkState.ExtraCashItemRequired;
					commodityMark = newMark;
				}
				else
				{
					// When the existing mark belongs to a container, the barcode limit must allow
					// one more unit. Otherwise a warning shows the remaining and container
					// amounts, and the plus stops.
					if (productOrderItem.CommodityMark?.Container != null && 
						!Order.Builder.CanIncreaseProductAmountByBarcodeLimit(
							decimal.One,
							productOrderItem.CommodityMark.MarkBarcode,
							productOrderItem.CommodityMark.Container,
							out var restAmount))
					{
						Services.Messages.AddWarningMessage(
							string.Format(Localization.Resources.OrderScreenLocalResources.TheMarkedProductLimitIsOverReached,
								restAmount.ToString("##.##"), productOrderItem.CommodityMark.Container.Amount.ToString("##.##")),
							"velvoBex", CommonConstants.RemoveWarningMessagesInterval);
						return;
					}

					// The existing mark is kept. Leaving commodityMark null rules out the
					// multi-quantity branch below.
					needWrite = false;
					needClearCodesOnPlus = false;
					commodityMark = null;
				}

				// This branch runs only when the item already has a mark that could not grow and a
				// new mark was obtained. The new code is attached to the existing line, and its
				// amount is raised.
				if (selecteItem.Dish.SupportsMultiQtyMarks() &&
					selecteItem.State == OrderProductState.Added && 
					selecteItem.GetCombo() == null && 
					commodityMark != null && 
					productCommodityMark != null &&
					priceWithChildren == salePriceIgnoringPredefined &&
					!needClearCodesOnPlus)
				{
					if (commodityMark != null && selecteItem.Dish.CanSetMark())
					{
						AddIdentifierCodeToProductCodes(commodityMark, productOrderItem);
					}

					ChangeOrderItemProductAmount(selecteItem, decimal.One);
					ShowOrderItemOnCustomerDisplay(selecteItem);
				}
				else
				{
					// This is the unmarked in-place case: no new mark, no write-out, an existing
					// mark (if any) that can grow by one, the sale price, and no code clearing.
					if (selecteItem.State == OrderProductState.Added &&
						selecteItem.GetCombo() == null &&
						commodityMark == null &&
						!needWrite
						&& (productCommodityMark == null || productCommodityMark.CanChangeQuality(1))
						&& (priceWithChildren == salePriceIgnoringPredefined && !needClearCodesOnPlus))
					{
						ChangeOrderItemProductAmount(selecteItem, decimal.One);
						ShowOrderItemOnCustomerDisplay(selecteItem);
					}
					else
					{
						// Chooses the mark for the new line: none on write-out, the existing mark
						// if it can grow by one, and otherwise the newly obtained mark.
						var mark = needWrite
							? null
							: productCommodityMark != null && productCommodityMark.CanChangeQuality(1)
								? productCommodityMark
								: commodityMark;
						// A container mark with a FractionalAmount sets the added quantity. In
						// every other case, one unit is added.
						var fractionalAmount = mark?.Container != null && mark.FractionalAmount.HasValue
							? mark.FractionalAmount.Value
							: decimal.One;
						TryAddProduct(
							selecteItem.Dish,
							selecteItem.ProductSize,
							fractionalAmount,
							false,
							productOrderItem.Barcode,
							token,
							null,
							mark,
							!needClearCodesOnPlus,
							needWrite);
					}
				}
				
				ResetAndSave(token);
			}

			/// <summary>
			/// Wraps the mark barcode in an identifier code with a fresh Guid, flagged Processed,
			/// Valid and CreatedInOrder, and adds it to the product as a one-element list.
			/// </summary>
			private void AddIdentifierCodeToProductCodes(ICommodityMarkInfo commodityMark, IProductOrderItemBuilder productOrderItem)
			{
				var orderItemIdentifierCode = new OrderItemIdentifierCode(
					Guid.NewGuid(),
					new IdentifierCode(commodityMark.MarkBarcode),
					IdentifierCodeFlags.Processed | IdentifierCodeFlags.Valid | IdentifierCodeFlags.CreatedInOrder,
					null);

				productOrderItem.AddIdentifierCodesToUnit(new List<OrderItemIdentifierCode> { orderItemIdentifierCode });
			}

			private void PlusOrderItemZeroModifier(ILockedObjectsToken token)
			{
				var modifierModel = (IOrderItemZeroAmountModifierModel)Order.SelectedItem;
				// A false result from ChangeGroupModifier leaves the parent untouched and skips
				// saving.
				if (!ChangeGroupModifier(modifierModel.GroupModifier, decimal.Zero))
					return;
				// Parent is asserted non-null. The parent's waiter, print delay and sale price are
				// updated because the modifier change alters the parent.
				modifierModel.Parent!.BaseOrderItem.Waiter = CurrentUser;
				modifierModel.Parent.ResetAutoServicePrintDelayStart();
				modifierModel.Parent.UpdateSalePrice(null);
				CustomerDisplay.ShowTotalSum(Order.TotalSum);
				ResetAndSave(token);
			}

			private void PlusOrderItemChildModifier(ILockedObjectsToken token)
			{
				var modifierModel = (IOrderItemChildModifierModel)Order.SelectedItem;
				if (!ChangeGroupModifier(modifierModel.GroupModifier, decimal.Zero))
					return;

				// Same steps as the zero-amount modifier, but applied to ParentProduct.
				modifierModel.ParentProduct.BaseOrderItem.Waiter = CurrentUser;
				modifierModel.ParentProduct.ResetAutoServicePrintDelayStart();
				modifierModel.ParentProduct.UpdateSalePrice(null);
				CustomerDisplay.ShowTotalSum(Order.TotalSum);
				ResetAndSave(token);
			}

			private void PlusOrderItemCombo(ILockedObjectsToken token)
			{
				var orderItem = (IOrderItemComboModel) Order.SelectedItem;
				// The limit is checked with the unit price, for example Price 600 and Amount 2
				// give 300.
				if (!Controller.CheckClientPaymentsLimit(orderItem.Price / orderItem.Amount))
					return;
				// If no child of the combo was printed yet, the combo amount is raised in
				// place; otherwise it is copied as a new combo.
				if (!orderItem.Children.OfType<IOrderItemProductModel>().Any(m => m.IsPrinted) &&
					!orderItem.Children.OfType<IOrderItemCompoundModel>().Any(m => m.IsPrinted))
				{
					ChangeOrderItemComboAmount(orderItem, decimal.One);
					ShowOrderItemOnCustomerDisplay(orderItem);
				}
				else
				{
					// Copying a printed combo needs the POS service check to pass, while raising
					// the amount in place does not.
					if (!CheckPOSServiceOnCopyCombo(orderItem.BaseOrderCombo.IsRmsCombo))
						return;
					Order.CreateItemCopy(orderItem, token);
					ShowOrderItemOnCustomerDisplay(orderItem);
				}

				ResetAndSave(token);
			}
			
			private void PlusOrderItemSimpleMofidier(ILockedObjectsToken token)
			{
				var orderItem =(IOrderItemSimpleModifierModel) Order.SelectedItem;
				// Amount-independent modifiers count as one unit. Otherwise the parent's amount is
				// used, so a parent amount of 3 checks the stop list for 3.
				var totalAmount = orderItem.ChoiceBinding.AmountIndependentOfParentAmount
					? decimal.One
					: ((IOrderItemChildWithDishModelBase)orderItem.Parent).Amount;
				if (!CheckStopList(orderItem.ChoiceBindingEntry.Dish, null, totalAmount))
					return;
				if (!Controller.CheckClientPaymentsLimit(orderItem.Price / orderItem.Amount))
					return;
				// The multi-quantity mark path is tried first, and the single-mark path runs only
				// if it reports false. Neither path calls ResetAndSave here.
				if (TryPlusSimpleModifierWithMultiQtyMarks(orderItem, totalAmount, token))
					return;
				
				PlusSimpleModifierWithSingleMark(orderItem, totalAmount, token);
			}
		}
	}
}
