/*
 * Runs the order-screen checks and prompts that come before deleting items, removing marked
 * modifiers, collecting combos, binding a customer, starting a banquet, storno, VAT invoice
 * printing and adding a product. Most methods show a dialog through ViewManager or MessageBox and
 * return a bool that tells the caller whether to go on. AutoCollectCombos,
 * TryCheckinCustomerIntoOrder and EnsureBanquetIsStarted can also change data, using the
 * locked-objects token the caller passes in. The storno and VAT invoice checks pass the two Show…
 * methods as callbacks, and these send their message boxes through UiDispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Combo;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Framework.Common;
using Brarovo.Framework.ComponentModel;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
	{
		/// <summary>
		/// Asks for the removal type (and, when it writes off, whom to charge) of the items being
		/// deleted. A closed or refused dialog gives <see cref="DeletionInfo.CancelDelete"/>.
		/// </summary>
		public IDeletionInfo CollectDeletionInfo(
			IReadOnlyCollection<IOrderItemModel> orderItems,
			string comment = null,
			bool isFastCancel = false,
			bool canCancel = true)
		{
			// Only product items are looked at, so modifiers and other item kinds never set this
			// flag; the popup gets true if any product is for purchase.
			var anyItemsForPurchase = orderItems.OfType<IOrderItemProductModel>()
				.Any(item => item.ProductOrderItem.IsForPurchase());
			var removalModel = ViewManager.ShowRemovalTypeChoosePopup(anyItemsForPurchase, canCancel, comment, isFastCancel);
			// A null model, a false result and a missing selected option all count as the operator
			// cancelling.
			if (removalModel == null || !removalModel.Result || removalModel.SelectedOption == null)
				return DeletionInfo.CancelDelete;

			var removalType = removalModel.SelectedOption.RemovalType;
			// The auth data is built from the current session's user before the write-off dialog,
			// so it names who deletes, not who is charged.
			var authData = Services.DataFactory.CreateAuthData(Services.CurrentUser.ActiveSession.User);
			// A removal type without an account writes nothing off, so the whom-to-charge dialog
			// is skipped.
			if (removalType.Account == null)
				return new DeletionInfo(Services.Orders.CreateNowriteoffDeletionMethod(removalType, removalModel.Comment), authData, removalModel.Comment);

			// A write-off charges either the restaurant or the user picked in the write-off dialog.
			var waiterName = orderItems.FirstOrDefault()?.Order?.Builder?.Waiter?.Name;
			// The waiter name comes only from the first item's order and is null for an empty
			// collection; the filter user => true offers every user.
			var writeoff = ViewManager.ShowWriteoffTypeChoosePopup(removalModel, orderItems, waiterName,
				OrderScreenLocalResources.RemovalTypeChooseWindowTitle, user => true);
			if (writeoff.Canceled)
				return DeletionInfo.CancelDelete;

			// Any blame type other than Cafe charges the waiter picked in the dialog, under the
			// current group config.
			var deletionMethod = writeoff.BlameType == WriteoffType.Cafe
				? Services.Orders.CreateCafeDeletionMethod(removalType, removalModel.Comment)
				: Services.Orders.CreateUserDeletionMethod(removalType, removalModel.Comment, Services.Config.Group.Current, writeoff.Waiter);
			return new DeletionInfo(deletionMethod, authData, removalModel.Comment);
		}

		/// <summary>
		/// Asks for the mark of a modifier being deleted and returns true only when that mark
		/// belongs to this modifier; a modifier with no mark passes without a dialog.
		/// </summary>
		public bool VerifyModifierMarkBelongsToProduct(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId)
		{
			if (choiceBindingEntryBuilder.CommodityMark == null) return true;
			var (commodityMarkState, commodityMarkInfo, errorMessages) = ViewManager.ShowCommodityMarkEdit(
				order.Builder,
				choiceBindingEntryBuilder,
				productOrderItem,
				ModelFactory.GetProductFilter(order),
				canBeIgnored: false,
				isDeleteMark: true,
				intermediateMarkBarcodes: null,
				barcodeProductSearchController);
			// A cancel with no scan aborts; any other state with no scan falls back to the mark
			// already stored on the builder.
			if (commodityMarkState == CommodityMarkState.Canceled && commodityMarkInfo == null) return false;
			if (commodityMarkState != CommodityMarkState.Canceled && commodityMarkInfo == null)
			{
				commodityMarkInfo = choiceBindingEntryBuilder.CommodityMark;
			}
			// A cancel that still returned mark info goes on with that info; a missing barcode at
			// this point cannot be checked, so it throws.
			if (commodityMarkInfo == null || commodityMarkInfo.MarkBarcode == null)
			{
				throw new InvalidOperationException($"Can't delete modifier {choiceBindingEntryBuilder.ToLogString()}: the scanned mark is null.");
			}
			List<IOrderItemModel> orderModifiers = new List<IOrderItemModel>();
			// SingleOrDefault throws if two not-deleted products share this id, and gives null if
			// none does, which leaves the modifier list empty.
			IOrderItemRootModel orderItem = order.NotDeletedProductsWithCompounds.SingleOrDefault(p => p.Id == productOrderItem.Id);
			if (orderItem != null)
			{
				// Only direct children are read: group modifiers add all their modifiers, simple
				// modifiers add themselves, and any other child is ignored.
				foreach (IOrderItemModel child in orderItem.Children)
				{
					switch (child)
					{
						case IOrderItemGroupModifierModel orderItemGroupModifierModel:
							orderModifiers.AddRange(orderItemGroupModifierModel.Modifiers);
							break;
						case IOrderItemSimpleModifierModel orderItemSimpleModifierModel:
							orderModifiers.Add(orderItemSimpleModifierModel);
							break;
					}
				}
			}
			List<IChoiceBindingEntry> canDeleteModifiers = order.Builder
				.GetNotDeletedModifiersWithMarkCode(commodityMarkInfo.MarkBarcode)
				.ToList();
			// Keeps only this product's modifiers whose id is also a not-deleted modifier carrying
			// the scanned barcode.
			List<IOrderItemModel> canDeleteOrderItemModifiers = orderModifiers.Join(
				canDeleteModifiers,
				i => i.Id,
				i => i.Id,
				(orderItemModel,
					_) => orderItemModel).ToList();

			// The checks run from narrowest to widest: this modifier, another modifier of the same
			// product, a modifier anywhere in the order, then a product with the mark; the first
			// hit decides.
			if (canDeleteOrderItemModifiers.FirstOrDefault(m => m.Id == orderItemId) != null)
			{
				return true;
			}
			var anotherOrderItemModifier = canDeleteOrderItemModifiers.FirstOrDefault();
			if (anotherOrderItemModifier != null)
			{
				MessageBox.ShowWarning(string.Format(CommodityMarkLocalResources.DeletedMarkIsBelongsAnotherProduct, anotherOrderItemModifier.Name));

				return false;
			}
			var anotherModifier = canDeleteModifiers.FirstOrDefault();

			if (anotherModifier != null)
			{
				MessageBox.ShowWarning(
					string.Format(CommodityMarkLocalResources.DeletedMarkIsBelongsAnotherProduct, anotherModifier.GetEntryName()));

				return false;
			}

			IRootOrderItem anotherProduct = order.Builder.GetNotDeletedProductsWithMarkCode(
				commodityMarkInfo.MarkBarcode)
				.FirstOrDefault();
			if (anotherProduct != null)
			{
				MessageBox.ShowWarning(
					string.Format(CommodityMarkLocalResources.DeletedMarkIsBelongsAnotherProduct, anotherProduct.GetName()));
				return false;
			}

			// No item in the order carries the scanned barcode.
			MessageBox.ShowWarning(
				string.Format(CommodityMarkLocalResources.DeletedMarkIsNotFound, commodityMarkInfo.MarkBarcode));
			return false;
		}

		/// <summary>
		/// Skipped, with true, when the multi-quantity licence flag is off or the builder has no
		/// codes.
		/// </summary>
		public bool VerifyModifierMarksBelongToProduct(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId, int maxMarksToCheck)
		{
			if (!Services.License.IsMultiQtyMarksActive || choiceBindingEntryBuilder.Codes == null || !choiceBindingEntryBuilder.Codes.Any()) return true;

			// Equal min and max counts make the operator scan exactly maxMarksToCheck marks; for
			// example, 3 means three scans.
			var (commodityMarkState, _, _) = ViewManager.ShowCommodityMarkEdit(
				order.Builder,
				choiceBindingEntryBuilder,
				productOrderItem,
				ModelFactory.GetProductFilter(order),
				canBeIgnored: true,
				isDeleteMark: true,
				intermediateMarkBarcodes: null,
				barcodeProductSearchController,
				isSingleScanMode: false,
				minMarksCount: maxMarksToCheck,
				maxMarksCount: maxMarksToCheck);

			// Only Canceled returns false; every other state lets the deletion go on.
			switch (commodityMarkState)
			{
				case CommodityMarkState.Canceled:
					return false;
				case CommodityMarkState.Scanned:
				case CommodityMarkState.DoneFromCache:
					return true;
				default:
					return true;
			}
		}

		public void AutoCollectCombos(IOrderModel orderModel, ILockedObjectsToken token)
		{
			if (orderModel == null)
			{
				throw new ArgumentNullException(nameof(orderModel));
			}

			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			// Only BraratroCard51Exception is caught and shown to the operator. Other exceptions
			// propagate to the caller.
			try
			{
				// The collector works on the order's builder under the given token with the
				// order's price-list choices; the progress bar runs TryCollect.
				var comboAutoCollector = new ComboAutoCollector(orderModel.Builder, token, orderModel.UseBasePriceListDocument, orderModel.SelectedPriceListDocumentBySchedule);
				var autoCollectedOrderBuilder = ViewManager.ExecuteWithProgressBar(() => comboAutoCollector.TryCollect(), BrarovoCard5LocalResources.UpdateOrderInProgress);
				// A null result leaves the order as it was, neither updated nor saved; Update
				// comes before Save so the saved state holds the collected combos.
				if (autoCollectedOrderBuilder != null)
				{
					orderModel.Update(autoCollectedOrderBuilder.ToBaseOrder());
					orderModel.Save(token);
				}
			}
			catch (BraratroCard51Exception ex)
			{
				MessageBox.ShowError(string.Format(BrarovoCard5LocalResources.GetOptimalComboErrorFormat, ex.Message));
				Log.Error(ex);
			}
		}

		public void TryCheckinCustomerIntoOrder(IOrderModel order, ICustomerEntity customer, ILockedObjectsToken token)
		{
			// The card is looked up only when the customer has a non-empty card number.
			var cardInfo = string.IsNullOrEmpty(customer.CardNumber) ? null : Services.Discounts.GetCardInfo(customer.CardNumber);
			// The discount-applying binding is tried first and needs a card, an allowed discount
			// or price category, and a successful bind; if any step fails, a plain add is tried,
			// and only when that also fails does the method return without saving.
			if ((cardInfo == null
				|| !Controllers.GetDiscountOperations().CanApplyCustomerDiscountOrPriceCategoryToOrder(customer, cardInfo)
				|| !Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(order, cardInfo, customer, null, false))
				&& !Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(order.Builder, customer, true, false))
			{
				return;
			}

			order.Save(token);
		}

		public bool EnsureBanquetIsStarted(IOrderModel order, ILockedObjectsToken token)
		{
			var reserveEntity = Services.FrontEntities.Get<IReserveEntity>(order.ReserveId);
			// Any reserve status other than New is accepted without a prompt.
			if (reserveEntity.Status != ReserveStatus.New)
			{
				return true;
			}
			if (MessageBox.ShowOkCancel(BrdLocalResources.StartBanquet, CommonUILocalResources.Warning))
			{
				// The order must have a real waiter before the guest is marked as came; if it
				// doesn't, the reserve stays New and the caller gets false.
				if (!EnsureOrderRealWaiter(order, token, true))
				{
					return false;
				}

				Services.Reserves.SetGuestCame(reserveEntity, token);
				return true;
			}
			return false;
		}

		public bool CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot()
		{
			// Passes false to the overload.
			return CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot(false);
		}

		/// <summary>
		/// Returns null when all cafe sessions are open, true when the operator agreed and
		/// navigation started, and false on refusal or missing permission.
		/// </summary>
		public bool? AskAndNivagateToCafeSessionOpenWizard(string messageHeader = null)
		{
			if (!Services.CafeSessions.IsAllCafeSessionsOpen)
			{
				// With this multi-register setting the operator is sent to additional operations,
				// with no permission check, instead of to the open wizard.
				if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
				{
					// An optional header goes before the warning, joined by a full stop.
					if (!MessageBox.ShowYesNo(messageHeader != null ? $"{messageHeader}. {OrderScreenLocalResources.CafeSessionClosedWarning}" : OrderScreenLocalResources.CafeSessionClosedWarning, OrderScreenLocalResources.CafeSessionClosedTitle))
					{
						return false;
					}

					Events.OnSwitchToAdditionalOperations(this);
					return true;
				}
				if (!MessageBox.ShowYesNo(messageHeader != null ? $"{messageHeader}. {OrderScreenLocalResources.CafeSessionClosedNeedOpenSessionQuestion}" : OrderScreenLocalResources.CafeSessionClosedNeedOpenSessionQuestion, OrderScreenLocalResources.CafeSessionClosedTitle))
				{
					return false;
				}

				// A null from the permission check means permission was not granted.
				if (MessageBox.ShowCheckPermission(Permission.CAN_OPEN_CAFE_SESSION) == null)
				{
					return false;
				}

				ViewManager.TryToNavigateToCafeSessionOpen(Services.LocalDevices.DefaultCashRegister, true);
				return true;
			}

			return null;
		}

		public bool CheckCanStornoOrderOnCurrentTerminal(IBaseOrder order)
		{
			// && short-circuits, so the delivery prepayment check and its warning run only after
			// the terminal check passes.
			return Services.Orders.CheckOrderClosedOnCurrentTerminal(order, ShowCannotCloseOrderOnCurrentTerminalError, CurrentOrdersLocalResources.CannotStornoOrderBecauseClosedOnAnotherTerminal)
				   && Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order, ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning);
		}

		public bool CheckCanStornoPastOrder(Brarovo.Data.PastOrder order)
		{
			// Uses the same error callback and storno message as
			// CheckCanStornoOrderOnCurrentTerminal, with no delivery check.
			return Services.Orders.CheckCanStornoPastOrder(order, ShowCannotCloseOrderOnCurrentTerminalError, CurrentOrdersLocalResources.CannotStornoOrderBecauseClosedOnAnotherTerminal);
		}

		public bool CheckCanPrintVatInvoiceOnCurrentTerminal(IBaseOrder order)
		{
			return Services.Orders.CheckOrderClosedOnCurrentTerminal(order, ShowCannotCloseOrderOnCurrentTerminalError, CurrentOrdersLocalResources.CannotPrintVatInvoiceBecauseClosedOnAnotherTerminal)
			       && Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order, ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning);
		}

		public void ShowCannotCloseOrderOnCurrentTerminalError(string msg)
		{
			// Sending the box through UiDispatcher lets these callbacks be invoked from code off
			// the UI thread.
			UiDispatcher.Execute(() => MessageBox.ShowError(msg));
		}

		public void ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning(string paymentName, string pointOfSaleName, string msg = null)
		{
			// A custom msg replaces the default format string but gets the same two arguments,
			// payment name then point of sale name.
			var warnMsg = string.Format(msg ?? PaymentPageLocalResources.CanCloseOrderOnlyOnSameCashRegisterWherePrePaymentWasProcessedFormat, paymentName, pointOfSaleName);
			UiDispatcher.Execute(() => MessageBox.ShowWarning(warnMsg));
		}

		public bool CheckProductCookingPlace(IProduct product, IRestaurantSection restaurantSection)
		{
			// A product with no cooking place type fails before the section is asked.
			if (product.CookingPlaceType == null)
			{
				MessageBox.ShowError(string.Format(CommonUILocalResources.CookingPlaceTypeErrorFormat, product.Name));
				return false;
			}
			// The section must map this type and product to a cooking place; the error names the
			// type, not the product.
			if (restaurantSection.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
			{
				MessageBox.ShowError(string.Format(CommonUILocalResources.CookingPlaceErrorFormat, product.CookingPlaceType.Name));
				return false;
			}

			return true;
		}
	}
}
