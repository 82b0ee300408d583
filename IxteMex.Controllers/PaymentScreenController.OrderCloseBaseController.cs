/*
 * Decides whether the order on the payment screen may be closed and paid, running a fixed chain of
 * checks that stops at the first one that fails. Most failures show a message and record a failure
 * reason on the current activity before returning false. On success the method hands back the
 * payment authorization and, when cash drawer mapping is on, the drawer to use through its out
 * parameters. Steps that can change the order receive the modelUpdate callback and call it with
 * null so the caller can refresh the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Cashdrawers;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Tillz;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Localization;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Arguments;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Model;
using Brarovo.Input.Processors;
using Brarovo.Telemetry;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController, IDisposable
	{
		internal abstract partial class OrderCloseBaseController : OperationsController
		{
			protected static bool CanCloseOrder(IPaymentScreenModel model, ICafeSession cafeSession, AutoServicePrintTimeOption printOption, Action<string> changeProgressBarMessage, IUser currentUser, ILockedObjectsToken token, out IAuthData canPayAuth, out ICashDrawer externalCashDrawer, Action<IBaseOrderEntity> modelUpdate, bool printFiscalChequeBeforePayment)
			{
				// Filled by CheckAvailableCloseFiscalizedOrderBeforePayment and used only to build
				// the error message naming the terminal to use instead.
				Guid? terminalId = null;
				// Out parameters must be set before any early return, so both start as null.
				// canPayAuth stays null unless the payment permission step is reached, and
				// externalCashDrawer stays null unless drawer mapping is in use.
				canPayAuth = null;
				externalCashDrawer = null;
				// Only a NEW order has its card discounts refreshed. The update runs through the
				// background runner so the progress message is shown, and Wait blocks until it
				// finishes.
				if (model.OrderBuilder.Status == OrderStatus.NEW)
				{
					try
					{
						if (Services.BraratroCard51.IsAvailable)
						{
							ServiceBackgroundRunner.From(changeProgressBarMessage).Run(delegate
							{
								Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(model.OrderBuilder).Wait();
							}, CommonUILocalResources.PleaseWait);
							// Drops the model's cached discounts so the checks below work with the
							// discounts the update produced.
							model.InvalidateAppliedDiscounts();
						}
					}
					catch (BrarovoException exception)
					{
						// Only BrarovoException is turned into a message here; other exception
						// types propagate to the caller.
						MessageBox.ShowError(exception.Message, null);
						BrarovoActivity.SetFailureReason(exception.Message);
						return false;
					}
				}
				// Padding items are skipped. Every other item's sum must already equal its
				// currency-specific rounding. For example, if the rounding turns 10.03 into 10.05,
				// an item of 10.03 stops the close.
				if (model.PaymentItems.Any((IPaymentItemModel pi) => pi.Kind.NotIn(PaymentKind.RoundingPadding, PaymentKind.VatPadding, PaymentKind.PricePadding) && pi.Sum != CurrencyHelper.CurrencySpecificMoneyRound(pi.Sum, false)))
				{
					MessageBox.ShowOk(CommonUILocalResources.MinimumDenominationViolation, CommonUILocalResources.Attention, false, null, null);
					BrarovoActivity.SetFailureReason(CommonUILocalResources.MinimumDenominationViolation);
					return false;
				}
				// When the cashless part alone covers the total, any cash entered would all be
				// returned as change, so the close is refused.
				if (model.CashlessSum == model.TotalSum && model.CashSum > 0m)
				{
					MessageBox.ShowOk(PaymentPageLocalResources.ChangeSumEqualToCashSumMessage, CommonUILocalResources.Attention, false, null, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.ChangeSumEqualToCashSumMessage);
					return false;
				}
				// Finds the first real payment item whose type is not available for selection and
				// that was not processed externally. Such a type may only be paid outside this
				// screen.
				IPaymentItemModel paymentItemModel = model.PaymentItems.FirstOrDefault((IPaymentItemModel p) => p.Kind.NotIn(PaymentKind.RoundingPadding, PaymentKind.VatPadding, PaymentKind.PricePadding) && !p.Type.IsAvailableForSelection() && !p.Item.IsProcessedExternally);
				string message;
				if (paymentItemModel != null)
				{
					message = string.Format(CommonUILocalResources.PaymentTypeCanProcessOnlyExternalFormat, paymentItemModel.Type.Name);
					MessageBox.ShowOk(message, CommonUILocalResources.Attention, false, null, null);
					BrarovoActivity.SetFailureReason(message);
					return false;
				}
				if (!CheckPaymentsAndEInvoiceCompatibility(model))
				{
					MessageBox.ShowWarning(PaymentPageLocalResources.WrongPaymentTypeAndEInvoceCombination, false, null, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.WrongPaymentTypeAndEInvoceCombination);
					return false;
				}
				if (!CheckPaymentTypeCombination(model))
				{
					MessageBox.ShowWarning(PaymentPageLocalResources.WrongPaymentTypeCombination, false, null, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.WrongPaymentTypeCombination);
					return false;
				}
				// For an e-invoice, when the licensed module with this code is active, exactly one
				// e-invoice handler must be set. Otherwise the close is refused.
				if ((model.Order.VatInvoiceParameters?.IsEInvoice ?? false) && ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101) && !ServiceFactory.Instance.VatInvoice.HasExactlyOneEInvoiceHandlerSet)
				{
					MessageBox.ShowWarning(PaymentPageLocalResources.UnableToRetrieveEInvoiceNumber, false, null, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.UnableToRetrieveEInvoiceNumber);
					return false;
				}
				// Creates default cheque info only when none exists, so a choice already made is
				// kept. This happens when sending is visible and the payments whose types print a
				// cheque sum to more than zero.
				if (model.IsChequeSendVisible && model.OrderBuilder.ChequeAdditionalInfo == null && model.PaymentItems.Where((IPaymentItemModel i) => i.Kind.NotIn(PaymentKind.RoundingPadding, PaymentKind.VatPadding, PaymentKind.PricePadding) && i.Type.PrintCheque).Sum((IPaymentItemModel i) => i.Sum) > 0m)
				{
					model.OrderBuilder.ChequeAdditionalInfo = new ChequeAdditionalInfo(true, null, null, null, null, false);
				}
				// On a delivery order, when the debt service is not configured but courier debt is
				// allowed, new debt-capable items are marked as waiter debt. This change stays on
				// the items even if a later check fails.
				if (model.IsDeliveryOrder && Services.PayInOut.IsDebtServiceConfigured(false) == RemotePaymentState.NotConfigured && Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed)
				{
					(from p in model.PaymentItems.Where((IPaymentItemModel p) => p.Kind.NotIn(PaymentKind.RoundingPadding, PaymentKind.VatPadding, PaymentKind.PricePadding)).Select((IPaymentItemModel p) => p.Item)
					where p.Status == PaymentItemStatus.New && p.IsCanDebt()
					select p).ForEach(delegate(IPaymentItem p)
					{
						p.IsWaiterDebt = true;
					});
				}
				if (!CheckEmployeeAuthOnCreditPaymentItemsIfNeed(model))
				{
					return false;
				}
				// An order linked to a reserve (non-empty ReserveId) needs CAN_EDIT_RESERVES. A
				// null auth result means the permission was refused.
				if (model.Order.ReserveId != Guid.Empty && ViewManager.MessageBox.ShowCheckPermission(Permission.CAN_EDIT_RESERVES, false, false, null) == null)
				{
					BrarovoActivity.SetFailureReason("CAN_EDIT_RESERVES - Check permission returned false");
					return false;
				}
				decimal? maximalChequeSum = Services.Config.CafeSetup.Instance.MaximalChequeSum;
				decimal minimalChequeSum = Services.Config.CafeSetup.Instance.MinimalChequeSum;
				// Example: with a maximum of 1000, a total of 1200 asks for EXCEED_CHECK_LIMIT.
				// With a minimum of 5, a total of 3 also asks. A negative total skips the minimum
				// test.
				if ((maximalChequeSum.HasValue && model.TotalSum > maximalChequeSum.GetValueOrDefault()) || ((model.TotalSum >= 0m) && (model.TotalSum < minimalChequeSum)))
				{
					IAuthData authData = ViewManager.MessageBox.ShowCheckPermission(Permission.EXCEED_CHECK_LIMIT, true, false, null);
					if (authData == null)
					{
						BrarovoActivity.SetFailureReason("EXCEED_CHECK_LIMIT - Check permission returned false");
						return false;
					}
					// The last argument is true when the limit crossed was the minimum rather than
					// the maximum.
					Services.FrontEvents.FireOrderLimitExceed(model.Order, authData.User, (model.TotalSum < minimalChequeSum));
				}
				// When prepays exceed the total, the method always returns false. When
				// fiscalization happens on the main terminal, it only informs the user and records
				// no failure reason. Otherwise it offers the prepay editor, and the user must
				// start the close again after editing.
				if (Services.Orders.IsPrepaySumExceedsTotalSum(model.Order, model.AppliedDiscounts, model.OrderPrices, model.OrderTaxes))
				{
					decimal prepayAndProcessedExternallyPaymentsSum = model.Order.GetPrepayAndProcessedExternallyPaymentsSum();
					string prepayMessage = string.Format(PaymentPageLocalResources.PrepaySumExceedsTotalSumAndSuggestionToEditPrepays, CurrencyHelper.MoneyToString(prepayAndProcessedExternallyPaymentsSum, true), CurrencyHelper.MoneyToString(model.TotalSum, true));
					if (Services.LocalDevices.FiscalizeOnMainTerminalInstead)
					{
						MessageBox.ShowOk(prepayMessage, PrepayLocalResources.PrepayTitle, false, null, null);
						return false;
					}
					if (MessageBox.ShowVariant1Variant2(prepayMessage, PrepayLocalResources.PrepayTitle, PaymentPageLocalResources.EditPrepaysButtonText, CommonUILocalResources.CANCEL))
					{
						Controllers.GetPaymentOperations().ShowPrepayPopup(model, token, modelUpdate, true);
					}
					BrarovoActivity.SetFailureReason(prepayMessage);
					return false;
				}
				// Any order already being processed in the cafe session blocks this close.
				if (Services.CafeSessions.HasAnyOrderOnProcessing())
				{
					MessageBox.ShowWarning(CashPageLocalResources.PaymentOrdersInProcessing, false, null, null);
					BrarovoActivity.SetFailureReason(CashPageLocalResources.PaymentOrdersInProcessing);
					return false;
				}
				// CardPaymentsValid is false when non-cash payments exceed the cheque sum.
				if (!model.CardPaymentsValid)
				{
					MessageBox.ShowError(PaymentPageLocalResources.NonCashPaymentIsMoreThanChequeSum, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.NonCashPaymentIsMoreThanChequeSum);
					return false;
				}
				if (!CheckPaymentsWithChange(model))
				{
					return false;
				}
				if (!CheckPaymentsAndProductCategoriesCompatibility(model))
				{
					return false;
				}
				if (!CheckCourierDebtIfNeed(model, currentUser, token))
				{
					return false;
				}
				// Paying before fiscalization needs a different permission than normal payment.
				// The granted auth is returned to the caller through canPayAuth.
				canPayAuth = MessageBox.ShowCheckPermission(printFiscalChequeBeforePayment ? Permission.CAN_FISCALIZE_ORDER_BEFORE_PAYMENT : Permission.CAN_AUTH_PAYMENT, false, false, null);
				if (canPayAuth == null)
				{
					BrarovoActivity.SetFailureReason(((!printFiscalChequeBeforePayment) ? "CAN_AUTH_PAYMENT" : "CAN_FISCALIZE_ORDER_BEFORE_PAYMENT") + " - Check permission returned false");
					return false;
				}
				// Guid.Empty means no failed payment was recorded. If the last payment failed on
				// another cash register, closing here needs CAN_AUTHORIZE_EMERGENCY_CANCEL.
				if (model.Order.CashRegisterIdPaymentFailed != Guid.Empty && model.Order.CashRegisterIdPaymentFailed != cafeSession.CashRegister.Id && MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL, string.Format(PaymentPageLocalResources.CheckPermissionToPayFailedOrderOnOtherCR, Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null)
				{
					BrarovoActivity.SetFailureReason("CAN_AUTHORIZE_EMERGENCY_CANCEL - Check permission returned false");
					return false;
				}
				// With mapping on, the drawer comes from the holder linked to this register and
				// user. If no holder is found, the close is refused.
				if (Services.CashDrawers.UseCashDrawersMapping)
				{
					ICashDrawerHolder cashDrawerHolder = GetCashDrawerHolder(model, cafeSession.CashRegister, currentUser);
					if (cashDrawerHolder == null)
					{
						message = string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, cafeSession.CashRegister);
						MessageBox.ShowError(message, null);
						BrarovoActivity.SetFailureReason(message);
						return false;
					}
					externalCashDrawer = cashDrawerHolder.CashDrawer;
				}
				// Checks that may edit the order, such as prepays or empty payments, refresh the
				// screen through modelUpdate(null).
				if (!CheckNonCombinablePrepays(model, token, delegate
				{
					modelUpdate(null);
				}))
				{
					return false;
				}
				if (!CheckDiscountPaymentItems(model))
				{
					return false;
				}
				if (!CheckPaymentLimits(model))
				{
					return false;
				}
				if (!CheckEmptyPayments(model, token, delegate
				{
					modelUpdate(null);
				}))
				{
					return false;
				}
				if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(model.Order, Controllers.GetOrderOperations().ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning, null))
				{
					return false;
				}
				// In whole-order mode, the close is refused only when both payment and payment
				// authorization are disabled.
				if (model.PaymentSplitMode == PaymentSplitMode.WholeOrder && !model.IsPaymentEnabled && !model.CanPayAuth)
				{
					MessageBox.ShowError(PaymentPageLocalResources.UnableToCloseOrder, null);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.UnableToCloseOrder);
					return false;
				}
				if (!GetReserveCancelCause(model, token))
				{
					return false;
				}
				if (!Services.Payment.CheckBonuses(model.Order, currentUser) && MessageBox.ShowCheckPermission(Permission.CAN_APPROVE_POINTS_ACCURAL, true, false, null) == null)
				{
					BrarovoActivity.SetFailureReason("CAN_APPROVE_POINTS_ACCURAL - Check permission returned false");
					return false;
				}
				Pair<bool, string> pair = Services.Payment.CheckStores(model.Order);
				if (!pair.First)
				{
					message = string.Format(PaymentPageLocalResources.CheckStoreErrorFormat, pair.Second);
					MessageBox.ShowError(message, null);
					BrarovoActivity.SetFailureReason(message);
					return false;
				}
				// Passes the cash sum and whether a rounding padding item exists.
				if (!CheckPurchases(model.CashSum, model.PaymentItems.Any((IPaymentItemModel p) => p.Kind == PaymentKind.RoundingPadding), cafeSession))
				{
					return false;
				}
				// Printing may happen here, before the order is billed below. The callback
				// refreshes the model afterwards.
				if (!PrintOrderOnPayIfNeeded(model, printOption, token, delegate
				{
					modelUpdate(null);
				}))
				{
					return false;
				}
				if (!Services.Orders.CheckAvailableCloseFiscalizedOrderBeforePayment(model.Order, out terminalId))
				{
					MessageBox.ShowError(Services.Orders.CreateUseTerminalErrorMessage(terminalId, CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment), null);
					BrarovoActivity.SetFailureReason(CashServerLocalResources.CannotCloseFiscalizedOrderNotFoundChequeBeforePayment);
					return false;
				}
				// Entries cancelled without confirmation are compared by current result sum,
				// leaving out round discounts, against their confirmed sum. A null confirmed sum
				// counts as a mismatch. Example: confirmed 12.00 and current 10.00 asks for
				// CAN_CANCEL_BILL. One grant breaks the loop, so it covers any remaining entries.
				if (model.Order.BillCancelledWithoutConfirmation)
				{
					foreach(IDishOrderEntryBuilder entry in Services.Orders.GetIncludedEntries(model.OrderBuilder).Where((IDishOrderEntryBuilder e) => e.BillCancelledWithoutConfirmation()))
					{
						decimal orderEntryResultSum = Services.Orders.GetOrderEntryResultSum(entry, model.Order, model.OrderPrices, model.AppliedDiscounts.Where((IAppliedDiscountItem d) => !d.IsRoundDiscount()).ToList(), model.OrderTaxes);
						decimal? confirmedResultSum = entry.ConfirmedResultSum;
						if (!(confirmedResultSum.GetValueOrDefault() == orderEntryResultSum && confirmedResultSum != null))
						{
							if (MessageBox.ShowCheckPermission(Permission.CAN_CANCEL_BILL, true, false, null) != null)
							{
								break;
							}
							BrarovoActivity.SetFailureReason("CAN_CANCEL_BILL - Check permission returned false");
							return false;
						}
					}
				}
				try
				{
					// Billing is done only for a NEW order and comes last, after every check has
					// passed. Negative results are allowed unless printing happens after payment.
					if (model.Order.Status == OrderStatus.NEW)
					{
						bool allowNegativeErr = printOption != AutoServicePrintTimeOption.AFTER_PAY;
						if (!Services.Orders.CheckStopListAndBillOrder(model.OrderBuilder, currentUser, ViewManager.PermissionChecker, ServiceBackgroundRunner.From(changeProgressBarMessage), cafeSession.CashRegister, model.AppliedDiscounts, model.OrderPrices, model.OrderTaxes, allowNegativeErr, token))
						{
							return false;
						}
						// Billing changes the order, so cached prices are dropped and the screen
						// is refreshed.
						model.InvalidateOrderPrices();
						modelUpdate(null);
					}
				}
				catch (BrarovoException exception)
				{
					MessageBox.ShowError(exception.Message, null);
					BrarovoActivity.SetFailureReason(exception.Message);
					return false;
				}
				// Every check passed. canPayAuth is non-null at this point.
				return true;
			}
		}
	}
}
