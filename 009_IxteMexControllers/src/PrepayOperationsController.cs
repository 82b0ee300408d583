/*
 * Decides whether the prepayments of an order may be returned and whether each return is fiscal.
 * CheckCanReturnAllPrepay walks the order's prepays grouped by cash register. For each visible
 * item it asks the orders service for a status and cafe session, then calls
 * CheckCanReturnPrepayOnCurrentTerminal once for each status-and-session key it has not yet seen.
 * That check reads configuration and may show message boxes. Any refusal or cancel returns false
 * at once. Results go into the caller's dictionary keyed by register; on false, entries already
 * added for earlier registers stay there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PrintChequeTemplate;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Search;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Printing;
using Brarovo.Framework.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Administration.CardReaderConfigurationPage;
using IxteMex.Common.MVCFramework.ModelInterfaces.Core;
using IxteMex.Common.MVCFramework.ModelInterfaces.OrderDetails.Payments;
using IxteMex.Common.MVCFramework.ModelInterfaces.OrderModificationDetails.Payments;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Attributes;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ControlsFactory = IxteMex.Common.MVCFramework.ControlsFactory;
using Events = IxteMex.Common.MVCFramework.Events;
using ModelEventArgs = IxteMex.Common.MVCFramework.ModelEventArgs;
using ModelState = IxteMex.Common.MVCFramework.ModelState;
using UiConstants = IxteMex.Common.UiConstants;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер операций с предоплатой.
    /// </summary>
    internal sealed class PrepayOperationsController : OperationsController, IPrepayOperationsController
    {
        /// <summary>
        /// Returns false when the return must not go ahead and true otherwise. isPrepayReturnFiscal
        /// is only ever set to true here, never reset, so the caller must clear it before each
        /// call.
        /// </summary>
        public bool CheckCanReturnPrepayOnCurrentTerminal(IPaymentItem prepayItem, Pair<PrepayStatus, ICafeSession> statusAndSession, bool isDeliveryOrder, ref bool isPrepayReturnFiscal)
        {
            // When the payment type prints no cheque, every supported status passes with no prompt
            // and the fiscal flag untouched.
            var printCheck = prepayItem.Type.PrintCheque;
            var cafeSession = statusAndSession.Second;
            // A missing session blocks the return before the status is examined, even if the
            // status is unsupported.
            if (cafeSession == null)
            {
                MessageBox.ShowOk(PrepayLocalResources.CannotAddOrDeletePrepayBecauseCafeSessionIsClosed,
                PrepayLocalResources.UndepositingCaption);
                return false;
            }
            // The register holding the session; only its number and friendly name are used, in the
            // active-session messages.
            var terminal = cafeSession.CashRegister;
            // Strict mode applies only to delivery orders when configuration forbids prepaying and
            // closing them on different terminals. For example, a delivery order with that setting
            // false gives true; any non-delivery order gives false.
            var canPrepayBeReturnedOnlyInCafeSessionAtCurrentTerminal = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            switch (statusAndSession.First)
            {
                // A cheque prepay from a closed session is refused outright in strict mode.
                // Otherwise the return is fiscal without asking if the cafe setup allows returns
                // in another session. If not, the user must confirm: OK continues with a
                // non-fiscal return, Cancel refuses.
                case PrepayStatus.IsRegisteredInClosedCafeSession:
                    if (printCheck)
                    {
                        if (canPrepayBeReturnedOnlyInCafeSessionAtCurrentTerminal)
                        {
                            MessageBox.ShowOk(PrepayLocalResources.StrictPrepaidInClosedCafeSession,
                                                PrepayLocalResources.UndepositingCaption);
                            return false;
                        }

                        if (Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                        }
                        else if (!MessageBox.ShowOkCancel(PrepayLocalResources.PrepaidInClosedCafeSession,
                            PrepayLocalResources.UndepositingCaption))
                        {
                            return false;
                        }
                    }
                    break;
                // The same three outcomes as for a closed session, but the messages name the other
                // register that holds the active session.
                case PrepayStatus.IsRegisteredInActiveCafeSession:
                    if (printCheck)
                    {
                        if (canPrepayBeReturnedOnlyInCafeSessionAtCurrentTerminal)
                        {
                            MessageBox.ShowOk(String.Format(PrepayLocalResources.StrictPrepaidInActiveCafeSessionOnAnotherTerminal,
                                                            terminal.Number, terminal.FriendlyName),
                                                            PrepayLocalResources.UndepositingCaption);
                            return false;
                        }
                        
                        if (Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                        }
                        else if (!MessageBox.ShowOkCancel(String.Format(PrepayLocalResources.PrepaidInActiveCafeSessionOnAnotherTerminal,
                                                            terminal.Number, terminal.FriendlyName),
                                                            PrepayLocalResources.UndepositingCaption))
                        {
                            return false;
                        }
                    }
                    break;
                // A prepay made in the current active session has no restriction; it is fiscal
                // whenever its type prints a cheque.
                case PrepayStatus.IsRegisteredInCurrentActiveSession:
                    if (printCheck)
                    {
                        isPrepayReturnFiscal = true;
                    }
                    break;
                // An unknown status throws rather than returning false, so the caller sees an
                // exception, not a refusal.
                default:
                    throw new NotSupportedException(string.Format("Prepay status {0} is not supported", statusAndSession.First));
            }
            return true;
        }

        public bool CheckCanReturnAllPrepay(IBaseOrder baseOrder, bool isDeliveryOrder, ref Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo)
        {
            // An order with no prepay items returns true and leaves the dictionary untouched.
            if (baseOrder.GetPrepayItems().Any())
            {
                // Only registers with at least one prepay visible in prepayments are processed,
                // and the inner loop skips hidden items in the same way.
                foreach (var prepayKey in baseOrder.GetPrepayDictionary().Where(item => item.Value.Any(i => i.IsVisibleInPrepayments())))
                {
                    var terminal = prepayKey.Key;
                    // A new cache is made for each register, so a repeated key only saves a prompt
                    // within one register's prepays.
                    var returnPrepaymentByStatus = new Dictionary<Pair<PrepayStatus, ICafeSession>, bool>();
                    var paymentItemsToReturn = new List<ReturnPrePaymentInfo>();
                    //Для каждой предоплаты определяем статус и можно или нельзя возвратить предоплату
                    foreach (var prepay in prepayKey.Value.Where(i => i.IsVisibleInPrepayments()))
                    {
                        // Reset for each prepay because the check can only set this flag to true.
                        var isPrepayReturnFiscal = false;
                        var statusAndSession = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(prepay.SessionId, terminal);
                        var cafeSession = statusAndSession.Second;
                        // A missing session for any single prepay aborts the whole operation with
                        // a message.
                        if (cafeSession == null)
                        {
                             MessageBox.ShowOk(PrepayLocalResources.CannotAddOrDeletePrepayBecauseCafeSessionIsClosed,
                                PrepayLocalResources.UndepositingCaption);
                            return false;
                        }
                        //Чтобы не показывать пользователю несколько вопросов по возвращению предоплат с одним и тем же статусом в одной и той же смене, запоминаем ответ и признак фискальности возврата.
                        if (!returnPrepaymentByStatus.ContainsKey(statusAndSession))
                        {
                            // The check is reached through Controllers.GetPrepayOperations()
                            // rather than called directly on this instance. A refusal or cancel
                            // here stops everything.
                            if (!Controllers.GetPrepayOperations().CheckCanReturnPrepayOnCurrentTerminal(prepay, statusAndSession, isDeliveryOrder, ref isPrepayReturnFiscal))
                            {
                                return false;
                            }
                            returnPrepaymentByStatus.Add(statusAndSession, isPrepayReturnFiscal);
                            // The last argument marks prepays registered in a closed cafe session;
                            // the fiscal flag is the one the check just produced.
                            paymentItemsToReturn.Add(new ReturnPrePaymentInfo(cafeSession, prepay, isPrepayReturnFiscal, statusAndSession.First == PrepayStatus.IsRegisteredInClosedCafeSession));
                        }
                        else
                        {
                            // A repeated key reuses the stored fiscal flag, defaulting to false.
                            // For example, two cheque prepays from the same closed session prompt
                            // once, and the second gets the first's answer.
                            paymentItemsToReturn.Add(new ReturnPrePaymentInfo(cafeSession, prepay, returnPrepaymentByStatus.TryGetValue(statusAndSession).GetValueOrDefault(false), statusAndSession.First == PrepayStatus.IsRegisteredInClosedCafeSession));
                        }
                    }
                    if (paymentItemsToReturn.Any())
                    {
                        // Dictionary.Add throws if the caller's dictionary already holds this
                        // register, so it must not contain these keys beforehand.
                        prePaymentItemsWithReturnInfo.Add(terminal, paymentItemsToReturn);
                    }
                }
            }
            // Reached only after every visible prepay of every register passed its check.
            return true;
        }

    }
}
