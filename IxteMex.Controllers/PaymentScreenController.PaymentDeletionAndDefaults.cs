/*
 * Handles the payment screen's edits that remove or reshape what is already on an order: deleting
 * bonuses, ordinary payments and prepayments, redistributing split-by-price guest sums, opening
 * the preliminary payment popup for delivery orders, and choosing a default payment type. Prepay
 * deletion is the long path: it checks the cafe session, fiscal and permission rules, asks for
 * cash drawer and cheque details, then undeposits under a progress bar and reverses any guest VAT
 * invoice. Other payments are confirmed, removed from an external payment system first when they
 * are external, then removed from the model. Deletions that complete invalidate prices, refresh
 * and save the model with the lock token, and then notify that the payment screen changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Analytics;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Billing;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.DeliveryRestrictions;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.KLID8;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Menu;
using Brarovo.CashServer.Services.EntityBuilders.OrderItems;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Crypto;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Credentials;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.BirthdayDiscount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderItems;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
	{
		/// <summary>
		/// Does nothing for non-delivery orders; after the popup closes the model is rebuilt from
		/// the stored order whatever the user did in it.
		/// </summary>
		private void ShowPreliminaryPaymentPopup([NotNull] IPaymentItemModel paymentItem)
		{
			if (!model.IsDeliveryOrder)
			{
				Log.Debug("Skipping show preliminary edit view for non-delivery order.");
				return;
			}
			// Pending edits are written first so the delivery model created next reflects the
			// current order.
			model.DelayedSaver.FlushUnsavedChanges();
			using (var deliveryModel = paymentOperationsController.CreateDeliveryModel(model))
			{
				ViewManager.ShowPreliminaryPaymentPopup(deliveryModel,
					paymentItem?.Item,
					LockedObjectsToken,
					model.DeliveryAdditionalPaymentData,
					null,
					model.OrganizationDetailsInfo);
			}

			ModelUpdate(GetOrder(), false);
		}

		/// <summary>
		/// Asks for confirmation; on yes the bonus is removed from the order builder, the model is
		/// refreshed and then saved under the held locks.
		/// </summary>
		private void DeleteBonus([NotNull] IBonusItemModel bonus)
		{
			if (ViewManager.MessageBox.ShowYesNo(PaymentPageLocalResources.AreYouSureDeleteBonus, CommonUILocalResources.Warning))
			{
				Services.Payment.RemoveBonusItem(model.OrderBuilder, bonus.Item);
				Log.Debug($"Bonus Item '{bonus.Name}' type '{bonus.Item.GetType()}' was deleted manually.");
				ModelUpdate(null);
				model.Save(LockedObjectsToken);
			}
		}

		private void DeletePayment([NotNull] IPaymentItemModel itemInfo)
		{
			var paymentItem = itemInfo.Item;
			var paymentSum = paymentItem.Sum;

			// Both scopes stay active for the whole deletion; every early return leaves through
			// the using blocks and skips the final log, refresh and save.
			using (WithoutCardProcessing())
			using (SuspendExternalPaymentScreenEdit())
			{
				var orderBuilder = model.OrderBuilder;

				if (itemInfo.Kind == PaymentKind.Prepay)
				{
					// A guest payment with a detailed VAT invoice needs an extra OK; the warning
					// text depends on whether a split is active, and Cancel abandons the deletion.
					if (paymentItem.GuestId != null && orderBuilder.DetailedVatInvoiceInfo?.ContainsKey(paymentItem.GuestId.Value) == true)
					{
						if (model.CurrentSplitInfo == null && !Controller.MessageBox.ShowOkCancel(PaymentPageLocalResources.UnableToRemoveVatInvoiceOnRemovingPayment, CommonUILocalResources.Warning))
							return;

						if (model.CurrentSplitInfo != null && !Controller.MessageBox.ShowOkCancel(PaymentPageLocalResources.RemovingGuestPaymentWithVatInvoice, CommonUILocalResources.Warning))
							return;
					}

					var lastCashRegister = paymentItem.CashRegister;

					var shouldPrintCheque = paymentItem.Type.PrintCheque;
					var isFiscalizedExternally = paymentItem.IsFiscalizedExternally;
					// When fiscalization must happen on the main terminal, the prepay cannot be
					// undeposited here and only a message naming the last cash register is shown.
					if (Controller.Services.LocalDevices.FiscalizeOnMainTerminalInstead)
					{
						Controller.MessageBox.ShowOk(String.Format(PrepayLocalResources.StrictPrepaidInActiveCafeSessionOnAnotherTerminal, lastCashRegister.Number, lastCashRegister.FriendlyName),
						                              PrepayLocalResources.UndepositingCaption);
						return;
					}

					(var prepayStatus, var cafeSession) = Controller.Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, lastCashRegister);

					// A null session means the prepay's cafe session is closed, so nothing is
					// undeposited.
					if (cafeSession == null)
					{
						Controller.MessageBox.ShowOk(PrepayLocalResources.CafeSessionIsClosed, PrepayLocalResources.UndepositingCaption);
						return;
					}

					// From here on the session's own cash register replaces the payment's, and it
					// drives the drawer, cheque and OFD decisions below.
					lastCashRegister = cafeSession.CashRegister;
					using (var cafeSessionUse = Controller.Services.CafeSessions.TryUseCafeSession(lastCashRegister))
					{
						// Null means the session could not be taken for use; disposing the
						// returned object releases it.
						if (cafeSessionUse == null)
						{
							Controller.MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
							return;
						}

						// The found session must still be the current one for that register;
						// otherwise it was closed while the user waited.
						if (cafeSession != Controller.Services.CafeSessions[lastCashRegister])
						{
							Controller.MessageBox.ShowError(string.Format(AdditionalOperationsLocalResources.CafeSessionIsClosedFormat, cafeSession.Number));
							return;
						}

						// Не важно, запросит кассир права или нет - в любом случае необходимо заново проверить возможность удаления префиска
						// из-за того, что за время ожидания могли внести новую наличную оплату или операцию над из сменой
						var isPrepayReturnFiscal = false;
						// Besides deciding whether the return is allowed, this sets
						// isPrepayReturnFiscal through the ref argument, which later gates cash
						// limits, cheque info, cancellation and the Webkassa form.
						if (!Controller.Controllers.GetPrepayOperations().CheckCanReturnPrepayOnCurrentTerminal(paymentItem, prepayStatus, orderBuilder is IDeliveryOrder, ref isPrepayReturnFiscal))
							return;

						// Guest payments use the current user's credentials with no prompt; other
						// prepays need the CAN_REMOVE_PREPAY check, with confirmation as the
						// config requires. Null means the check failed or was cancelled.
						var authData = paymentItem.GuestId != null ?   
							Controller.Services.DataFactory.CreateAuthData(Controller.CurrentUser) :
							Controller.MessageBox.ShowCheckPermission(Permission.CAN_REMOVE_PREPAY, Controller.Services.Config.RequirePrepayConfirmation, true);
						if (authData == null)
							return;

						var useCashDrawersMapping = Controller.Services.CashDrawers.UseCashDrawersMapping;
						ICashDrawer externalCashDrawer = null;
						// A drawer is chosen only when the payment type opens one and drawer
						// mapping is on; otherwise externalCashDrawer stays null.
						if (paymentItem.Type.OpenCashDrawerOnPay && useCashDrawersMapping)
						{
							var chooseCashDrawer = ViewManager.ChooseCashDrawer(Controller.Services.CashDrawers.GetLinkedCashDrawers(lastCashRegister, authData.User), lastCashRegister);
							if (chooseCashDrawer == null)
								return;
							externalCashDrawer = chooseCashDrawer.CashDrawer;
						}

						// A fiscal cash return cannot exceed available cash: the chosen drawer's
						// transaction sum with mapping, else the session's calculated book cash.
						// Example: a 500 prepay against 300 available is refused with the matching
						// message.
						if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal)
						{
							var maxAvailableCashSum = useCashDrawersMapping ? cafeSession.GetCashTransactionSum(externalCashDrawer?.Id) : cafeSession.GetCalculatedBookCash();
							if (paymentSum > maxAvailableCashSum)
							{
								var notEnoughMoneyValidationMsg = useCashDrawersMapping ? PrepayLocalResources.UnableUndepositNotEnoughCashDrawersMoney : PrepayLocalResources.UnableUndepositNotEnoughCashRegistersMoney;
								Controller.MessageBox.ShowOk(notEnoughMoneyValidationMsg, PrepayLocalResources.UndepositingCaption);
								return;
							}
						}

						// Register is treated as OFD 1.1 when its OFD version is above 1.0 or it
						// supports cheque sending.
						var isOfd11 = lastCashRegister.IsOfdVersionHigher10 || lastCashRegister.IsChequeSendingSupported();

						ChequeAdditionalInfo chequeAdditionalInfo = null;
						// Buyer contact details are asked only for a fiscal, printed, not
						// externally fiscalized return on an OFD 1.1 register whose section does
						// not use plain printing; closing the popup aborts.
						if (isOfd11 && orderBuilder.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT && shouldPrintCheque && isPrepayReturnFiscal && isFiscalizedExternally == false)
						{
							chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(model.Order.RestaurantSection.ChequeReceiveType,
								model.Order.RestaurantSection.ChequeReceiveDefaultEmail,
								orderBuilder.GetChequeAdditionalInfo(paymentItem), false, false);
							if (chequeAdditionalInfo == null)
								return;
						}

						// The chooser is evaluated last in the chain, so it is shown only when the
						// register supports cancellation and the other conditions already hold.
						var isCancellation = cafeSession.CashRegister.IsCancellationSupported() && isFiscalizedExternally == false && shouldPrintCheque && isPrepayReturnFiscal && ViewManager.ShowIsCancellationChooser(cafeSession);

						// The drawer opens only after every prompt above has been passed.
						lastCashRegister.OpenDrawer(externalCashDrawer);

						Log.DebugFormat("Prepay (id={0}, sum={1}) deletion for order №{2} ({3}) started", paymentItem.Id, paymentSum, orderBuilder.Number, orderBuilder.Id);

						// Default Guid is only a placeholder; detailedVatInvoiceInfo is looked up
						// only when the payment has a guest.
						var guestId = paymentItem.GuestId ?? default(Guid);
						var detailedVatInvoiceInfo = paymentItem.GuestId != null ? orderBuilder.DetailedVatInvoiceInfo?.GetOrDefault(guestId) : null;
						// A storned invoice is prepared only for a guest with an invoice while a
						// split is active, passing each split item as a guest id and sum pair.
						var stornedDetailedVatInvoice = detailedVatInvoiceInfo != null && model.CurrentSplitInfo != null
							? OrderOperationsController.CreateStornedDetailedVatInvoice(orderBuilder,
								cafeSession,
								model.CurrentSplitInfo.Items.Select(x => (guestId: (Guid?)x.Guest.Id, sum: x.Sum)).ToArray(),
								guestId)
							: null;

						List<FiscalTag> fiscalTags = null;
						// Webkassa registers need refund form data for a fiscal return; cancelling
						// the form aborts, otherwise the data becomes fiscal tags for the
						// deletion.
						if (cafeSession.CashRegister.IsOfdVersionWebkassa && isPrepayReturnFiscal)
						{
							var kzRefundChequeInfoModelMaybe = ViewManager.ShowKzRefundForm();
							if (!kzRefundChequeInfoModelMaybe.HasValue) return;
							fiscalTags = kzRefundChequeInfoModelMaybe.Value.ToFiscalTags();
						}

						// The undeposit runs first; the VAT invoice storno follows only when the
						// guest had an invoice or a storned one was built.
						ViewManager.ExecuteWithProgressBar(changeMessage => {
							Controller.Controllers.GetPrepayOperations().DeletePrepayInternal(orderBuilder, null, cafeSession, authData, LockedObjectsToken, paymentItem, isPrepayReturnFiscal, prepayStatus == PrepayStatus.PrepaidInClosedCafeSession, paymentSum, externalCashDrawer, chequeAdditionalInfo, fiscalTags, isCancellation, changeMessage);

							if (stornedDetailedVatInvoice == null && detailedVatInvoiceInfo == null)
								return;

							OrderOperationsController.StornoDetailedVatInvoice(guestId, model.OrderBuilder, detailedVatInvoiceInfo, stornedDetailedVatInvoice, (paymentItem.Id, paymentSum), LockedObjectsToken, Log);
						}, PrepayLocalResources.Undepositing, false);
					}
				}
				else
				{
					// Problem and Proceed items always need confirmation and are removed under a
					// progress bar; other items with a zero sum are removed without asking.
					var text = string.Format(PaymentPageLocalResources.AreYouSureDeletePaymentFormat, itemInfo.Name, CurrencyHelper.MoneyToString(paymentSum));
					if (paymentItem.Status.In(PaymentItemStatus.Problem, PaymentItemStatus.Proceed, PaymentItemStatus.Proceed))
					{
						if (!ViewManager.MessageBox.ShowYesNo(text, PaymentPageLocalResources.AreYouSureDeletePaymentTitle))
						{
							return;
						}
						// An external payment must be removed from its payment system first;
						// failure stops the deletion here.
						if (!TryDeletePaymentAsExternal(paymentItem))
						{
							return;
						}
						ViewManager.ExecuteWithProgressBar(() => paymentOperationsController.RemovePaymentItemAsync(model, paymentItem, LockedObjectsToken),
						                                   CashPageLocalResources.DeletingPayments, null, false);
					}
					else if (paymentSum == decimal.Zero || ViewManager.MessageBox.ShowYesNo(text, PaymentPageLocalResources.AreYouSureDeletePaymentTitle))
					{
						if (!TryDeletePaymentAsExternal(paymentItem))
						{
							return;
						}
						paymentOperationsController.RemovePaymentItemAsync(model, paymentItem, LockedObjectsToken);
					}
					else
					{
						return;
					}
				}
			}

			// Reached only after a completed deletion; the model refresh suppresses the screen
			// update event so that it is raised once, after saving.
			Log.Debug($"Payment '{itemInfo.Name}' sum '{paymentSum}' kind '{itemInfo.Kind}' type '{paymentItem.Type.Name}' ({paymentItem.Type.Id}) was deleted manually.");
			model.InvalidateOrderPrices();
			ModelUpdateWithDisabledPaymentScreenUpdated();
			model.Save(LockedObjectsToken);
			NotifyPaymentScreenUpdated();
		}

		/// <summary>
		/// Non-external items always pass; external ones pass only when the external deletion
		/// succeeded.
		/// </summary>
		private bool TryDeletePaymentAsExternal(IPaymentItem paymentItem)
		{
			if (paymentItem is IExternalPaymentItem externalPaymentItem && !TryDeleteExternalPayment(externalPaymentItem))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Saves and flushes before calling the external system so it sees the current stored
		/// order. Exceptions other than Brarovo ones are not caught and skip the refresh below.
		/// </summary>
		private bool TryDeleteExternalPayment(IExternalPaymentItem externalPaymentItem)
		{
			if (externalPaymentItem == null)
			{
				throw new ArgumentNullException("externalPaymentItem");
			}
			if (Controller.CurrentUser == null)
			{
				throw new InvalidOperationException("CurrentUser must be not null.");
			}

			// Becomes false on any Brarovo exception; silent exceptions show no message. In both
			// cases the model is refreshed from the stored order.
			var isPro = true;
			// Register is resolved from the order before saving, and passed to the external
			// deletion call.
			var cashRegister = model.GetCashRegisterFor(model.Order.Id);
			model.Save(LockedObjectsToken);
			model.DelayedSaver.FlushUnsavedChanges();
			try
			{
				var order = GetOrder();
				ViewManager.ExecuteWithProgressBar(
					changeMessage =>
						Services.ApiExtensions.OnPaymentDeleting(order, LockedObjectsToken, externalPaymentItem,
							externalPaymentItem.PaymentSystem.Name, cashRegister, Controller.CurrentUser, changeMessage),
					CommonUILocalResources.PleaseWait, false);
			}
			catch (SilentBrarovoException)
			{
				isPro = false;
			}
			catch (BrarovoException ex)
			{
				Controller.MessageBox.ShowError(ex.Message);
				isPro = false;
			}

			// Runs on success and on handled failure, so the screen shows what the external system
			// left in the stored order.
			model.InvalidateOrderPrices();
			ModelUpdate(GetOrder(), true);
			return isPro;
		}

		private void ModelUpdateWithDisabledPaymentScreenUpdated()
		{
			// Flag is raised only around this ModelUpdate call and cleared right after.
			skipPaymentScreenUpdated = true;
			ModelUpdate();
			skipPaymentScreenUpdated = false;
		}

		/// <summary>
		/// Moves sums between guests of a split-by-price split on the UI thread; the changed
		/// guests' total must stay the same. Example: A 300 and B 200 becoming 250 and 250 keeps
		/// 500 and is applied; A alone going 300 to 400 throws.
		/// </summary>
		private void UpdatePaymentSplitGuestSums([NotNull] IReadOnlyCollection<(Guid GuestId, decimal Sum)> guestsToChange)
		{
			if (guestsToChange == null)
				throw new ArgumentNullException(nameof(guestsToChange));

			UiDispatcher.VerifyAccess();

			if (model.PaymentSplitMode != PaymentSplitMode.SplitByPrice)
				throw new InvalidOperationException($"Cannot update guests sums in {nameof(PaymentSplitMode)}.{model.PaymentSplitMode}.");

			decimal sumBefore = 0;
			decimal sumAfter = 0;
			var updated = false;

			// Each requested guest is paired with its split entry; the lambda counts the totals as
			// a side effect, and ToList runs it for every guest before any sum is applied, so
			// invalid input changes nothing.
			var infos = guestsToChange
			            .LeftOuterJoin(model.CurrentSplitInfo.Items.Cast<ISplitByPriceInfo>(), guestToChange => guestToChange.GuestId, splitInfo => splitInfo.Guest.Id)
			            .Select(pair =>
			                    {
				                    if (!pair.Second.HasValue)
					                    throw new ArgumentOutOfRangeException(nameof(guestsToChange), pair.First.GuestId, "Guest's id doesn't contain in current split info.");
				                    if (pair.First.Sum < 0)
					                    throw new ArgumentOutOfRangeException(nameof(guestsToChange), pair.First.Sum, "Guest's sum must be greater than or equal to 0.");

				                    if (pair.Second.Value.Sum != pair.First.Sum)
					                    updated = true;

				                    sumBefore += pair.Second.Value.Sum;
				                    sumAfter += pair.First.Sum;

				                    return (splitInfo: pair.Second.Value, newSum: pair.First.Sum);
			                    })
			            .ToList();

			if (sumBefore != sumAfter)
				throw new ArgumentException($"Sum of the new result sums ({sumAfter}) of the specified guests to change must be equal to " +
				                            $"sum of the old result sums ({sumBefore}) of the specified guests to change.");

			// Sums are written, keeping each entry's manual flag, and the screen notified only
			// when at least one sum actually differs.
			if (updated)
			{
				infos.ForEach(tuple => tuple.splitInfo.SetSum(tuple.newSum, tuple.splitInfo.IsSpecifiedManually));
				NotifyPaymentScreenUpdated();
			}
		}

		private void EditPaymentItem([CanBeNull] IPaymentItemBaseModel item)
		{
			// Items that are null or not editable are ignored; of the rest only preliminary
			// payments open a popup.
			if (item == null || !item.AllowEdit)
				return;

			if (item is IPaymentItemModel paymentItem && paymentItem.Kind == PaymentKind.Preliminary)
			{
				ShowPreliminaryPaymentPopup(paymentItem);
			}
		}

		private void InitDefaultPaymentType(ILockedObjectsToken token, IPaymentType initialPaymentType = null)
		{
			// Skipped after disposal and when the order must continue a payment that failed on the
			// cash register.
			if (Disposed || model.Order.NeedToContinuePaymentAfterFailOnCashRegister())
				return;

			var paymentType = TryGetDefaultSelectedPaymentType(model, initialPaymentType);
			if (paymentType == null)
				return;

			SetCurrentPaymentType(paymentType, null, token, false);
		}

		/// <summary>
		/// The type the caller names; otherwise the group's default payment type, as the prepay popup and
		/// the return screen take it (null when neither is set).
		/// </summary>
		private static IPaymentType TryGetDefaultSelectedPaymentType(IPaymentScreenModel model, IPaymentType initialPaymentType)
		{
			return initialPaymentType ?? Services.Config.Group.Current.DefaultPaymentType;
		}

		/// <summary>
		/// Externally processed payment items cannot be selected on the screen.
		/// </summary>
		private static bool PaymentCanBeSelected([NotNull] IPaymentItemModel paymentItem)
		{
			return !paymentItem.Item.IsProcessedExternally;
		}

		/// <summary>
		/// True when payments exist, nothing remains to pay and change does not exceed cash paid.
		/// Example: remaining -50, change 50, cash 100 gives true; change 150 with cash 100 gives
		/// false.
		/// </summary>
		private bool ZeroRemainingSumWithChange()
		{
			return model.HasPayments && model.RemainingSum <= 0 && model.ChangeSum <= model.CashSum;
		}

		/// <summary>
		/// Initializes a new payment item by its type; the first matching check wins, so an item
		/// implementing several interfaces takes the earliest branch.
		/// </summary>
		private bool PerformInitPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, IPaymentInitializationController paymentInitializer)
		{
			if (paymentItem is IWriteoffPaymentItem writeoffPaymentItem)
				return paymentInitializer.InitializeWriteoffPaymentItem(writeoffPaymentItem, orderBuilder);

			if (paymentItem is ICreditPaymentItem creditPaymentItem)
				return paymentInitializer.InitializeCreditPaymentItem(creditPaymentItem, model.DeliveryAdditionalPaymentData, orderBuilder);

			if (paymentItem is IVoucherPaymentItem voucherPaymentItem)
				return paymentInitializer.InitializeVoucherPaymentItem(voucherPaymentItem, orderBuilder);

			if (paymentItem is IBraratroCard51PaymentItem braratroCard51PaymentItem)
				return paymentInitializer.InitializeBraratroCard51PaymentItem(braratroCard51PaymentItem, orderBuilder);

			if (paymentItem is IExternalPaymentItem externalPaymentItem)
			{
				// External items get pending changes flushed first, since they are initialized
				// against the stored order.
				model.DelayedSaver.FlushUnsavedChanges();
				return paymentInitializer.InitializeExternalPaymentItem(externalPaymentItem, model.Order);
			}

			// Any other item succeeds when the before-payment-added notification reports no
			// errors.
			return !NotifyBeforePaymentAddedHasErrors(paymentItem, orderBuilder);
		}
	}
}
