/*
 * Removes a prepay from the order, with a fiscal return where required. It checks that the cafe
 * session the prepay was paid in is still open and still current on its register. It asks the
 * prepay operations whether the return is allowed on this terminal and whether it is fiscal. After
 * permission is granted it collects what the return needs: a cash drawer, enough cash, cheque
 * delivery details, refund tags and the cancellation choice. Only after every prompt succeeds does
 * it open the drawer and run DeletePrepayInternal under a progress bar with card-slide listening
 * paused; cancelling any prompt leaves the order unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Extensions;
using IxteMex.Localization.Resources;

using MvcEvents = IxteMex.Common.Ui.MvcFramework.Events;
using PaymentTypeExtensions = Brarovo.CashServer.Services.Extensions.PaymentTypeExtensions;
using CashServerCommonServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using TypeAndCurrency = Brarovo.CashServer.Services.Data.PaymentTypeAndCurrency;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common;
using IxteMex.Common;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;
using System.Reactive.Linq;
using IxteMex.Controllers.Core;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Controllers.Prepay {
	public partial class PrepayPopupController {
		/// <summary>
		/// Single throws unless exactly one prepay item of the order has the model's id.
		/// </summary>
		private void DeletePrepay(
            IPrepayItemModel prepayItemModel
        ) {
            var prepayItem = Model.Order.GetPrepayItems()
                .Single(p => p.Id == prepayItemModel.Id);

            // Only used to find the paying session; it is then replaced by that session's own
            // register.
            var cashRegister = prepayItemModel.CashRegister;
            var paymentTypePrintCheque = prepayItem.Type.PrintCheque;
            bool paymentItemIsFiscalizedExternally = prepayItem.IsFiscalizedExternally;
            var (prepayStatus, cafeSession) = Services.Orders
                .CheckPrepayStatusAndGetCafeSessionForDeleting(prepayItem.SessionId, cashRegister);
            if (cafeSession == null)
            {
                MessageBox.ShowOk(PrepayLocalResources.CafeSessionIsClosed, PrepayLocalResources.UndepositingCaption);
                return;
            }
            cashRegister = cafeSession.CashRegister;

            using (var cafeSessionGuard = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionGuard == null)
                {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return;
                }

                var newCafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession != newCafeSession)
                {
                    MessageBox.ShowError(string.Format(AdditionalOperationsLocalResources.CafeSessionIsClosedFormat, cafeSession.Number));
                    return;
                }

                var isPrepayReturnFiscal = false;
                // The check sets isPrepayReturnFiscal through the ref argument. A false result
                // ends the deletion here with nothing changed.
                if (!Controllers.GetPrepayOperations().CheckCanReturnPrepayOnCurrentTerminal(prepayItem, prepayStatus, Model.Order is IDeliveryOrder, ref isPrepayReturnFiscal))
                {
                    return;
                }

                // Null means permission was refused or the prompt was cancelled.
                var authData = MessageBox.ShowCheckPermission(Permission.CAN_REMOVE_PREPAY, Services.Config.RequirePrepayConfirmation);
                if (authData == null)
                    return;

                var paymentType = prepayItemModel.TypeAndCurrency;
                bool useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
                ICashDrawer externalCashDrawer = null;
                // A drawer is chosen only when the payment type opens a drawer and drawer mapping
                // is on. Closing the chooser aborts the deletion.
                if (paymentType.PaymentType.OpenCashDrawerOnPay && useCashDrawersMapping) {
                    var cashDrawerHolder = ViewManager.ChooseCashDrawer(
                        Services.CashDrawers.GetLinkedCashDrawers(cashRegister, authData.User), cashRegister);
                    if (cashDrawerHolder == null)
                        return;
                    externalCashDrawer = cashDrawerHolder.CashDrawer;
                }
                
                // Only fiscal returns of cash are checked. With mapping, the chosen drawer's
                // transaction sum is compared, otherwise the session's calculated book cash.
                // Example: a prepay of 500 against 300 available is refused with the matching
                // message.
                if (paymentType.PaymentType is ICashPaymentType && isPrepayReturnFiscal)
                {
                    var cash = useCashDrawersMapping
                        ? cafeSession.GetCashTransactionSum(externalCashDrawer?.Id)
                        : cafeSession.GetCalculatedBookCash();
                    if (prepayItemModel.Sum > cash) {
                        var errorText = useCashDrawersMapping
                            ? PrepayLocalResources.UnableUndepositNotEnoughCashDrawersMoney
                            : PrepayLocalResources.UnableUndepositNotEnoughCashRegistersMoney;
                        MessageBox.ShowOk(errorText, PrepayLocalResources.UndepositingCaption);
                        return;
                    }
                }

                // Дополнительная информация о чеке
                ChequeAdditionalInfo chequeAdditionalInfo = null;
                // Delivery details are asked for only when all of these hold: the register reports
                // an OFD version above 1.0 or supports cheque sending, the section does not just
                // print, the type prints cheques, the return is fiscal and the prepay was not
                // fiscalized externally. Cancelling the popup aborts.
                if ((cashRegister.IsOfdVersionHigher10 || cashRegister.IsChequeSendingSupported()) &&
                    Model.Order.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT && paymentTypePrintCheque && isPrepayReturnFiscal && !paymentItemIsFiscalizedExternally)
                {
                    chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(Model.Order.RestaurantSection.ChequeReceiveType,
                        Model.Order.RestaurantSection.ChequeReceiveDefaultEmail, Model.Order.GetChequeAdditionalInfo(prepayItem), false);
                    if (chequeAdditionalInfo == null)
                        return;
                }

                System.Collections.Generic.List<Brarovo.Data.FiscalTag> fiscalTags = null;
                // Registers with IsOfdVersionWebkassa set need refund tags from the form for a
                // fiscal return; a form without a value aborts.
                if (cafeSession.CashRegister.IsOfdVersionWebkassa && isPrepayReturnFiscal)
                {
                    var kzForm = ViewManager.ShowKzRefundForm();
                    if (!kzForm.HasValue)
                        return;

                    fiscalTags = kzForm.Value.ToFiscalTags();
                }

                // Short-circuiting means the cancellation chooser is shown only when every earlier
                // condition is true; otherwise a normal return is made.
                var isCancellation = cafeSession.CashRegister.IsCancellationSupported() && !paymentItemIsFiscalizedExternally && paymentTypePrintCheque
                                      && isPrepayReturnFiscal && ViewManager.ShowIsCancellationChooser(cafeSession);
                // The drawer opens before the deletion runs; this is the first step that acts on
                // the outside world.
                cashRegister.OpenDrawer(externalCashDrawer);
                var prepaySum = prepayItemModel.Sum;
                Services.PaymentActions.UnSubscribeToCardSlide();
                Log.Debug($"Prepay (id={prepayItemModel.Id}, sum={prepaySum}) deletion for order {Model.Order.ToLogString()} started");
                // The service is also told whether the prepay was made in an already closed cafe
                // session, taken from the status returned earlier.
                ViewManager.ExecuteWithProgressBar(changeMessage =>
                    Controllers.GetPrepayOperations().DeletePrepayInternal(
                        Model.Order,
                        Model,
                        cafeSession,
                        authData,
                        LockedObjectsToken,
                        prepayItem,
                        isPrepayReturnFiscal,
                        prepayStatus == PrepayStatus.PrepaidInClosedCafeSession,
                        prepaySum,
                        externalCashDrawer,
                        chequeAdditionalInfo,
                        fiscalTags,
                        isCancellation,
                        changeMessage), PrepayLocalResources.Undepositing);
                Services.PaymentActions.SubscribeToCardSlide(Model.Order);

                // With this setting the popup closes after the deletion.
                if (Services.Config.CloseWindowAfterPrepay)
                    ClosePopup(DialogResult.Ok);
            }
        }
    }
}
