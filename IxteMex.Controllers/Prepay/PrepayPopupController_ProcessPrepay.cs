/*
 * Holds the deposit side of the prepay popup: checks on whether a payment may become a prepay,
 * choice of the register, the interactive flow in AddPrepayImpl and the server work in the private
 * AddPrepay overload. The parameterless AddPrepay builds an item from the numpad and hands it to
 * AddPrepayImpl. Both AddPrepayImpl and ProcessItem run the private overload under a progress bar.
 * It processes the prepay on the server, computes prices, discounts and taxes for the order,
 * records the prepay, refreshes the model on the UI dispatcher and prints cash memos. On a Brarovo
 * exception it cancels the item, and callers clear the failed-register marker and save only on
 * success.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Localization.Resources;
using System.Reactive.Subjects;
using System.Linq;

using CashServerCommonServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using Brarovo.Common.Localization;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Prepay
{
    public partial class PrepayPopupController
    {
        /// <summary>
        /// Base rule used by ProcessItem: only external items that were already processed
        /// externally may be processed. Overrides can widen or narrow this.
        /// </summary>
        protected virtual void ValidateCanProcessItem(IPaymentItem paymentItem)
        {
            if (!paymentItem.IsExternal)
                throw new InvalidOperationException("Cannot process not external payment item.");
            if (!paymentItem.IsProcessedExternally)
                throw new InvalidOperationException("Cannot process external payment item that is not processed externally.");
        }

        /// <summary>
        /// Uses the register mapped to the order type when the fiscal group override is ORDER_TYPE
        /// and the order has a type. Otherwise it uses the local default register.
        /// </summary>
        protected ICashRegister GetCashRegisterToProcess()
        {
            var orderType = Model.Order.OrderType;
            var fiscalGroupOverride = Services.Config.Group.Current.AllowFiscalGroupOverride;

            if (fiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && orderType != null)
            {
                return Services.Config.Group.Current.GetCashRegisterByOrderType(orderType);
            }

            return Services.LocalDevices.DefaultCashRegister;
        }

        /// <summary>
        /// A positive change needs exactly one item whose type can display change. Example: change
        /// 50 with two such items shows the more-than-one warning and returns false; with no such
        /// item it shows the none-allowed warning. A zero change always passes.
        /// </summary>
        protected bool CheckPaymentsWithChange(decimal changeSum)
        {
            var countPaymentsWithChange = Model.Items.Count(p => p.TypeAndCurrency.PaymentType.CanDisplayChange);
            if (changeSum > decimal.Zero && countPaymentsWithChange != 1)
            {
                MessageBox.ShowWarning(countPaymentsWithChange == 0
                    ? PaymentPageLocalResources.NoPaymentsWithAllowedChange
                    : PaymentPageLocalResources.MoreThanOnePaymentsWithChange);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zero here, so all change logic in ProcessItem stays inactive unless a derived controller
        /// overrides these.
        /// </summary>
        protected virtual decimal GetChangeSum() => decimal.Zero;
        protected virtual decimal GetCurrentItemChangeSum() => decimal.Zero;

        /// <summary>
        /// Makes sure that, on a register with an OFD version above 1.0, all non-discount items
        /// agree with the current type on printing cheques. The register is the field or the
        /// default, replaced by the order-type mapping under ORDER_TYPE. The check is skipped for
        /// an empty list or no register. Example: the current type prints cheques and an existing
        /// card item does not, so a warning is shown and false is returned. With no current type,
        /// any printing item is rejected.
        /// </summary>
        protected virtual bool CheckCanProcessPrepay()
        {
            var cashRegister = (this.cashRegister ?? Services.LocalDevices.DefaultCashRegister);
            if(Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && Model.Order.OrderType != null)
            {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(Model.Order.OrderType);
            }

            if (Model.Items.Count == 0 || cashRegister == null || !cashRegister.IsOfdVersionHigher10)
                return true;

            var shouldPrintCheque = Model.CurrentPaymentTypeAndCurrency != null && Model.CurrentPaymentTypeAndCurrency.PaymentType.PrintCheque;
            var paymentItems = Model.Items.Where(p => !p.TypeAndCurrency.PaymentType.IsDiscount()).ToArray();
            if (shouldPrintCheque && paymentItems.Any(pi => !pi.TypeAndCurrency.PaymentType.PrintCheque) ||
                !shouldPrintCheque && paymentItems.Any(pi => pi.TypeAndCurrency.PaymentType.PrintCheque))
            {
                MessageBox.ShowWarning(PaymentPageLocalResources.WrongPaymentTypeCombination);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a selected type. A null item from CreatePaymentItem silently ends the action;
        /// otherwise the item is marked as a prepay before the shared flow runs.
        /// </summary>
        protected override void AddPrepay()
        {
            if (Model.CurrentPaymentTypeAndCurrency == null)
                throw new InvalidOperationException("CurrentPaymentTypeAndCurrency cannot be null.");
            if (!CheckCanProcessPrepay())
                return;

            var paymentItem = CreatePaymentItem(Model.CurrentPaymentTypeAndCurrency, Model.Numpad.DecimalValue,
                PaymentCreationPath.Prepay);
            if (paymentItem == null)
                return;

            paymentItem.SetIsPrepay(true);
            AddPrepayImpl(paymentItem);
        }

        /// <summary>
        /// Returns true only when the deposit itself succeeded. Every cancelled prompt or missing
        /// register or session returns false. Auth data passed in skips the permission prompt.
        /// </summary>
        protected bool AddPrepayImpl(IPaymentItem paymentItem, IAuthData authData = null)
        {
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));

            var paymentType = paymentItem.Type;
            var cashRegister = GetLocalCashRegister();
            if (cashRegister == null)
                return false;

            using (var cafeSessionGuard = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionGuard == null)
                {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return false;
                }

                if (authData == null)
                    authData = MessageBox.ShowCheckPermission(Permission.CAN_PROCESS_PREPAY, Services.Config.RequirePrepayConfirmation);
                if (authData == null)
                    return false;

                // If the order's last prepay failed on a different register, an extra
                // emergency-cancel permission is required; Guid.Empty means no failure is
                // recorded.
                if (Model.Order.CashRegisterIdPrepayFailed != Guid.Empty &&
                    Model.Order.CashRegisterIdPrepayFailed != cashRegister.Id &&
                    MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL,
                        string.Format(PrepayLocalResources.CheckPermissionToPrepayFailedOrderOnOtherCR,
                            Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL.GetLocalName())) == null)
                {
                    return false;
                }

                ICashDrawer externalCashDrawer = null;
                // The drawer is opened here, before the cheque, taxation and deposit steps. With
                // mapping the user picks the drawer, and closing the chooser returns false.
                if (paymentType.OpenCashDrawerOnPay)
                {
                    if (Services.CashDrawers.UseCashDrawersMapping)
                    {
                        var cashDrawerHolder = ViewManager.ChooseCashDrawer(
                            Services.CashDrawers.GetLinkedCashDrawers(cashRegister, authData.User), cashRegister);
                        if (cashDrawerHolder == null)
                            return false;
                        externalCashDrawer = cashDrawerHolder.CashDrawer;
                    }
                    cashRegister.OpenDrawer(externalCashDrawer);
                }

                //показ Дополнительной информация о чеке, если хотим его напечатать
                ChequeAdditionalInfo chequeAdditionalInfo = null;
                //if not OFD 1.1 and not "2.0 with cheque sending", don't ask for the additional information
                if (cashRegister.IsOfdVersionHigher10 || cashRegister.IsChequeSendingSupported())
                {
                    // The popup is shown only when the section does not just print and the type
                    // prints cheques. The last argument tells it whether the register is virtual,
                    // and cancelling aborts.
                    if (Model.Order.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT && paymentItem.Type.PrintCheque)
                    {
                        chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(Model.Order.RestaurantSection.ChequeReceiveType, Model.Order.RestaurantSection.ChequeReceiveDefaultEmail,
                            Model.Order.GetChequeAdditionalInfo(paymentItem), cashRegister.IsVirtual());
                        if (chequeAdditionalInfo == null)
                            return false;
                    }
                }

                if (paymentItem.TaxationSystem == null)
                {
                    // A missing taxation system must be set before the deposit; if it cannot be
                    // set, the flow stops.
                    if (!SetTaxationSystemForPrepay(paymentItem))
                        return false;
                }

                var cafeSession = Services.CafeSessions[cashRegister];
                // shouldPrintCashMemoCheque is the user's choice, while mustPrintCashMemoCheque
                // decides whether a memo may be printed at all. AddPrepay combines both.
                var shouldPrintCashMemoCheque = Model.ShouldPrintCheque;
                var mustPrintCashMemoCheque = MustPrintCashMemoCheque(paymentItem);

                Services.PaymentActions.UnSubscribeToCardSlide();
                Log.Debug(
                    $"Addition of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {Model.Order.ToLogString()}...");

                // Captured before the work starts so the deposit uses the details shown at this
                // moment.
                var organizationDetails = Model.OrganizationDetailsInfo;
                bool success;
                using (var messages = new Subject<string>())
                {
                    //Предоставляется возможность параллельно изменять сообщение в процессе выполнения
                    success = ViewManager.ExecuteWithProgressBar(
                        () =>
                        AddPrepay(cafeSession, paymentItem, authData, mustPrintCashMemoCheque,
                            shouldPrintCashMemoCheque,
                            externalCashDrawer, changeProgressBarMessage: messages.OnNext,
                            chequeAdditionalInfo: chequeAdditionalInfo,
                            organizationDetails: organizationDetails),
                        PrepayLocalResources.Depositing,
                        //перекрывает сообщения со старта, но нам они не нужны
                        messages: messages
                    );

                    // Only a successful deposit clears the failed-register marker and saves the
                    // order.
                    if (success)
                    {
                        Model.Order.CashRegisterIdPrepayFailed = Guid.Empty;
                        Model.Order.ToBaseOrder().Save(LockedObjectsToken);
                    }
                }
                // The type selection and card-slide listening are reset whether or not the deposit
                // succeeded.
                ResetPaymentType();

                Services.PaymentActions.SubscribeToCardSlide(Model.Order);

                // With this setting the popup closes after any attempt that reached the deposit,
                // even one that failed.
                if (Services.Config.CloseWindowAfterPrepay)
                    ClosePopup(DialogResult.Ok);

                return success;
            }
        }

        /// <summary>
        /// For a prepay model, true when the item covers the whole initial sum. The item's currency
        /// sum is compared when it has currency info, otherwise its plain sum. Example: initial
        /// 1000, item of 1000 gives true, item of 600 gives false. If the initial sum is null, the
        /// nullable comparison is false. For a preliminary payment model, true only when there is
        /// no initial sum; any other model gives false.
        /// </summary>
        private bool MustPrintCashMemoCheque(IPaymentItem paymentItem)
        {
            if (Model is IPrepayModel)
                return Model.InitialSum != null && paymentItem.CurrencyInfo != null &&
                       paymentItem.CurrencyInfo.Sum == Model.InitialSum.Value ||
                       paymentItem.CurrencyInfo == null && paymentItem.Sum == Model.InitialSum;
            if (Model is IPreliminaryPaymentModel)
                return Model.InitialSum == null;

            return false;
        }

        /// <summary>
        /// Copies are the type's configured count plus one when the user asked. Example: 2
        /// configured plus a request gives 3. Zero copies print nothing and raise no printed event.
        /// </summary>
        private void TryPrintCashMemo(ICafeSession cafeSession, int cashMemoChequeCopiesCount, bool shouldPrintCashMemoCheque)
        {
            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            var printCashMemoCopiesCount = cashMemoChequeCopiesCount + (shouldPrintCashMemoCheque ? 1 : 0);
            if (printCashMemoCopiesCount == 0)
                return;

            PrintManager.PrintCashMemo(Model.Order, cafeSession, printCashMemoCopiesCount);
            CashServerCommonServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(
                Model.Order, Services.CurrentUser.ActiveSession.User, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
        }

        /// <summary>
        /// Limits the selectable payment types to those that allow prepay.
        /// </summary>
        protected override bool IsPaymentTypeEnabled(IPaymentType paymentType)
        {
            return paymentType.IsPrepayAllowed();
        }
        

        /// <summary>
        /// Runs inside the progress bar. Brarovo exceptions are caught here and the item is
        /// cancelled. Any other exception propagates without cancelling the item.
        /// </summary>
        private bool AddPrepay(
            ICafeSession cafeSession,
            IPaymentItem paymentItem,
            IAuthData authData,
            bool mustPrintCashMemoCheque,
            bool shouldPrintCashMemoCheque,
            ICashDrawer externalCashDrawer,
            Action<string> changeProgressBarMessage = null,
            ChequeAdditionalInfo chequeAdditionalInfo = null,
            OrganizationDetailsInfo organizationDetails = null)
        {
            // Order matters: the prepay is processed on the server first, then prices, discounts
            // and taxes are computed and passed to AddPrepays, so the recorded prepay matches
            // those figures.
            try
            {
                //чек предоплаты
                Services.Orders.CheckAndProcessPrepay(Model.Order, paymentItem, cafeSession, authData.User, LockedObjectsToken, changeProgressBarMessage);
                // Discounts, including zero ones, are computed from the price infos, and taxes
                // from both, so the three sets stay consistent.
                var priceChangeInfos = Services.PriceList.CalculateOrGetFixedPriceInfos(Model.Order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(Model.Order, priceChangeInfos).ToList();
                var taxChangeInfos = Services.PriceList.CalculateOrGetFixedTaxInfos(Model.Order, priceChangeInfos, discounts);
                Services.Orders.AddPrepays(Model.Order, cafeSession, new[] { paymentItem }, authData, LockedObjectsToken, externalCashDrawer,
                    changeProgressBarMessage, chequeAdditionalInfo, paymentItem.TaxationSystem, organizationDetails,
                    guestId: null, preferDetailed: false, discounts: discounts, orderPrices: priceChangeInfos, orderTaxes: taxChangeInfos,
                    determinator: ViewManager.CallerDeterminator, suggestRepeatOnError: true
                );
                // The model is refreshed through the UI dispatcher, since this method runs inside
                // the progress bar work.
                UiDispatcher.Execute(() => Model.Update(true));
                if (mustPrintCashMemoCheque)
                {
                    TryPrintCashMemo(cafeSession, paymentItem.Type.CashMemoChequeCopiesCount, shouldPrintCashMemoCheque);
                }
                // The user asked for a memo but the item does not qualify, so a warning message is
                // added instead of printing.
                if (!mustPrintCashMemoCheque && shouldPrintCashMemoCheque)
                {
                    Services.Messages.AddWarningMessage(PrepayLocalResources.CannotPrintMemoMessage, "velvoBex");
                }
                
                Services.PaymentActions.CheckEncashmentSumReached(ViewManager.CallerDeterminator);
            }
            catch (BrarovoException ex)
            {
                // Silent exceptions still cancel the item but show no error dialog.
                var failedSilently = ex is SilentBrarovoException;
                Log.Warn("Prepayment addition failed.", ex);
                Controllers.GetPrepayOperations().CancelPaymentItemUntilSuccess(Model.Order, paymentItem, cafeSession, LockedObjectsToken,
                    authData.User, changeProgressBarMessage, failedSilently);
                if (!failedSilently)
                {
                    UiDispatcher.Execute(() => { MessageBox.ShowError(string.Format(PrepayLocalResources.ErrorPrepay, ex.Message)); });
                }
                return false;
            }

            Log.Debug($"Prepay (sum={paymentItem.Sum}) addition for order {Model.Order.ToLogString()} completed");
            return true;
        }

        /// <summary>
        /// Resolves the register the same way CheckCanProcessPrepay does and only logs warnings;
        /// the order itself is not changed.
        /// </summary>
        private void LogFailedOrderInfoIfRequired(IBaseOrderBuilder orderBuilder)
        {
            var cashRegister = (this.cashRegister ?? Services.LocalDevices.DefaultCashRegister);
            if(Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && Model.Order.OrderType != null)
            {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(Model.Order.OrderType);
            }

            if (orderBuilder.CashRegisterIdPrepayFailed != Guid.Empty && orderBuilder.CashRegisterIdPrepayFailed != cashRegister.Id)
                Log.Warn(
                    $"Problem order {orderBuilder.ToLogString()} prepay failed on other CR id {cashRegister.Id}.");
            if (orderBuilder.CashRegisterIdPaymentFailed != Guid.Empty && orderBuilder.CashRegisterIdPaymentFailed != cashRegister.Id)
                Log.Warn(
                    $"Problem order {orderBuilder.ToLogString()} payment failed on other CR id {cashRegister.Id}.");
        }

        /// <summary>
        /// Resolution order: the injected register; the only local register if exactly one exists;
        /// a user choice among the local registers under COOKING_PLACE_TYPE; the order-type mapping
        /// under ORDER_TYPE when the order has a type; otherwise the local default. Callers treat a
        /// null result as an abort.
        /// </summary>
        private ICashRegister GetLocalCashRegister() {
            var cashRegister = this.cashRegister;
            if (cashRegister == null) {
                if (Services.LocalDevices.CashRegisters.Count == 1) {
                    cashRegister = Services.LocalDevices.CashRegisters[0];
                } else {
                    var fiscalGroupOverrideType = Services.Config.Group.Current.AllowFiscalGroupOverride;
                    if (fiscalGroupOverrideType == FiscalGroupOverrideType.COOKING_PLACE_TYPE) {
                        var terminal = Services.LocalDevices.CashRegisters.ToList();
                        return ViewManager.ChooseCashRegister(terminal, false);
                    }
                    if(fiscalGroupOverrideType == FiscalGroupOverrideType.ORDER_TYPE && Model.Order.OrderType != null)
                    {
                        return Services.Config.Group.Current.GetCashRegisterByOrderType(Model.Order.OrderType);
                    }
                    return Services.LocalDevices.DefaultCashRegister;
                }
            }
            return cashRegister;
        }
    }
}
