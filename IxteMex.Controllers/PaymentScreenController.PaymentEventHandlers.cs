using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.DataChangesApplying;
using Brarovo.Deployment;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Api;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Localization.Resources;
using IxteMex.Model;
using Brarovo.Common.Localization;

namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
	{
		/// <summary>
		/// Pays one guest's share in split-payment mode. After the checks, one of two paths runs.
		/// If config enables child orders for the requested mode, the selected guest's sum is split
		/// off into a child order. Otherwise the guest's positive, non-discount payments are
		/// deposited as a prepay tied to that guest, and any change is settled. Then the next
		/// unprocessed guest is selected, or the final payment runs if that guest was the last one.
		/// </summary>
		private void Events_SplitPay(object sender, EventArgs eventArgs)
		{
			// A user, split info and a selected guest are required. Each missing one throws
			// instead of returning, so this event should only be raised in split mode with a guest
			// selected.
			if (CurrentUser == null) throw new InvalidOperationException("CurrentUser must be not null.");
			if (model.CurrentSplitInfo == null) throw new InvalidOperationException("CurrentSplitInfo must be not null.");
			if (model.CurrentSplitInfo.SelectedItem == null)
			{
				throw new InvalidOperationException(string.Format("Payment split mode is {0} but {1}.{2} is null.", model.PaymentSplitMode, nameof(model.CurrentSplitInfo), nameof(model.CurrentSplitInfo.SelectedItem)));
			}

			// Delivery orders are rejected before the card-processing and external-edit scopes are
			// entered.
			if (model.Order is IDeliveryOrder) throw new NotSupportedException("Delivery for order " + model.Order.ToLogString() + " does not support " + model.PaymentSplitMode.ToLogStringOrEmpty("model.PaymentSplitMode") + ".");

			// Both scopes wrap the whole operation. Every early return and every exception below
			// leaves through them, so their disposal runs on any exit path.
			using (WithoutCardProcessing())
			using (SuspendExternalPaymentScreenEdit())
			{
				// If the terminal check fails, the handler returns without a message of its own.
				// The warning callback and message format are passed in so the check itself can
				// report the reason.
				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(model.OrderBuilder, orderOperationsController.ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning, PrepayLocalResources.CanAddPrePaymentOnlyOnSameCashRegisterWherePreviousPrePaymentWasProcessedFormat)) return;

				// This is read before anything is deposited. After this guest is paid, it tells
				// whether that payment completed the last guest, which decides at the end whether
				// the final pay flow runs.
				bool oneUnprocessedGuestLeft = model.OneUnprocessedGuestLeft;
				var requestedSplitMode = model.PaymentSplitMode;
				var organizationDetails = GetCurrentOrganizationDetailsInfo();
				var orderBuilder = model.OrderBuilder;
				var paCompanyDetails = GetCurrentPaCompanyDetails();
				var isNeedPrintEInvoiceCheque = GetCurrentIsNeedPrintEInvoiceCheque();
				var cashRegister = model.GetCashRegisterFor(orderBuilder.Id);
				var cafeSession = Services.CafeSessions[cashRegister];
				var taxationSystem = model.GetTaxationSystemFor(orderBuilder.Id);
				var authData = Services.DataFactory.CreateAuthData(CurrentUser);
				var selectedGuestId = model.CurrentSplitInfo.SelectedItem.Guest.Id;
				ICashDrawer externalCashDrawer = null;
				// Only items with a positive sum count. If one of them opens a drawer and drawer
				// mapping is on, the user must choose a drawer. Cancelling the chooser (null)
				// aborts before anything is saved.
				var hasUserSelectedPaymentItems = model.PaymentItems.Where(p => p.Sum > 0).Any(p => p.Type.OpenCashDrawerOnPay);
				if (hasUserSelectedPaymentItems && Services.CashDrawers.UseCashDrawersMapping)
				{
					var linkedMonitors = Services.CashDrawers.GetLinkedCashDrawers(cashRegister, authData.User);
					var chosenCashDrawer = ViewManager.ChooseCashDrawer(linkedMonitors, cashRegister);
					if (chosenCashDrawer == null) return;
					externalCashDrawer = chosenCashDrawer.CashDrawer;
				}

				// Создаётся ли дочерний заказ
				var guestAndSums = model.CurrentSplitInfo.Items.Select(x => (x.Guest.Id, x.Sum)).ToArray();

				// This is the child-order path, enabled separately per split mode by cash server
				// config. The mode is written to the order, the order is saved and delayed changes
				// are flushed before any branch inside runs.
				if (
					(ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment &&
					 requestedSplitMode == PaymentSplitMode.SplitByDish) ||
					(ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment &&
					 requestedSplitMode == PaymentSplitMode.SplitByPrice)
				)
				{
					orderBuilder.PaymentSplitMode = requestedSplitMode;
					model.Save(LockedObjectsToken);
					model.DelayedSaver.FlushUnsavedChanges();

					// With more than one unprocessed guest, the selected guest's sum goes to a new
					// child order. Single throws unless that guest id appears exactly once in the
					// split items.
					if (!oneUnprocessedGuestLeft)
					{
						// Разделение заказа.
						var guestSum = guestAndSums.Single(x => x.Item1 == selectedGuestId).Item2;
						// Split by price needs every item to be divisible for guestSum. If some
						// are not, a warning lists them and no child order is made. The split mode
						// already saved above stays on the order.
						if (requestedSplitMode == PaymentSplitMode.SplitByPrice &&
							!Services.Orders.CanSplitAllOrderItems(orderBuilder, guestSum, model.OrderPrices,
								model.OrderTaxes, model.AppliedDiscounts, out var orderItemsThatNeedToBeSplit))
						{
							MessageBox.ShowWarning(BuildCannotSplitItemsMessage(orderItemsThatNeedToBeSplit), false);
							return;
						}

						CreateChildOrderForGuestAndGoToChildOrder(orderBuilder.Id, selectedGuestId, guestSum, LockedObjectsToken);
						return;
					}

					// With only one guest left, no child order is made and the remaining order is
					// paid directly. The fiscal-cheque-before-payment flow is used when the model
					// requires it.
					if (model.NeedPrintFiscalChequeBeforePayment)
					{
						ButtonFiscalChequeBeforePaymentClick();
						return;
					}

					ButtonPayClick();
					return;
				}

				// Discount payments are excluded here; the deposit below takes the order's applied
				// discounts. Ordering by !IsDiscount puts payments whose type is a discount first.
				var paymentItems = model.PaymentItems
					.Where(p => p.Sum > 0)
					.Where(p => !p.Type.IsDiscount())
					.Select(p => p.Item)
					.OrderBy(p => !p.Type.IsDiscount())
					.ToList();

				// The list is empty when every item is zero or a discount. The user is told there
				// is nothing to deposit, and nothing has been changed yet.
				if (!paymentItems.Any())
				{
					MessageBox.ShowOk(PaymentPageLocalResources.NoPaymentsToSplitGuestPay, PrepayLocalResources.PrepayTitle);
					return;
				}

				// Despite its name this is a sum, not a flag: the total of non-discount loyalty
				// items, with no positive-sum filter. It offsets the guest total in the checks
				// below.
				var hasLoyaltyItems = model.PaymentItems
					.Where(p => !p.Type.IsDiscount())
					.Where(p => p.Kind == PaymentKind.Loyalty)
					.Sum(p => p.Sum);

				var currentSum = paymentItems.Sum(p => p.Sum);

				// Example: guest total 100, loyalty 20, payments 70. Then 100 - 20 = 80 > 70, so
				// the "not enough" message is shown and the handler returns.
				if (model.SelectedGuestTotalSum - hasLoyaltyItems > currentSum)
				{
					MessageBox.ShowOk(PaymentPageLocalResources.NotEnoughPaymentsToSplitGuestPay, PrepayLocalResources.PrepayTitle);
					return;
				}

				// Example: guest total 100, loyalty 0, payments 120 gives change 20. Any positive
				// change requires exactly one item that can display change (Single throws on none
				// or several), and that item's sum must cover the change or an exception is
				// thrown.
				var changeSum = currentSum + hasLoyaltyItems - model.SelectedGuestTotalSum;

				var paymentItemWithChange = changeSum > 0 ? paymentItems.Single(p => p.CanDisplayChange()) : null;
				if (paymentItemWithChange?.Sum < changeSum)
				{
					throw new InvalidOperationException($"Payment item's '{paymentItemWithChange.Type.Name}' sum less than change sum ({paymentItemWithChange.Sum} < {changeSum})");
				}

				// A prepay that failed on a different cash register blocks continuing here unless
				// emergency-cancel permission is confirmed. A null result from the permission
				// check aborts.
				if (orderBuilder.CashRegisterIdPrepayFailed != Guid.Empty && orderBuilder.CashRegisterIdPrepayFailed != cashRegister.Id)
				{
					if (MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL, string.Format(PrepayLocalResources.CheckPermissionToPrepayFailedOrderOnOtherCR, Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null) return;
				}

				ChequeAdditionalInfo chequeAdditionalInfo = null;

				// Cheque details are asked for only when the register qualifies and some positive
				// item prints a cheque. Cancelling the popup (null) returns before the drawer
				// opens or anything is deposited.
				if (cashRegister.IsOfdVersionHigher10 ||
					(cashRegister.IsChequeSendingSupported() && model.Order.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT))
				{
					if (model.PaymentItems.Where(p => p.Sum > 0).Any(item => item.Type.PrintCheque))
					{
						chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(model.Order.RestaurantSection.ChequeReceiveType,
							model.Order.RestaurantSection.ChequeReceiveDefaultEmail, model.OrderBuilder.GetChequeAdditionalInfo(), false,
							model.NeedPrintFiscalChequeBeforePayment);

						if (chequeAdditionalInfo == null) return;
					}
				}

				// The drawer opens before the deposit. externalCashDrawer is null unless one was
				// chosen above.
				if (paymentItems.Any(item => item.Type.OpenCashDrawerOnPay))
				{
					cashRegister.OpenDrawer(externalCashDrawer, false, null);
				}

				// Pending changes are flushed so the deposit and change handling below start from
				// the saved order state.
				model.DelayedSaver.FlushUnsavedChanges();
				var alreadyDepositedChangeOnDonationType = false;

				if (changeSum > 0)
				{
					// Внесение БСС, если есть возможность (выбран режим пользователя) и должна быть сдача.
					// Это нужно сделать заранее, чтобы промежуточный заказ корректно создался, без лишних ЭВ.
					var availableDonationsForChange = GetAvailableDonationsForChange(paymentItems);
					// This is true only when no failed prepay is recorded on the order and
					// donations for change are available. In that case change is processed here,
					// before the deposit; otherwise it is handled after the deposit.
					alreadyDepositedChangeOnDonationType =
						model.OrderBuilder.CashRegisterIdPrepayFailed == Guid.Empty && availableDonationsForChange != null;
					if (alreadyDepositedChangeOnDonationType)
					{
						PaymentScreenController.OrderPayController.ProcessChangeInternal(model, LockedObjectsToken, changeSum, paymentItems, cashRegister, availableDonationsForChange, selectedGuestId);
					}
				}

				// The order is saved here only when its split mode differs from the requested one,
				// and the old and new modes are logged.
				if (orderBuilder.PaymentSplitMode != requestedSplitMode)
				{
					// Режим разделения платежей изменился - сохраняем заказ.
					var previousPaymentSplitMode = orderBuilder.PaymentSplitMode;
					orderBuilder.PaymentSplitMode = requestedSplitMode;
					orderBuilder.ToBaseOrder().Save(LockedObjectsToken);
					Log.Info($"Payment split mode for order #{orderBuilder.Number} ({orderBuilder.Id}) was changed from {previousPaymentSplitMode} to {requestedSplitMode}.");
				}

				// The subject passes AddPrepays progress messages to the progress bar. It is
				// disposed when the block ends.
				using (var operationProgressMessages = new System.Reactive.Subjects.Subject<string>())
				{
					// The guest's share is deposited as a prepay tied to the guest (IOrderService.AddPrepays with
					// the guest's id; a split by dish prints the guest's own items).
					ViewManager.ExecuteWithProgressBar(() => Services.Orders.AddPrepays(orderBuilder, cafeSession, paymentItems, authData,
							LockedObjectsToken, externalCashDrawer, operationProgressMessages.OnNext, chequeAdditionalInfo, taxationSystem,
							organizationDetails, selectedGuestId, requestedSplitMode == PaymentSplitMode.SplitByDish, model.AppliedDiscounts,
							model.OrderPrices, model.OrderTaxes, ViewManager.CallerDeterminator, true),
						PrepayLocalResources.Depositing, operationProgressMessages);

					// Измененный объект предоплаты может сохранятся в идущий сейчас сеанс работы и потом задерживается из-за наличия блокировки заказа
					ModelUpdate(Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id));

					// Change not already handled before the deposit is processed now. Available
					// donations are looked up again at this point, after the deposit.
					if (!alreadyDepositedChangeOnDonationType)
					{
						if (changeSum > 0)
						{
							PaymentScreenController.OrderPayController.ProcessChangeInternal(
								model, LockedObjectsToken, changeSum, paymentItems, cashRegister, GetAvailableDonationsForChange(paymentItems), selectedGuestId);
						}
					}

					// The next unprocessed guest is selected if there is one. Otherwise the final
					// payment runs only when this guest was the last one, and follows the same
					// fiscal-cheque rule as the child-order path.
					if (model.CurrentSplitInfo.Items.Any(i => !i.IsProcessed))
					{
						SelectNextGuestToPay();
					}
					else
					{
						if (oneUnprocessedGuestLeft)
						{
							if (model.NeedPrintFiscalChequeBeforePayment)
							{
								ButtonFiscalChequeBeforePaymentClick();
							}
							else
							{
								ButtonPayClick();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The selected item is null when split info is null or every guest is already processed.
		/// </summary>
		private void SelectNextGuestToPay()
		{
			var unprocessedItem = model.CurrentSplitInfo?.Items.FirstOrDefault(i => !i.IsProcessed);
			SelectItem(unprocessedItem, false);
		}

		/// <summary>
		/// Prepay is refused if the order already holds a write-off payment, and the error names
		/// that payment's type. After the popup, cached order prices are invalidated before the
		/// model is refreshed with the returned order.
		/// </summary>
		private void Events_Prepay(object sender, EventArgs eventArgs)
		{
			var writeOffItem = model.Order.GetPaymentItems().FirstOrDefault(p => p.Type.PaymentGroup == PaymentGroup.WRITEOFF);
			if (writeOffItem != null)
			{
				ViewManager.MessageBox.ShowError(string.Format(PrepayLocalResources.UnableToAddPrepayToOrderWithPayment, writeOffItem.Type.Name));
				return;
			}

			using (WithoutCardProcessing())
			using (SuspendExternalPaymentScreenEdit())
			{
				paymentOperationsController.ShowPrepayPopup(model, LockedObjectsToken,
					order =>
					{
						model.InvalidateOrderPrices();
						ModelUpdate(order);
					});
			}
		}

		/// <summary>
		/// The same write-off guard as prepay applies. The donation callback refreshes the model
		/// with no order argument and without invalidating prices.
		/// </summary>
		private void Events_Donate(object sender, EventArgs eventArgs)
		{
			var writeOffItem = model.Order.GetPaymentItems().FirstOrDefault(p => p.Type.PaymentGroup == PaymentGroup.WRITEOFF);
			if (writeOffItem != null)
			{
				ViewManager.MessageBox.ShowError(string.Format(PrepayLocalResources.UnableToAddDonationToOrderWithPayment, writeOffItem.Type.Name));
				return;
			}

			using (WithoutCardProcessing())
			using (SuspendExternalPaymentScreenEdit())
			{
				paymentOperationsController.ShowDonationPopup(model, LockedObjectsToken, () => ModelUpdate());
			}
		}

		/// <summary>
		/// The exact-sum action runs first, then the payment screen is notified that it changed.
		/// </summary>
		private void Events_ExactSum(object sender, EventArgs eventArgs)
		{
			OnExactSumClick();
			NotifyPaymentScreenUpdated();
		}

		/// <summary>
		/// Null or non-deletable items are ignored. Payment and bonus items each have their own
		/// delete path, and any other model type throws ArgumentException.
		/// </summary>
		private void Events_PaymentItemDelete(object sender, ModelEventArgs<IPaymentItemBaseModel> e)
		{
			if (e.Model == null
				|| !e.Model.AllowDelete) return;

			switch (e.Model)
			{
				case IPaymentItemModel paymentItem:
					DeletePayment(paymentItem);
					break;
				case IBonusItemModel bonusItem:
					DeleteBonus(bonusItem);
					break;
				default:
					throw new ArgumentException($"Item with type {e.Model.GetType()} not supported");
			}
		}

		/// <summary>
		/// Null or non-editable items are ignored. Editing itself is left to EditPaymentItem for
		/// any item type.
		/// </summary>
		private void Events_PaymentItemEdit(object sender, ModelEventArgs<IPaymentItemBaseModel> e)
		{
			if (e.Model == null
				|| !e.Model.AllowEdit) return;

			EditPaymentItem(e.Model);
		}

		private void Events_PaymentItemSelect(object sender, ModelEventArgs<IPaymentItemBaseModel> modelEventArgs)
		{
			// Non-payment models such as bonus items never become the current payment item.
			if (!(modelEventArgs.Model is IPaymentItemModel selected))
				return;

			// Это исключение нужно чтобы случайно не удалить итем с суммой 0. Должна быть возможность совершить платёж выбрав итем с нулевой суммой.
			if (model.CurrentPaymentItem != null && model.CurrentPaymentItem == selected)
				return;

			if (!PaymentCanBeSelected(selected))
				return;

			// Only the payment, cash, card and write-off kinds can be selected here. Any other
			// kind is ignored silently.
			if (!selected.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff))
				return;

			var cpi = model.CurrentPaymentItem;
			// When the item being left is one of these kinds with a zero sum, it is removed
			// without checks and the model is refreshed before the new selection is set.
			if (cpi != null && cpi.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff) && cpi.Sum == 0)
			{
				paymentOperationsController.RemovePaymentItemWithoutChecks(model, model.CurrentPaymentItem.Item);
				ModelUpdate();
			}

			// The flag is true only while CurrentPaymentItem is assigned, so anything checking
			// skipPaymentScreenUpdated during that property change sees it set.
			skipPaymentScreenUpdated = true;
			model.CurrentPaymentItem = selected;
			skipPaymentScreenUpdated = false;
		}

		/// <summary>
		/// The selected payment type and its additional currency are applied under the current lock
		/// token.
		/// </summary>
		private void Events_PaymentTypeSelected(object sender, ModelEventArgs<PaymentTypeAndCurrency> modelEventArgs)
		{
			SetCurrentPaymentType(modelEventArgs.Model.PaymentType, modelEventArgs.Model.AdditionalCurrency, LockedObjectsToken, true);
		}
	}
}
