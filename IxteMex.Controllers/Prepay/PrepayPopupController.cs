/*
 * Drives the prepay popup for one order. It reacts to payment items and bonuses pushed in by the
 * payment action service, deletes the selected payment or prepay item, and turns an existing new
 * payment item into a processed prepay. The constructor attaches event handlers and card-slide
 * listening, and DisposeCore detaches them again, so the two lists must stay in step. Deleting and
 * processing follow one pattern: resolve the cash register, hold its cafe session through a guard,
 * check permission, pause card-slide listening while the server work runs under a progress bar,
 * resume it, then save the order under the locked-objects token.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

using MvcEvents = IxteMex.Common.Ui.MvcFramework.Events;

namespace IxteMex.Controllers.Prepay
{
    public partial class PrepayPopupController : PrepayPopupControllerBase
    {
        /// <summary>
        /// Register given by the caller. It may be null; GetLocalCashRegister and
        /// CheckCanProcessPrepay then fall back to configuration or the local default register.
        /// </summary>
        private readonly Brarovo.CashServer.Services.Data.ICashRegister cashRegister;

        #region constructor

        public PrepayPopupController(
            IPrepayModelBase model,
            Brarovo.CashServer.Services.Data.ICashRegister cashRegister,
            IPopup popup,
            ILockedObjectsToken token
        ) : base(
            model,
            popup,
            token)
        {
            this.cashRegister = cashRegister;

            // Reloads payment types whenever an IPaymentType entity changes on the server, and
            // once right away so the popup opens with a filled list.
            SubscribeOnBatchServerEntityChange<IPaymentType>(UpdatePaymentTypes);
            UpdatePaymentTypes();

            ResetPaymentType();

            // These handlers and the MvcEvents subscription below are removed in DisposeCore; any
            // new subscription added here needs a matching removal there.
            Services.PaymentActions.OnBonusItemAdded += PaymentActionService_OnBonusItemAdded;
            Services.PaymentActions.OnPaymentItemAdded += PaymentActionService_OnNewPaymentItemAdded;
            // Card slides go to this order until UnSubscribeToCardSlide; deleting and processing
            // pause this listening around their server calls and then resubscribe.
            Services.PaymentActions.SubscribeToCardSlide(model.Order);
            // Only logs warnings when the order last failed a prepay or payment on a register
            // other than the one this popup resolves.
            LogFailedOrderInfoIfRequired(model.Order);
            MvcEvents.OrganizationDetailsEditForPrepayClick += Events_OrganizationDetailsEditForPrepayClick;
        }

        /// <summary>
        /// Mirrors an item from the payment action service into the UI: it raises the selected type
        /// and currency event and sets the numpad currency and sum. Then it deposits the item
        /// through AddPrepayImpl, which asks for permission itself because no auth data is passed.
        /// </summary>
        void PaymentActionService_OnNewPaymentItemAdded(object sender, Brarovo.Framework.Common.EventArgs<IPaymentItem> e)
        {
            // Input numpad
            var paymentItem = e.Value;
            // Null when the item has no currency info; the numpad's extra currency is then
            // cleared.
            var addCurrency = paymentItem.CurrencyInfo?.Currency;

            MvcEvents.OnPrepayPaymentTypeSelected(this, new PaymentTypeAndCurrency(paymentItem.Type, addCurrency));
            Model.Numpad.SetAdditionalCurrency(addCurrency);
            Model.Numpad.SetValue(paymentItem.Sum);

            AddPrepayImpl(paymentItem);
        }

        /// <summary>
        /// Keeps at most one bonus of each runtime type. An existing bonus of the same concrete
        /// class is replaced, not stacked, and the order is saved at once.
        /// </summary>
        private void PaymentActionService_OnBonusItemAdded(object sender, Brarovo.Framework.Common.EventArgs<BaseBonusItem> e) {
            var bonus = e.Value;
            Model.Order.BonusItems.RemoveAll(item => item.GetType() == bonus.GetType());
            Model.Order.BonusItems.Add(bonus);
            Model.Order.ToBaseOrder().Save(LockedObjectsToken);
            MessageBox.ShowOk(string.Format(PrepayLocalResources.BonusAdded, e.Value.Name), PrepayLocalResources.Bonus);
        }
        #endregion

        /// <summary>
        /// Acts only when the setup says requisites are filled through organization details.
        /// Otherwise the click is ignored.
        /// </summary>
        private void Events_OrganizationDetailsEditForPrepayClick(object sender, RoutedEventArgs args)
        {
            if (Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS)
            {
                // The customer is looked up only when details already exist, so the editor opens
                // prefilled; with no details it opens for a null customer.
                ICustomerEntity customer = Model.OrganizationDetailsInfo != null ? ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(Model.OrganizationDetailsInfo.CustomerId) : null;
                var organizationDetails = ViewManager.ShowOrganizationDetailsEditPopup(customer, true);

                // A null result, such as a cancelled editor, keeps the current details.
                if (organizationDetails != null)
                {
                    Model.OrganizationDetailsInfo = organizationDetails;
                }
            }
        }

        /// <summary>
        /// Looks the selected item up in the order's payment items first, then among its prepay
        /// items. SingleOrDefault throws if one list holds the id twice. Prepays go to
        /// DeletePrepay. New items are removed through the order services. Processed items are
        /// unprocessed in the cafe session they were paid in. Both of those paths end with a save
        /// and a model refresh.
        /// </summary>
        protected override void DeleteItem(object sender, RoutedEventArgs e) {
            var paymentItemModel = Model.SelectedItem;
            if (paymentItemModel == null)
                return;

            var orderPaymentItem = Model.Order.GetPaymentItems()
                .SingleOrDefault(p => p.Id == paymentItemModel.Id)
                ?? Model.Order.GetPrepayItems()
                    .SingleOrDefault(p => p.Id == paymentItemModel.Id);
            if (orderPaymentItem == null)
                return;

            Log.Debug($"Removing payment item '{orderPaymentItem.Id}' type '{orderPaymentItem.Type}' [{orderPaymentItem.Type.Id}], sum '{orderPaymentItem.Sum}'");

            // The prepay path returns here, so the save and Model.Update at the end of this method
            // are skipped for it.
            if (orderPaymentItem.Prepay) {
                DeletePrepay(Model.SelectedItem);
                return;
            }

            // удаление не предпоплаты делаем через БД и обновления сущностей на клиенте иначе физически состояние рассинхроном
            if (orderPaymentItem.Status == PaymentItemStatus.New) {
                // A new item must be exactly one of preliminary or external. Both true or both
                // false is rejected, because neither removal branch below would be correct.
                if (orderPaymentItem.IsPreliminary == orderPaymentItem.IsExternal)
                    throw new InvalidOperationException("Payment item should be preliminary or external.");

                if (orderPaymentItem.IsPreliminary) {
                    // Preliminary items are removed through the delivery order builder; the
                    // explicit cast throws if the order is not one.
                    Services.Orders.RemovePreliminaryPaymentItem((Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder) Model.Order, orderPaymentItem);
                } else if (orderPaymentItem.IsExternal) {
                    Services.Orders.RemoveExternalPaymentItem(Model.Order, orderPaymentItem, ViewManager.PermissionChecker);
                }
            } else {
                Brarovo.CashServer.Services.Data.ICashRegister cashRegister = orderPaymentItem.CashRegister;

                // Gives the session the item was paid in. A null session means removal is refused
                // with the closed-session message.
                var (prepayStatus, cafeSession) = Services.Orders
                    .CheckPrepayStatusAndGetCafeSessionForDeleting(orderPaymentItem.SessionId, cashRegister);
                if (cafeSession == null) {
                    MessageBox.ShowOk(PrepayLocalResources.CafeSessionIsClosed, CashPageLocalResources.DeletingPayments);
                    return;
                }

                // Switches to the session's own register, which replaces the one stored on the
                // item.
                cashRegister = cafeSession.CashRegister;

                // The guard keeps the register's session in use for the whole block; a null guard
                // means it cannot be taken.
                using (var cafeSessionGuard = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (cafeSessionGuard == null) {
                        MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                        return;
                    }

                    var newCafeSession = Services.CafeSessions[cashRegister];
                    // If the register now has a different session than the one the item was paid
                    // in, the item would be unprocessed in the wrong session, so the removal
                    // stops.
                    if (cafeSession != newCafeSession) {
                        MessageBox.ShowError(string.Format(AdditionalOperationsLocalResources.CafeSessionIsClosedFormat, cafeSession.Number));
                        return;
                    }

                    Services.PaymentActions.UnSubscribeToCardSlide();

                    // The service gets a callback through which it can change the progress bar
                    // text while unprocessing.
                    ViewManager.ExecuteWithProgressBar(
                        (changeProgressBarMessage =>
                            Services.Orders.UnprocessPaymentItem(Model.Order, orderPaymentItem, cafeSession, ViewManager.PermissionChecker, LockedObjectsToken, changeProgressBarMessage)
                        ), CashPageLocalResources.DeletingPayments);
                    Services.PaymentActions.SubscribeToCardSlide(Model.Order);
                }
            }

            Model.Order.ToBaseOrder().Save(LockedObjectsToken);
            Model.Update(true);
        }

        /// <summary>
        /// Converts the selected payment item into a processed prepay. The item must be found, must
        /// not already be a prepay, must still be new and must not have EXTERNAL processing type.
        /// ValidateCanProcessItem is then checked; the base version accepts only external items
        /// that were processed externally.
        /// </summary>
        protected override void ProcessItem(object sender, RoutedEventArgs e)
        {
            var paymentItemModel = Model.SelectedItem;
            if (paymentItemModel == null)
                return;

            var paymentItem = Model.Order.GetPaymentItems()
                .SingleOrDefault(p => p.Id == paymentItemModel.Id);
            if (paymentItem == null)
                throw new InvalidOperationException($"Cannot find payment item, id {paymentItemModel.Id}.");
            if (paymentItem.Prepay)
                throw new InvalidOperationException("Cannot process prepay.");
            if (paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException($"Cannot process payment item in status {paymentItem.Status}.");
            if (paymentItem.Type.PaymentProcessingType == PaymentProcessingType.EXTERNAL)
                throw new InvalidOperationException($"Cannot process payment item of type '{paymentItem.Type.Name}' with processing type EXTERNAL.");

            ValidateCanProcessItem(paymentItem);
            if (!CheckCanProcessPrepay())
                return;

            // Both change sums are zero in this class; they are virtual, so the change branch
            // below runs only in overrides that return a positive value.
            var changeSum = GetChangeSum();
            var currentItemChangeSum = GetCurrentItemChangeSum();

            var isPreliminary = paymentItem.IsPreliminary;
            // Kept so every early return below can undo the change deduction and leave the item as
            // it was.
            var sumBeforeChange = paymentItem.Sum;
            if (currentItemChangeSum > decimal.Zero)
            {
                if (!CheckPaymentsWithChange(changeSum)) return;
                // Example: a preliminary item of 1000 with current-item change 150 on a type that
                // can give change is processed as 850. If the register, session, permission or
                // taxation step fails, it is reset to 1000.
                if (isPreliminary && paymentItem.Type.CanGiveChange)
                    paymentItem.Sum -= currentItemChangeSum;
            }

            var cashRegister = GetCashRegisterToProcess();
            if (cashRegister == null) {
                paymentItem.Sum = sumBeforeChange;
                return;
            }

            using (var cafeSessionGuard = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if (cafeSessionGuard == null) {
                    paymentItem.Sum = sumBeforeChange;
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return;
                }

                // Null means permission was not granted, so processing stops and the sum is
                // restored.
                var authData = MessageBox.ShowCheckPermission(Permission.CAN_PROCESS_PREPAY,
                    Services.Config.RequirePrepayConfirmation);
                if (authData == null) {
                    paymentItem.Sum = sumBeforeChange;
                    return;
                }

                var cafeSession = Services.CafeSessions[cashRegister];
                //будем пробивать только если попросили
                var shouldPrintCashMemoCheque = Model.ShouldPrintCheque;
                //точно пробиваем, если выбран тип оплаты - он пробивает всегда
                var mustPrintCashMemoCheque = MustPrintCashMemoCheque(paymentItem);

                // Without a taxation system the item cannot be deposited;
                // SetTaxationSystemForPrepay fills it in, and its failure aborts the step.
                if (paymentItem.TaxationSystem == null)
                {
                    if (!SetTaxationSystemForPrepay(paymentItem)) {
                        paymentItem.Sum = sumBeforeChange;
                        return;
                    }
                }

                Services.PaymentActions.UnSubscribeToCardSlide();
                Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {Model.Order.ToLogString()}...");

                // The item is taken out of the preliminary or external list before it is
                // deposited, and its flag is cleared so it is not treated as either afterwards.
                if (isPreliminary)
                {
                    Services.Orders.RemovePreliminaryPaymentItem((Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder) Model.Order, paymentItem);
                    paymentItem.IsPreliminary = false;
                }
                else if (paymentItem.IsExternal)
                {
                    Services.Orders.RemoveExternalPaymentItemForce(Model.Order, paymentItem);
                    paymentItem.IsExternal = false;
                }

                //чтобы импорт и расчеты по нему считал одинаково
                paymentItem.SetIsPrepay(true);
                // The subject carries progress messages from AddPrepay to the progress bar; it is
                // disposed once the work ends.
                using (var messages = new Subject<string>()) {
                    // Unlike AddPrepayImpl, this call passes no cash drawer, cheque additional
                    // info or organization details.
                    var success = ViewManager.ExecuteWithProgressBar(
                        () => AddPrepay(cafeSession, paymentItem, authData, mustPrintCashMemoCheque,
                            shouldPrintCashMemoCheque, null,
                            changeProgressBarMessage: messages.OnNext),
                        PrepayLocalResources.Depositing,
                        //перекрывает сообщения со старта, но нам они не нужны
                        messages: messages
                    );
                    if (success) {
                        // Change is shown only for preliminary items that really had change
                        // deducted; the amount is the deduction made above.
                        if (isPreliminary && currentItemChangeSum > decimal.Zero) {
                            MessageBox.ShowOk(PaymentPageLocalResources.Change + ": " + CurrencyHelper.MoneyToString(currentItemChangeSum, null, true), PaymentPageLocalResources.Change);
                        }

                        // Clearing the failed-register marker after success stops
                        // LogFailedOrderInfoIfRequired and AddPrepayImpl from treating the order
                        // as failed elsewhere.
                        Model.Order.CashRegisterIdPrepayFailed = Guid.Empty;
                        Model.Order.ToBaseOrder().Save(LockedObjectsToken);
                    }
                }
                // Card-slide listening resumes whether or not the deposit succeeded.
                Services.PaymentActions.SubscribeToCardSlide(Model.Order);
            }
        }

        /// <summary>
        /// Reverses every subscription made in the constructor, including card-slide listening,
        /// after the base cleanup.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            Services.PaymentActions.OnBonusItemAdded -= PaymentActionService_OnBonusItemAdded;
            Services.PaymentActions.OnPaymentItemAdded -= PaymentActionService_OnNewPaymentItemAdded;
            MvcEvents.OrganizationDetailsEditForPrepayClick -= Events_OrganizationDetailsEditForPrepayClick;
            Services.PaymentActions.UnSubscribeToCardSlide();
        }
    }
}
