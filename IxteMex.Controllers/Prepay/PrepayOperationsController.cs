/*
 * Handles removing and returning an order's prepayments at the cash terminal.
 * CheckCanReturnAllPrepay groups an order's visible prepayments by cash register and checks each
 * one against storno support, its cafe session and the terminal where it was paid. It fills a
 * per-register list of return infos, asking CheckCanReturnPrepayOnCurrentTerminal whether each
 * return may happen here and whether it is fiscal. DeletePrepayInternal deletes one prepayment
 * through the order service and then refreshes the prepay model on the UI dispatcher.
 * CancelPaymentItemUntilSuccess retries a cancellation until it succeeds or the user gives up, and
 * then turns the item into an ordinary payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderSettlement;
using Brarovo.CashServer.Services.Data.PaymentItemTypes;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Processors;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Aop;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Prepay
{
    [PreferredHandler(typeof(IPrepayOperationsController))]
    [Descriptor(Description = nameof(PrepayLocalResources.PrepayControllerDescription),
         DisplayName = nameof(PrepayLocalResources.PrepayControllerName))]
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class PrepayOperationsController : OperationsController, IPrepayOperationsController
    {
        /// <summary>
        /// Deletes one prepayment with retry suggestions enabled, then refreshes the model and
        /// checks the encashment limit. A BrarovoException is shown to the user and logged, not
        /// rethrown, so the caller gets no signal of failure.
        /// </summary>
        public void DeletePrepayInternal(IBaseOrderBuilder orderBuilder, IPrepayModelBase prepayModel, ICafeSession cafeSession, IAuthData authData, ILockedObjectsToken token, IPaymentItem prepaymentItem, bool isPrepayReturnFiscal, bool prepaidInClosedCafeSession, decimal sum, ICashDrawer externalCashDrawer,
            ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, Action<string> changeProgressBarMessage = null)
        {
            // The prices are fetched before the try block, so a BrarovoException thrown here is
            // not caught and reaches the caller.
            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            try
            {
                Services.Orders.DeletePrepay(orderBuilder, cafeSession, prepaymentItem, authData, token, externalCashDrawer, changeProgressBarMessage, chequeAdditionalInfo, fiscalTags,
                    isCancellation, isPrepayReturnFiscal, prepaidInClosedCafeSession, orderPrices, ViewManager.CallerDeterminator, suggestRepeatOnError: true);

                //просим обновить оплаты по заказу
                if (prepayModel != null)
                {
                    // This step and the encashment check below run only when DeletePrepay returns
                    // without throwing, because both sit after it inside the try.
                    UiDispatcher.Execute(() =>
                                           {
                                              prepayModel.Update(false);
                                           });
                }
                Services.PaymentActions.CheckEncashmentSumReached(ViewManager.CallerDeterminator);
            }
            catch (BrarovoException exception)
            {
                // The error box goes through UiDispatcher, like the model refresh above.
                UiDispatcher.Execute(() => MessageBox.ShowOk(exception.Message, PrepayLocalResources.UndepositingCaption));
                Log.Error(exception);
            }
            // This line is written after success and after a caught BrarovoException alike, so
            // "completed" in the log does not mean the deletion succeeded.
            Log.DebugFormat("Prepay (id={0}, sum={1}) deletion for order #{2} ({3}) by user {4} ({5}) completed.", prepaymentItem.Id, sum, orderBuilder.Number, orderBuilder.Id, authData.User.Name, authData.User.Id);
        }

        /// <summary>
        /// Returns false when the return is refused or the user declines it. It sets
        /// isPrepayReturnFiscal to true only in the fiscal cases; otherwise the caller's value is
        /// left unchanged.
        /// </summary>
        public bool CheckCanReturnPrepayOnCurrentTerminal(IPaymentItem prepayItem, PrepayStatus prepayStatus, bool isDeliveryOrder, ref bool isPrepayReturnFiscal)
        {
            // Strict mode applies to delivery orders when config forbids prepaying and closing
            // them on different terminals. In that mode, any prepayment made outside this
            // terminal's active session is refused outright.
            var isStrictPrepayCheck = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var canReturnInClosedCS = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;

            // Payment types that print no cheque need no fiscal reversal, so they pass without a
            // dialog and without touching isPrepayReturnFiscal.
            if (!prepayItem.Type.PrintCheque)
            {
                return true;
            }

            switch (prepayStatus)
            {
                case PrepayStatus.PrepaidInClosedCafeSession:
                    if (isStrictPrepayCheck)
                    {
                        MessageBox.ShowOk(PrepayLocalResources.StrictPrepaidInClosedCafeSession, PrepayLocalResources.UndepositingCaption);
                        return false;
                    }

                    // This same setting governs both non-local cases. When it is on, the return is
                    // fiscal with no question asked; when it is off, the user confirms a
                    // non-fiscal return. Example: a non-delivery order prepaid in a closed session
                    // with the setting off gives true with the flag left false on OK, and false on
                    // Cancel.
                    if (canReturnInClosedCS)
                    {
                        isPrepayReturnFiscal = true;
                    }
                    else if (!MessageBox.ShowOkCancel(PrepayLocalResources.PrepaidInClosedCafeSession, PrepayLocalResources.UndepositingCaption))
                    {
                        return false;
                    }
                    break;
                case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                    if (isStrictPrepayCheck)
                    {
                        // The message names the register where the prepayment was made, by number
                        // and friendly name.
                        MessageBox.ShowOk(string.Format(PrepayLocalResources.StrictPrepaidInActiveCafeSessionOnAnotherTerminal, prepayItem.CashRegister.Number, prepayItem.CashRegister.FriendlyName), PrepayLocalResources.UndepositingCaption);
                        return false;
                    }

                    if (canReturnInClosedCS)
                    {
                        isPrepayReturnFiscal = true;
                    }
                    else if (!MessageBox.ShowOkCancel(string.Format(PrepayLocalResources.PrepaidInActiveCafeSessionOnAnotherTerminal, prepayItem.CashRegister.Number, prepayItem.CashRegister.FriendlyName), PrepayLocalResources.UndepositingCaption))
                    {
                        return false;
                    }
                    break;
                case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                    // A prepayment made in this terminal's open session is always returned
                    // fiscally, even in strict mode.
                    isPrepayReturnFiscal = true;
                    break;
                default:
                    // Any new PrepayStatus value needs its own case here, or this throws.
                    throw new UnsupportedEnumValueException<PrepayStatus>(prepayStatus);
            }

            return true;
        }

        /// <summary>
        /// Adds one entry per cash register that has visible prepayments and returns true. On the
        /// first blocking condition it shows a message and returns false, leaving in place any
        /// entries already added for earlier registers.
        /// </summary>
        public bool CheckCanReturnAllPrepay(IBaseOrder baseOrder, ref Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo)
        {
            if (baseOrder.GetPrepayItems().Any())
            {
                foreach (var x in baseOrder.GetPrepayDictionary().Where(item =>
                    item.Value.Any(i => i.IsVisibleInPrepayments())))
                {
                    // This check does not depend on the group, so when storno is unsupported the
                    // first group stops the whole method.
                    if (!Services.CashRegister.IsStornoSupported)
                    {
                        MessageBox.ShowOk(PrepayLocalResources.PrepayStornoNotSupportedByCashRegister, PrepayLocalResources.UndepositingCaption);
                        return false;
                    }
                    var cashRegister = x.Key;
                    // The fiscal decision is cached per (status, session) pair within one
                    // register, so the user is asked once per pair. For example, three
                    // cheque-printing prepayments from the same closed session produce one dialog
                    // and three infos with the same flag.
                    var statusInfos = new Dictionary<(PrepayStatus, ICafeSession cafeSession), bool>();
                    var returnPrePaymentInfos = new List<ReturnPrePaymentInfo>();
                    foreach (var prepayItem in x.Value.Where(i => i.IsVisibleInPrepayments()))
                    {
                        // With this setting on, any visible prepayment blocks the return.
                        if (Services.LocalDevices.FiscalizeOnMainTerminalInstead)
                        {
                            MessageBox.ShowOk(string.Format(PrepayLocalResources.StrictPrepaidInActiveCafeSessionOnAnotherTerminal, cashRegister.Number, cashRegister.FriendlyName), PrepayLocalResources.UndepositingCaption);
                            return false;
                        }

                        var (prepayStatus, cafeSession) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(prepayItem.SessionId, cashRegister);
                        // A null session means the prepayment cannot be deleted, whatever its
                        // status.
                        if (cafeSession == null)
                        {
                            MessageBox.ShowOk(PrepayLocalResources.CafeSessionIsClosed, PrepayLocalResources.UndepositingCaption);
                            return false;
                        }
                        if (prepayItem.Type.PrintCheque)
                        {
                            if (!statusInfos.ContainsKey((prepayStatus, cafeSession)))
                            {
                                bool isPrepayReturnFiscal = false;
                                if (!CheckCanReturnPrepayOnCurrentTerminal(prepayItem, prepayStatus, baseOrder is IDeliveryOrder, ref isPrepayReturnFiscal))
                                {
                                    return false;
                                }
                                statusInfos.Add((prepayStatus, cafeSession), isPrepayReturnFiscal);
                                returnPrePaymentInfos.Add(new ReturnPrePaymentInfo(cafeSession, prepayItem, isPrepayReturnFiscal, prepayStatus == PrepayStatus.PrepaidInClosedCafeSession));
                            }
                            else
                            {
                                // The cached decision is reused without a second dialog.
                                returnPrePaymentInfos.Add(new ReturnPrePaymentInfo(cafeSession, prepayItem, statusInfos[(prepayStatus, cafeSession)], prepayStatus == PrepayStatus.PrepaidInClosedCafeSession));
                            }
                        }
                        else
                        {
                            // Prepayments that print no cheque are never returned fiscally, but
                            // their status and session are still looked up and validated.
                            returnPrePaymentInfos.Add(new ReturnPrePaymentInfo(cafeSession, prepayItem, false, prepayStatus == PrepayStatus.PrepaidInClosedCafeSession));
                        }
                    }

                    if (returnPrePaymentInfos.Any())
                    {
                        // Dictionary.Add throws ArgumentException if the caller's dictionary
                        // already holds this register.
                        prePaymentItemsWithReturnInfo.Add(cashRegister, returnPrePaymentInfos);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Снимает предоплату, пока это не удастся.
        /// При отказе пользователя от снятия предоплаты, перемещает ее в оплаты и выходит.
        /// </summary>
        public void CancelPaymentItemUntilSuccess(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, ICafeSession cafeSession, ILockedObjectsToken token, IUser cashier, Action<string> changeProgressBarMessage, bool silentMode = false)
        {
            string error;
            bool retry;
            do
            {
                error = CancelPaymentItem(orderBuilder, paymentItem, cafeSession, token, cashier, changeProgressBarMessage);
                // A retry happens only when there is an error, silent mode is off and the dialog
                // result is true. In silent mode, a single failure goes straight to moving the
                // item.
                retry = error != null && !silentMode && UiDispatcher.Execute(
                        () => MessageBox.ShowVariant1Variant2(
                            string.Format(PrepayLocalResources.RetryCancelPrepayOnErrorOrMovePrepayToPaymentQuestion, paymentItem.Type.Name, error),
                            CommonUILocalResources.Warning,
                            PrepayLocalResources.RetryCancelPrepay,
                            PrepayLocalResources.MovePrepayToPayment));
            } while (retry);

            if (error == null)
            {
                return;
            }

            // The prepay flags are cleared before the item is added to Payments, so it becomes an
            // ordinary payment of the order.
            paymentItem.IsPreliminary = false;
            paymentItem.SetIsPrepay(false);
            orderBuilder.Payments.Add(paymentItem);
            // The failed-register marker is reset and the order is saved under the caller's lock
            // token.
            orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
            orderBuilder.ToBaseOrder().Save(token);
            Log.Warn($"Prepayment item {paymentItem} was moved to payments.");
        }

        /// <summary>
        /// Returns null on success or when nothing needs cancelling, and the message of a
        /// BrarovoException on failure. Any other exception propagates through
        /// CancelPaymentItemUntilSuccess to its caller.
        /// </summary>
        private string CancelPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, ICafeSession cafeSession, ILockedObjectsToken token, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // Items with status New are treated as never processed, so no cancellation is
            // attempted.
            if (paymentItem.Status.In(PaymentItemStatus.New, PaymentItemStatus.New))
            {
                Log.Info($"Payment item {paymentItem} status is {paymentItem.Status}. No need to unprocess.");
                return null;
            }
            try
            {
                paymentItem.Cancel(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
                Log.Info($"Payment item {paymentItem} cancelled.");
            }
            catch (BrarovoException e)
            {
                Log.Warn($"Payment item {paymentItem} cancelation failed.", e);
                return e.Message;
            }
            return null;
        }
    }
}
