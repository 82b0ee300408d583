/*
 * Handles order-editing commands while several order items are marked for multiple selection.
 * Course, guest and delete commands act on the items whose InMultipleSelection is set. Adding
 * guests, products or combos, editing a combo and a successful kitchen print clear the selection;
 * most of these then pass to the base handler. Billing either bills the whole order or, when only
 * some products are selected, moves them into a new order on the same tables and bills that one.
 * Every handler that changes data runs under the caller's lock token.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Async;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.CommunicationLib;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.WpfControls;
using IxteMex.Common.Ui.WpfControls.DataTemplateMapper;
using IxteMex.Common.Ui.WpfControls.EditForms;
using IxteMex.Common.Ui.WpfControls.MessageBoxes.CounteragentSelection;
using IxteMex.Common.Ui.WpfControls.OrderSourceControl;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Licensing.Core;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
	{
		#region State Modes

		private sealed partial class StateSelectionModeMultiple : StateBaseSelectionMode
		{
			/// <summary>
			/// Picks its targets from the first item in multiple selection: for a product,
			/// compound, combo or guest it takes every selected product and compound, otherwise
			/// only the current product, or the current compound when there is none. First throws
			/// InvalidOperationException when nothing is selected. Both printed checks run before
			/// any change, so a rejected call leaves every item untouched.
			/// </summary>
			public override void OrderItemSelectCourse(int course, ILockedObjectsToken token)
			{
				var orderItem = Order.Linear.First(oi => oi.InMultipleSelection);

				IOrderItemProductModel[] products;
				IOrderItemCompoundModel[] compounds;

				if (orderItem is IOrderItemProductModel
				    || orderItem is IOrderItemCompoundModel
				    || orderItem is IOrderItemComboModel
				    || orderItem is IOrderItemGuestModel)
				{
					var oiArray = Order.ProductsWithCompoundsInMultipleSelection();

					products = oiArray.OfType<IOrderItemProductModel>().ToArray();
					compounds = oiArray.OfType<IOrderItemCompoundModel>().ToArray();
				}
				else if (Order.CurrentProduct != null)
				{
					var oiArray = Order.CurrentProduct.AsSequence().ToArray();
					products = oiArray.OfType<IOrderItemProductModel>().ToArray();
					compounds = oiArray.OfType<IOrderItemCompoundModel>().ToArray();
				}
				else
				{
					var oiArray = Order.CurrentCompound.AsSequence().ToArray<IOrderItemModel>();
					products = oiArray.OfType<IOrderItemProductModel>().ToArray();
					compounds = oiArray.OfType<IOrderItemCompoundModel>().ToArray();
				}

				if (products.Any(oi => oi.IsPrinted))
				{
					throw new InvalidOperationException("Can't set course to printed items");
				}

				if (compounds.Any(oi => oi.IsPrinted))
				{
					throw new InvalidOperationException("Can't set course to printed items");
				}

				// The lambdas below capture this copy rather than the parameter that is reassigned
				// inside the if.
				int localCourse = course;
				// Choosing a course every target already has works as a toggle back to course 1:
				// requesting course 3 when all items are on course 3 sets them to 1, while a mix
				// of 2 and 3 sets them all to 3.
				if (products.All(p => p.Course == localCourse) && compounds.All(p => p.Course == localCourse))
				{
					course = 1;
				}

				// All course changes and the save run inside one batch update under the caller's
				// token.
				using (Order.InBatchUpdate(token))
				{
					foreach (var orderItemProductModel in products)
					{
						orderItemProductModel.Course = course;
						orderItemProductModel.ResetAutoServicePrintDelayStart();
					}

					foreach (var compound in compounds)
					{
						compound.Course = course;
						compound.ResetAutoServicePrintDelayStart();
					}

					Order.Save(token);
				}
			}

			/// <summary>
			/// Target selection mirrors OrderItemSelectCourse, except that a selected course also
			/// counts as a trigger for the whole selection. The fallback uses the current product
			/// when there is one and the current compound otherwise.
			/// </summary>
			public override void OrderItemSelectGuest(IOrderItemGuestModel guest, ILockedObjectsToken token)
			{
				var orderItem = Order.Linear.First(oi => oi.InMultipleSelection);

				IOrderItemProductModel[] products;
				IOrderItemCompoundModel[] compounds;

				if (orderItem is IOrderItemProductModel || orderItem is IOrderItemCompoundModel || orderItem is IOrderItemCourseModel)
				{
					var oiArray = Order.ProductsWithCompoundsInMultipleSelection();

					products = oiArray.OfType<IOrderItemProductModel>().ToArray();
					compounds = oiArray.OfType<IOrderItemCompoundModel>().ToArray();
				}
				else
				{
					var oiArray = Order.CurrentProduct?.AsSequence().ToArray() ?? Order.CurrentCompound.AsSequence().ToArray<IOrderItemModel>();
					products = oiArray.OfType<IOrderItemProductModel>().ToArray();
					compounds = oiArray.OfType<IOrderItemCompoundModel>().ToArray();
				}

				using (Order.InBatchUpdate(token))
				{
					foreach (var orderItemProductModel in products)
					{
						orderItemProductModel.Guest = guest;
						orderItemProductModel.ResetAutoServicePrintDelayStart();
						// A combo containing the item is moved to the same guest, so the combo and
						// its parts stay together; the inequality check skips combos already
						// reassigned by an earlier item.
						if (orderItemProductModel.Combo != null && orderItemProductModel.Combo.Guest != guest)
						{
							orderItemProductModel.Combo.Guest = guest;
						}
					}

					foreach (var orderItemProductModel in compounds)
					{
						orderItemProductModel.Guest = guest;
						orderItemProductModel.ResetAutoServicePrintDelayStart();
						if (orderItemProductModel.Combo != null && orderItemProductModel.Combo.Guest != guest)
						{
							orderItemProductModel.Combo.Guest = guest;
						}
					}

					Order.Save(token);
				}
			}

			public override void AddGuest(ILockedObjectsToken token)
			{
				base.AddGuest(token);

				// The selection is cleared only after the base handler has added the guest.
				ResetMultipleSelection();
			}

			/// <summary>
			/// The list of items to delete is taken before anything is removed. When the focused
			/// item is outside the selection, the items are simply deleted. Otherwise a new focus
			/// is computed so it does not point at a removed row. If nothing was deleted, the
			/// method returns early and the selection stays as it was.
			/// </summary>
			public override void OrderItemDelete(ILockedObjectsToken token)
			{
				bool suggestToDeleteOrder;
				var selectedItemsToDelete = Order.Linear.Where(oi => oi.InMultipleSelection).ToList();
				if (!Order.SelectedItem.InMultipleSelection)
				{
					var deleteResult = DeleteSelectedItems(selectedItemsToDelete, token);
					if (!deleteResult.ItemWasDeleted)
					{
						return;
					}
					suggestToDeleteOrder = deleteResult.SuggestToDeleteOrder;
				}
				else
				{
					var oldVisibleItemCount= Order.CurrentVisibleOrderItemsLinear.Count;
					var firstSelectedItem = Order.Linear.First(oi =>oi.InMultipleSelection);
					// Aims at the row just above the first selected item: index 4 gives 3, index 0
					// gives 0, and an item not visible (IndexOf −1) also gives 0.
					var selIndex = Math.Max(0, Order.CurrentVisibleOrderItemsLinear.IndexOf(firstSelectedItem) - 1);
					var deleteResult = DeleteSelectedItems(selectedItemsToDelete, token);
					if (!deleteResult.ItemWasDeleted)
					{
						return;
					}
					suggestToDeleteOrder = deleteResult.SuggestToDeleteOrder;
					// Focus is moved only when the visible list shrank or the focused item is no
					// longer visible.
					if (Order.CurrentVisibleOrderItemsLinear.Count != oldVisibleItemCount || !Order.CurrentVisibleOrderItemsLinear.Contains(Order.SelectedItem))
					{
						// In normal view an empty list falls back to the first guest. In course
						// view, an empty list or an index beyond the end falls back to course 1,
						// which Single requires to exist exactly once.
						Order.SelectedItem = !Order.IsCourseViewMode ?
							Order.CurrentVisibleOrderItemsLinear.Count > 0 ? Order.CurrentVisibleOrderItemsLinear[selIndex] : Order.Guests[0] :
							Order.CurrentVisibleOrderItemsLinear.Count > 0 && Order.CurrentVisibleOrderItemsLinear.Count > selIndex ? Order.CurrentVisibleOrderItemsLinear[selIndex] : Order.Courses.Single(i => i.CourseNumber == 1);
					}

				}
				ResetMultipleSelection();

				// Runs after every successful delete, before the order-deletion prompt.
				Controller.ResetIsPrintedBillActualIfNeeded();

				if (suggestToDeleteOrder)
				{
					SuggestForOrderDeletionAndDeleteOrderIfRequired(token);
				}
			}

			public override void DeleteSelectedOrderItem(ILockedObjectsToken token)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// A guest click is passed to the multiple-selection area handler rather than selecting
			/// the guest.
			/// </summary>
			public override void GuestSelected(IOrderItemGuestModel guest)
			{
				OrderItemMultipleSelectionAreaClick(guest);
			}

			/// <summary>
			/// Arguments are validated before the selection is cleared, so an invalid call leaves
			/// the selection unchanged.
			/// </summary>
			public override void FreeProductSelected(ILoyaltyActionWithProductModel model, ILockedObjectsToken token)
			{
				if (model == null)
				{
					throw new ArgumentNullException("model");
				}

				if (model.Product == null)
				{
					throw new ArgumentNullException("Product");
				}

				ResetMultipleSelection();

				base.FreeProductSelected(model, token);
			}

			public override void FastProductSelected(IProduct product, ILockedObjectsToken token)
			{
				if (product == null)
				{
					throw new ArgumentNullException("product");
				}
				ResetMultipleSelection();
				base.FastProductSelected(product, token);
			}

			/// <summary>
			/// Unlike the two-argument overload, this one performs no null check of its own before
			/// clearing the selection.
			/// </summary>
			public override void FastProductSelected(IProduct product, decimal amount, bool hasBarcodeWithWeight, string barcodeInfo, ILockedObjectsToken token, bool isKeepPreviousSearchString = false, ICommodityMarkInfo mark = null, string gtin = null)
			{
				ResetMultipleSelection();
				base.FastProductSelected(product, amount, hasBarcodeWithWeight, barcodeInfo, token, isKeepPreviousSearchString, mark, gtin);
			}

			public override void ModifierSelected(IAvailableModifierModelBase availableModifier, ILockedObjectsToken token)
			{
				throw new InvalidOperationException("Can't add modifier in multiple selection mode");
			}

			public override void ComboSelected(ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
			{
				if (comboSpecification == null)
				{
					throw new ArgumentNullException("comboSpecification");
				}

				ResetMultipleSelection();

				base.ComboSelected(comboSpecification, programId, token);
			}

			public override void AvailableComboSelected(AvailableCombo availableCombo, ComboSpecification comboSpecification, Guid programId, ILockedObjectsToken token)
			{
				ResetMultipleSelection();

				base.AvailableComboSelected(availableCombo, comboSpecification, programId, token);
			}

			public override void EditComboItem(ILockedObjectsToken token)
			{
				ResetMultipleSelection();
				base.EditComboItem(token);
			}

			/// <summary>
			/// When all or none of the products are selected, the whole order is billed as usual.
			/// Otherwise the selected products are split into a new order, which needs the
			/// OPEN_MULTIPLE_ORDERS_ON_TABLE permission and a filled order type; a null profile or
			/// a failed fill ends the call before anything changes.
			/// </summary>
			protected override void OrderBillOverride(ILockedObjectsToken token)
			{
				if (Order.IsDeliveryOrder)
				{
					throw new InvalidOperationException("Delivery order cannot be at multiple selection while billing");
				}

				if (Order.AllOrNoneOfProductsInMultipleSelection())
				{
					ResetMultipleSelection();
					base.OrderBillOverride(token);
					return;
				}

				var accessProfile = MessageBox.ShowCheckPermission(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
				if (accessProfile == null)
				{
					return;
				}

				if(!Controllers.GetOrderOperations().TryFillCommonOrderTypeIfRequired(Order.Builder,
						 OrderTypeFillRequirements.FillOnPrecheque, token, false))
				{
					return;
				}

				var newOrderHolder = ModelFactory.AllOrders.CreateOrder(Order.Waiter,
					new TablesList(Order.Tables.Select(t => t.Table)),
					-1, 1, Order.Builder.OrderType);
				// If the new order cannot be locked, nothing has been moved yet and the call
				// returns.
				if (!newOrderHolder.IsSuccessLock)
				{
					return;
				}
				using (newOrderHolder)
				{
					// The combined token covers both the current order's locks and the new
					// order's, so both orders can be changed under it.
					var newToken = token.Concat(newOrderHolder.LockedObjects);
					using (var newOrder = ModelFactory.AllOrders.GetOrderDisposable(newOrderHolder.Target))
					{
						// Discount items are cloned before products move, so the split below works
						// from the discounts as they were before the move.
						var diDataForSecondBill = Order.DiscountItems.Select(item => (IDiscountItem)item.Clone()).ToList();

						Order.MoveSelectedProductsToOrder(newOrder, newToken, null);

						// Move all fliers to check with selected products.
						var doMoveFliers = false;

						// The user is asked about fliers only when the order has a flyer discount;
						// otherwise they stay with the current order.
						if (Order.DiscountItems.OfType<IFlyerDiscountItem>().Any())
							doMoveFliers = MessageBox.ShowYesNo(OrderScreenLocalResources.DoMoveFliers,
							OrderScreenLocalResources.Fliers);

						newOrder.CopyAndSplitDiscounts(Order, doMoveFliers, newToken, diDataForSecondBill);

						// A failed bill is logged and navigation is skipped; the moved products
						// remain in the new order.
						var result = OrderOperationsController.OrderBill(newOrder, newToken);

						if (!result)
						{
							Controller.Log.ErrorFormat("Fail while precheque new order with id={0} at multiple selection", newOrder.Id);
						}

						if (result)
						{
							NavigateAfterBill(newOrder, true, newToken);
						}
					}
				}
			}

			protected override bool OrderPrintToKitchen(ILockedObjectsToken token)
			{
				// The selection is cleared only after a successful print, so after a failure the
				// same items stay selected.
				bool result = Print(token);
				if (result)
				{
					ResetMultipleSelection();
				}
				return result;
			}

			/// <summary>
			/// Passes the item together with its current state to the matching overload for its
			/// runtime type; an item that is neither a product nor a compound is ignored.
			/// </summary>
			public override void OrderItemPrintCourse(IOrderItemModel orderItem, ILockedObjectsToken token)
			{
				var p = orderItem as IOrderItemProductModel;
				if (p != null)
				{
					OrderItemPrintCourse(p, p.State, token);
				}
				var c = orderItem as IOrderItemCompoundModel;
				if (c != null)
				{
					OrderItemPrintCourse(c, c.State, token);
				}
			}
		}
		#endregion
	}
}
