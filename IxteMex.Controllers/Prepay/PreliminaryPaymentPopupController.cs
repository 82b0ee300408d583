/*
 * Drives a popup for adding, editing and paying preliminary payments on a delivery order. Each new
 * payment is built from the numpad value and the current payment type, added to the order's
 * delivery builder as preliminary, and the order is saved. Edits either change the sum directly or
 * go through a card or external-plugin flow. Paying turns all new, unsent preliminary payments
 * into prepays one by one, after first taking the change out of the single payment that can give
 * change. After each change to the order it is saved with the locked-objects token and the payment
 * model is refreshed with Update(true).
 */
namespace IxteMex.Controllers.Prepay
{
    using System;
    using JetBrains.Annotations;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Core;
    using Core.Interfaces;
    using Brarovo.Framework.Common.Currency;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.Data;
    using Common.Ui.MvcFramework;
    using Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.CardProcessor;
    using Brarovo.Framework.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.BraratroCard51;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Exceptions;
    using Localization.Resources;
    using JetBrains.Annotations;
    using Ui = Common.Ui.MvcFramework.ModelInterfaces.Prepay;

    /// <summary>
    /// Preliminary-payment variant of the prepay popup; the base class supplies Model, Services,
    /// Controller and the prepay machinery.
    /// </summary>
    public sealed class PreliminaryPaymentPopupController : PrepayPopupController
    {
        /// <summary>
        /// Cash register passed in by the caller; it may be null, and each user of it then falls
        /// back to another register.
        /// </summary>
        private readonly ICashRegister localCashRegister;

        /// <summary>
        /// Subscribes to the pay and item-edit view events, and to the service event that adds a
        /// card payment, so all three start working once the popup exists.
        /// </summary>
        public PreliminaryPaymentPopupController(
            Ui.IPreliminaryPaymentModel model,
            IPopup popup,
            ILockedObjectsToken token,
            ICashRegister cashRegister)
            : base(model, cashRegister, popup, token)
        {
            localCashRegister = cashRegister;

            Events.PreliminaryPaymentsPayClick += PreliminaryPaymentsPay;
            Events.PreliminaryItemEditClick += PreliminaryItemEdit;

            // Card-based payment types reported by the payment-action service go straight into
            // AddPreliminaryPayment with their card info and no additional currency.
            Services.PaymentActions.OnPaymentTypeWithCardInfoToAdd += PaymentActionService_OnPaymentTypeWithCardInfoToAdd;
        }

        /// <summary>
        /// Detaches the service event so the shared payment-action service stops calling this
        /// controller after disposal.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            Services.PaymentActions.OnPaymentTypeWithCardInfoToAdd -= PaymentActionService_OnPaymentTypeWithCardInfoToAdd;
        }

        /// <summary>
        /// With no additional payment data, credit payment types meant for deliveries to
        /// counteragents are filtered out of the offered types; otherwise the base list is returned
        /// as is.
        /// </summary>
        protected override IEnumerable<IPaymentType> GetPaymentTypes()
        {
            var paymentTypes = base.GetPaymentTypes();
            if (PaymentModel.AdditionalPaymentData == null)
                return paymentTypes.Where(IsNotUsedInDeliveryForCounteragentsCreditPaymentType);
            return paymentTypes;
        }

        /// <summary>
        /// True for any payment type whose base type is not a credit type, and for credit types not
        /// flagged for deliveries to counteragents.
        /// </summary>
        private static bool IsNotUsedInDeliveryForCounteragentsCreditPaymentType([NotNull] IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            var baseType = paymentType.BaseType as ICreditPaymentType;
            if (baseType == null)
                return true;

            return !baseType.UseInDeliveryForCounteragents;
        }

        /// <summary>
        /// Typed view of the base Model; the constructor only accepts a preliminary-payment model,
        /// so the cast holds.
        /// </summary>
        private Ui.IPreliminaryPaymentModel PaymentModel => (Ui.IPreliminaryPaymentModel)Model;

        /// <summary>
        /// Casts the order to a delivery order builder, which the preliminary add and remove calls
        /// need; any other order type throws InvalidCastException.
        /// </summary>
        private IDeliveryOrderBuilder DeliveryOrderBuilder => (IDeliveryOrderBuilder)Model.Order;

        private void PaymentActionService_OnPaymentTypeWithCardInfoToAdd(object sender, EventArgs<IPaymentType, ICardInfo> e)
        {
            AddPreliminaryPayment(new PaymentTypeAndCurrency(e.Sender, null), e.Value);
        }

        /// <summary>
        /// When config forbids prepaying and closing on different terminals, refuses if any item
        /// was already sent through a cash register that is not one of the local devices. It warns
        /// with that item's payment type and point-of-sale name.
        /// </summary>
        protected override bool CheckCanProcessPrepay()
        {
            if (!Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
            {
                var cashRegisters = Services.LocalDevices.CashRegisters;
                // Items with no CashRegister have not been sent to any register yet, so only sent
                // items are checked.
                var item = Model.Items.FirstOrDefault(i => i.CashRegister != null && !cashRegisters.Contains(i.CashRegister));
                if (item != null)
                {
                    var pointOfSaleName = Services.CashRegister.GetPointOfSaleNameByCashRegister(item.CashRegister);
                    var paymentType = item.TypeAndCurrency.ToString();
                    var message = string.Format(PrepayLocalResources.CanAddPrePaymentOnlyOnSameCashRegisterWherePreviousPrePaymentWasProcessedFormat, paymentType, pointOfSaleName);
                    Controller.MessageBox.ShowWarning(message);

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles the pay click. Steps run in this order: config guard, cafe session, terminal
        /// check, permission, adding any pending numpad sum, change check, taking the change out,
        /// converting each new item into a prepay, saving, and optionally closing.
        /// </summary>
        private void PreliminaryPaymentsPay(object sender, RoutedEventArgs e)
        {
            if (Services.Config.NeedSplitOrderBetweenCashRegisters)
            {
                throw new InvalidOperationException("Cannot prepay preliminary payments in multiple cash-register configuration.");
            }

            // Uses the injected register if there is one, otherwise asks the base class which
            // register to use, then requires an open cafe session on it.
            var cashRegister = localCashRegister ?? GetCashRegisterToProcess();
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                Controller.MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                return;
            }

            if (!CheckCanProcessPrepay())
            {
                return;
            }

            // A null result means permission was not granted, so nothing is paid; a non-null
            // result is later passed to every AddPrepayImpl call.
            var checkPermissionResult = Controller.MessageBox.ShowCheckPermission(
                Permission.CAN_PROCESS_PREPAY,
                Services.Config.RequirePrepayConfirmation);
            if (checkPermissionResult == null)
            {
                return;
            }

            // If current item has value, try to add it
            if (Model.Numpad.DecimalValue > decimal.Zero)
            {
                // A sum still on the numpad is added as a preliminary payment first, so it is
                // included in this payment; if adding it fails, the whole payment stops.
                if (Model.CurrentPaymentTypeAndCurrency != null)
                    if (!AddPreliminaryPayment(Model.CurrentPaymentTypeAndCurrency))
                        return;
            }

            // Clears the numpad so the same value is not added again, then lets the base class
            // confirm that the change sum is acceptable.
            Model.Numpad.SetValue(0);
            if (!CheckPaymentsWithChange(PaymentModel.ChangeSum))
                return;

            // В процессе изменения или добавления суммы предварительной оплаты с возможностью сдачи может получиться
            // что общая сумма платежей больше строимости заказа.
            // Поэтому мы найдем вносимый платеж, способный выдавать сдачу, и уменьшим его сумму на соответствующее значение

            // Перед формированием списка для внесения обязательно удаляется сумма сдачи из суммы оставшегося платежа, чтобы он отразился на кассе 
            decimal changeLeft = PaymentModel.ChangeSum;

            // Set only when the change uses up the whole change-giving payment; that item is then
            // removed instead of prepaid.
            Ui.IPrepayItemModel prepayWithChange = null;
            IPaymentItem itemEditedPaymentType = null;

            // Single requires exactly one item that can give change whenever the change is
            // non-zero, and throws if there are none or several.
            if (changeLeft != decimal.Zero)
            {
                prepayWithChange = Model.Items.Single(pi => pi.CanGiveChange);
                var itemEditedPayment = prepayWithChange.Sum - changeLeft;
                // Example: with 30 change, a change-giving item of 100 is cut to 70 in both the
                // view item and the order, then prepaid normally, and 30 is still reported as
                // change. An item of 20 gives -10, so it is excluded, removed from the order, and
                // the change is cleared to 0.
                if (itemEditedPayment > decimal.Zero)
                {
                    prepayWithChange.Sum = itemEditedPayment;
                    var model = Model.Order.GetPaymentItems().SingleOrDefault(p => p.Id == prepayWithChange.Id);
                    if (model != null)
                        model.Sum = itemEditedPayment;
                    prepayWithChange = null;
                }
                else
                {
                    itemEditedPaymentType = Model.Order.GetPaymentItems().Single(p => p.Id == prepayWithChange.Id);
                    changeLeft = 0;
                }
            }

            // Only items that are new, unsent, not processed externally and of a prepay-allowed
            // type are paid here.
            var itemsForPrepay = Model.Items
                .Where(pi => pi != prepayWithChange &&
                             pi.CashRegister == null &&
                             !pi.IsProcessedExternally &&
                             pi.TypeAndCurrency.PaymentType.IsPrepayAllowed() &&
                             pi.Status == PaymentItemStatus.New)
                .ToList();
            // Returns before the removal below, so an empty list leaves the order untouched.
            if (itemsForPrepay.Count == 0)
                return;

            if (itemEditedPaymentType != null)
            {
                Services.Orders.RemovePreliminaryPaymentItem(DeliveryOrderBuilder, itemEditedPaymentType);
            }

            // Holds the items successfully prepaid; the flag stays true only if every
            // AddPrepayImpl call succeeds.
            var itemsToRollback = new List<IPaymentItem>();
            // а потом будем вносить одну за другой
            bool rollback = true;
            // The prepay replaces the order's existing preliminary or external entry with the same
            // id. That entry is first removed from its list and its flag cleared, and the item is
            // then marked as a prepay.
            foreach (var prepayItemModel in itemsForPrepay)
            {
                // т.к. все эти предварительные оплаты наследуются от последовательно внесенных друг за другом,
                // внесение предварительной оплаты по существу есть замена ранее существовавшей последовательной оплаты
                // с тем же payment_type_id на предварительную оплату, а значит мы должны убрать ее их BaseOrder
                var payment = Model.Order.GetPaymentItems().SingleOrDefault(p => p.Id == prepayItemModel.Id);
                if (payment != null)
                {
                    if (payment.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem(DeliveryOrderBuilder, payment);
                        payment.IsPreliminary = false;
                    }
                    else
                    if (payment.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(Model.Order, payment);
                        payment.IsExternal = false;
                    }

                    payment.SetIsPrepay(true);

                    // The first failure stops the loop; items already prepaid stay prepaid, and
                    // the order is still saved below.
                    if (AddPrepayImpl(payment, checkPermissionResult))
                    {
                        itemsToRollback.Add(payment);
                    }
                    else
                    {
                        rollback = false;
                        break;
                    }
                }
            }

            // The change message appears only when a prepaid item's type can give change and the
            // change is still positive, so a change-giving payment that was removed in full
            // (change reset to 0) shows nothing.
            if (itemsToRollback.Any(p => p.BaseType.CanGiveChange) && changeLeft > decimal.Zero)
                Controller.MessageBox.ShowOk(
                    PaymentPageLocalResources.Change + ": " + CurrencyHelper.MoneyToString(changeLeft, null, true),
                    PaymentPageLocalResources.Change);

            // Saved even after a partial failure, so the order keeps whatever prepays went
            // through.
            Model.Order.ToBaseOrder().Save(LockedObjectsToken);
            PaymentModel.Update(true);

            // Closes automatically only if config asks for it and every item was prepaid.
            if (Services.Config.CloseWindowAfterPrepay && rollback)
                ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        /// <summary>
        /// In edit mode the add action changes the selected item's sum instead of creating a new
        /// payment.
        /// </summary>
        protected override void AddPrepay()
        {
            if (PaymentModel.EditMode)
            {
                EditPreliminaryPayment();
                return;
            }

            if (Model.CurrentPaymentTypeAndCurrency != null)
            {
                AddPreliminaryPayment(Model.CurrentPaymentTypeAndCurrency);
            }
        }

        /// <summary>
        /// Handles the edit click in edit mode for the selected item. A missing, external or
        /// prepaid item throws, and only card 5.1 and external-plugin items go on.
        /// </summary>
        private void PreliminaryItemEdit(object sender, RoutedEventArgs e)
        {
            if (!PaymentModel.EditMode)
                return;

            var paymentItemModel = Model.SelectedItem;
            if (paymentItemModel == null)
                return;

            var paymentItem = Model.Order.GetPaymentItems().SingleOrDefault(p => p.Id == paymentItemModel.Id);
            if (paymentItem == null)
            {
                throw new InvalidOperationException($"Cannot find payment item, id {paymentItemModel.Id}.");
            }

            if (paymentItem.IsExternal)
                throw new InvalidOperationException("Cannot edit external payment item.");

            if (paymentItem.Prepay)
                throw new InvalidOperationException("Cannot edit prepay.");

            // Any other kind of payment item is ignored here; its sum is edited through
            // EditPreliminaryPayment instead.
            if (!(paymentItem is IBraratroCard51PaymentItem) && !(paymentItem is IExternalPaymentItem))
                return;

            // A card 5.1 item is edited by the payment-initialization controller, and the order is
            // saved and the model refreshed only when that edit returns true.
            if (paymentItem is IBraratroCard51PaymentItem card51PaymentItem)
            {
                if (Controller.Controllers.GetPaymentInitialization().EditBraratroCard51PaymentItem(
                        card51PaymentItem,
                        Model.Order))
                {
                    Model.Order.ToBaseOrder().Save(LockedObjectsToken);
                    PaymentModel.Update(true);
                }
            }
            else
            {
                // Reached only when IsExternal is false but the item implements
                // IExternalPaymentItem; the plugin then handles the edit.
                var externalPaymentItem = (IExternalPaymentItem)paymentItem;
                ApplyOrderEditFromExternalPaymentPluginOnPaymentEditing(externalPaymentItem);
            }
        }

        /// <summary>
        /// Sets the selected preliminary payment to the numpad value, after the user confirms a
        /// warning that shows the old and new sums. It uses the same lookup and guards as
        /// PreliminaryItemEdit.
        /// </summary>
        private void EditPreliminaryPayment()
        {
            var paymentItemModel = Model.SelectedItem;
            if (paymentItemModel == null)
                return;

            var paymentItem = Model.Order.GetPaymentItems().SingleOrDefault(p => p.Id == paymentItemModel.Id);
            if (paymentItem == null)
            {
                throw new InvalidOperationException(string.Format("Cannot find payment item, id {0}.", paymentItemModel.Id));
            }

            if (paymentItem.IsExternal)
                throw new InvalidOperationException("Cannot edit external payment item.");

            if (paymentItem.Prepay)
                throw new InvalidOperationException("Cannot edit prepay.");

            var newSum = Model.Numpad.DecimalValue;

            if (!Controller.MessageBox.ShowYesNo(
                string.Format(PrepayLocalResources.EditPreliminaryPaymentWarning, paymentItem.Type.Name, CurrencyHelper.MoneyToString(paymentItem.Sum), CurrencyHelper.MoneyToString(newSum)),
                CommonUILocalResources.Warning))
            {
                return;
            }

            // A non-empty error from the item's own sum check against the order aborts the edit
            // with that message.
            string errorMessage = paymentItem.ValidateSum(Model.Order, newSum);
            if (!errorMessage.IsNullOrEmpty())
            {
                Controller.MessageBox.ShowError(errorMessage);
                return;
            }

            // Voucher items are initialized again for the new sum along the preliminary path, and
            // that step may refuse; every other item just takes the new sum.
            if (paymentItem is IVoucherPaymentItem)
            {
                if (!TryToInitPaymentItem(paymentItem.Type, paymentItem, newSum, PaymentCreationPath.Preliminary, null, PaymentModel.AdditionalPaymentData))
                {
                    return;
                }
            }
            else
            {
                paymentItem.Sum = newSum;
            }

            // Only reached when the sum was accepted, so a declined voucher initialization leaves
            // the order unsaved.
            Model.Order.ToBaseOrder().Save(LockedObjectsToken);
            PaymentModel.Update(true);
        }

        /// <summary>
        /// Добавляет предварительную оплату в заказ. Использует автоматическое пополнение из оплаты картами.
        /// </summary>
        /// <param name="paymentTypeAndCurrency">Тип оплаты</param>
        /// <param name="card">Информация о карте (если есть)</param>
        /// <returns>
        /// Добавлена ли оплата успешно
        /// </returns>
        private bool AddPreliminaryPayment(PaymentTypeAndCurrency paymentTypeAndCurrency, ICardInfo card = null)
        {
            // Rejects the type if an unsent item with the same type and currency exists and that
            // type does not support multiple items, warning with the existing sum.
            if (paymentTypeAndCurrency == null)
                throw new ArgumentNullException(nameof(paymentTypeAndCurrency));
            var paymentItemModelToModify = Model.Items.FirstOrDefault(p =>
                p.CashRegister == null &&
                !p.TypeAndCurrency.PaymentType.IsMultipleItemsSupported() &&
                p.TypeAndCurrency == paymentTypeAndCurrency);
            if (paymentItemModelToModify != null)
            {
                Controller.MessageBox.ShowWarning(string.Format(PaymentPageLocalResources.PreliminaryItemWarningFormat,
                    paymentTypeAndCurrency.PaymentType.GetNameWithCurrency(paymentTypeAndCurrency.AdditionalCurrency),
                    CurrencyHelper.MoneyToString(paymentItemModelToModify.Sum)));

                return false;
            }

            // The sum comes from the numpad; a null result means the base class did not create the
            // item, so nothing is added.
            var paymentItem = CreatePaymentItem(
                paymentTypeAndCurrency,
                Model.Numpad.DecimalValue,
                PaymentCreationPath.Preliminary,
                card,
                PaymentModel.AdditionalPaymentData);

            if (paymentItem == null)
                return false;

            // Marked preliminary before it is added, so the order service and later steps treat it
            // as preliminary.
            paymentItem.IsPreliminary = true;

            Log.Info($"Adding preliminary payment (id={paymentItem.Id}, " +
                     $"sum={paymentItem.Sum}) of payment type " +
                     $"{paymentTypeAndCurrency.PaymentType.Name} " +
                     $"({paymentTypeAndCurrency.PaymentType.Id}) " +
                     $"for order {Model.Order.ToLogString()}");

            // Service errors are shown as warnings and leave the order unsaved.
            try
            {
                Services.Orders.AddPreliminaryPaymentItem(DeliveryOrderBuilder, paymentItem);
            }
            catch (BrarovoException exception)
            {
                Controller.MessageBox.ShowWarning(exception.Message);
                return false;
            }

            Model.Order.ToBaseOrder().Save(LockedObjectsToken);

            // Resets the payment-type selection after each successful add, so a later pay click
            // does not add the same type again from the numpad.
            ResetPaymentType();
            PaymentModel.Update(true);

            // Non-external items succeed here; for external items the result depends on the plugin
            // accepting the new payment.
            var externalPaymentItem = paymentItem as IExternalPaymentItem;
            return externalPaymentItem == null
                ? true
                : ApplyOrderEditFromExternalPaymentPluginOnPaymentAdded(externalPaymentItem);
        }

        /// <summary>
        /// Lets an external payment plugin react to a newly added preliminary payment, behind a
        /// progress bar. It returns false, and removes the payment again, when the plugin fails or
        /// no user session is active.
        /// </summary>
        private bool ApplyOrderEditFromExternalPaymentPluginOnPaymentAdded(IExternalPaymentItem externalPaymentItem)
        {
            if (externalPaymentItem == null)
                throw new ArgumentNullException(nameof(externalPaymentItem));

            // The register comes from the injected one or the default local device, unless the
            // fiscal group is set to override by order type and the order has a type.
            var cashRegister = localCashRegister ?? Services.LocalDevices.DefaultCashRegister;
            if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && Model.Order.OrderType != null)
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(Model.Order.OrderType);

            var activeSession = Services.CurrentUser.ActiveSession;
            // With no active session the plugin is not called and the payment stays in the order,
            // although false is returned.
            if (activeSession == null)
                return false;

            bool commitTransaction = true;
            IBaseOrderEntity order;
            try
            {
                order = Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id);
                // The plugin gets the order freshly loaded by id, plus the payment system name,
                // the register and the session user.
                Controller.ViewManager.ExecuteWithProgressBar(progressBarCallback =>
                {
                    Services.ApiExtensions.OnPaymentAdded(order, LockedObjectsToken, externalPaymentItem,
                        externalPaymentItem.PaymentSystem.Name, cashRegister, activeSession.User, progressBarCallback);
                }, PrepayLocalResources.ExternalApiPaymentItemCollectingDataProgressBarMessage, false);
            }
            catch (SilentBrarovoException)
            {
                // The silent exception fails the call without a message; other Brarovo exceptions
                // are shown as errors.
                commitTransaction = false;
            }
            catch (BrarovoException exception)
            {
                Controller.MessageBox.ShowError(exception.Message);
                commitTransaction = false;
            }

            // 20180131 - 20261599 - Возвращаем предварительную оплату, если плагин не смог ее внести в заказ
            order = Services.FrontEntities.Get<IDeliveryOrderEntity>(Model.Order.Id);
            // On failure the preliminary item is removed through the reloaded order's own builder
            // and that order is saved, so the stored order no longer holds the payment the plugin
            // refused.
            if (!commitTransaction)
            {
                var deliveryOrderBuilder = (IDeliveryOrderBuilder)order.Builder;
                Services.Orders.RemovePreliminaryPaymentItem(deliveryOrderBuilder, externalPaymentItem);

                order = deliveryOrderBuilder.ToBaseOrder();
                order.Save(LockedObjectsToken);
            }

            // The model is refreshed from the reloaded order on both paths, so it shows the order
            // as stored after the plugin ran.
            PaymentModel.Order.Update(order);

            PaymentModel.Update(true);
            return commitTransaction;
        }

        /// <summary>
        /// Lets an external payment plugin handle editing a preliminary payment; the plugin's
        /// return value decides whether the numpad is enabled.
        /// </summary>
        private void ApplyOrderEditFromExternalPaymentPluginOnPaymentEditing(IExternalPaymentItem externalPaymentItem)
        {
            if (externalPaymentItem == null)
                throw new ArgumentNullException(nameof(externalPaymentItem));

            var cashRegister = localCashRegister ?? Services.LocalDevices.DefaultCashRegister;
            if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && Model.Order.OrderType != null)
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(Model.Order.OrderType);

            var activeSession = Services.CurrentUser.ActiveSession;
            if (activeSession == null)
                return;

            // Stays true unless the plugin returns false, and is left unchanged when the plugin
            // throws.
            var enableNumpad = true;

            bool commitTransaction = true;
            IBaseOrderEntity order;
            try
            {
                order = Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id);
                Controller.ViewManager.ExecuteWithProgressBar(progressBarCallback =>
                {
                    enableNumpad = Services.ApiExtensions.OnPreliminaryPaymentEditing(order, LockedObjectsToken, externalPaymentItem,
                        externalPaymentItem.PaymentSystem.Name, cashRegister, activeSession.User, progressBarCallback);
                }, PrepayLocalResources.ExternalApiPaymentItemCollectingDataProgressBarMessage, false);
            }
            catch (SilentBrarovoException)
            {
                commitTransaction = false;
            }
            catch (BrarovoException exception)
            {
                Controller.MessageBox.ShowError(exception.Message);
                commitTransaction = false;
            }

            // The order is reloaded and copied into the model whether or not the plugin succeeded,
            // but nothing is removed or saved here.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(Model.Order.Id);
            PaymentModel.Order.Update(order);

            // The full view refresh happens only after a failure or when the plugin turned the
            // numpad off.
            if (!commitTransaction || !enableNumpad)
            {
                PaymentModel.Update(true);
            }
        }

        /// <summary>
        /// Only payment types that allow preliminary payments are enabled in this popup.
        /// </summary>
        protected override bool IsPaymentTypeEnabled(IPaymentType paymentType)
        {
            return paymentType.IsPreliminaryPaymentAllowed();
        }

        /// <summary>
        /// Picking a card 5.1 payment type adds it as a preliminary payment right away, using the
        /// current numpad value.
        /// </summary>
        protected override void SetCurrentPaymentType(PaymentTypeAndCurrency paymentTypeAndCurrency, bool isDefault = false)
        {
            base.SetCurrentPaymentType(paymentTypeAndCurrency);

            var paymentType = Model.CurrentPaymentTypeAndCurrency?.PaymentType;
            if (paymentType != null && paymentType.IsBraratroCard51())
            {
                // 20160118 - 23015974 - Если выбрали braratroCard5.1, то пробуем внести ее в заказ
                AddPreliminaryPayment(Model.CurrentPaymentTypeAndCurrency);
            }
        }

        /// <summary>
        /// Decides whether the payment fits the order's product categories, using the same prices,
        /// discounts and taxes the order uses. An empty order always passes.
        /// </summary>
        protected override bool CheckIsPaymentCompatibleWithProductCategories(IPaymentItem paymentItem)
        {
            if (Model.Order.Items.IsEmpty())
                return true;

            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(Model.Order);
            var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(Model.Order, orderPrices).ToList();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(Model.Order, orderPrices, appliedDiscounts);

            var itemsSumCompatibleWithPayment = Services.Payment.GetItemsSumCompatibleWithPayment(paymentItem.Type, appliedDiscounts, Model.Order, orderPrices, orderTaxes);
            var itemSumIncompatibleWithPayment = Services.Payment.GetItemsSumIncompatibleWithPayment(paymentItem.Type, appliedDiscounts, Model.Order, orderPrices, orderTaxes);

            // Example: with a sum of 1000, compatible products worth 800 and incompatible ones
            // worth 200, a type that gives no change asks the user. A yes cuts the sum to 800 and
            // passes; a no fails.
            if (paymentItem.Sum <= itemsSumCompatibleWithPayment)
            {
                return true;
            }

            // Types that can give change, or orders with no incompatible sum, pass even when the
            // sum exceeds the compatible part.
            if (!paymentItem.Type.CanGiveChange && itemSumIncompatibleWithPayment > 0)
            {
                var result = Controller.MessageBox.ShowYesNo(
                    string.Format(PrepayLocalResources.OrderContainsIncompatibleProductsWarningForPreliminary, paymentItem.Type.Name, CurrencyHelper.MoneyToString(itemsSumCompatibleWithPayment)),
                    PrepayLocalResources.PreliminaryPaymentTitle);

                if (result)
                {
                    paymentItem.Sum = itemsSumCompatibleWithPayment;
                }
                return result;
            }

            return true;
        }

        /// <summary>
        /// Preliminary items are rejected when the order is split across cash registers; all other
        /// items go through the base validation.
        /// </summary>
        protected override void ValidateCanProcessItem(IPaymentItem paymentItem)
        {
            if (paymentItem.IsPreliminary)
            {
                // предварительная оплата в случае сплита по кассам
                if (Services.Config.NeedSplitOrderBetweenCashRegisters)
                {
                    throw new InvalidOperationException("Cannot prepay preliminary payments in multiple cash-register configuration.");
                }
            }
            else
            {
                base.ValidateCanProcessItem(paymentItem);
            }
        }

        /// <summary>
        /// The change sum comes from the preliminary model, as PreliminaryPaymentsPay also uses it.
        /// </summary>
        protected override decimal GetChangeSum()
        {
            return PaymentModel.ChangeSum;
        }

        /// <summary>
        /// Change for the selected item is how far it plus the already processed payments go past
        /// the order total, never below zero.
        /// </summary>
        protected override decimal GetCurrentItemChangeSum()
        {
            var paymentItem = PaymentModel.SelectedItem;
            // Example: a sum of 500 with 300 processed on a total of 700 gives 100; a sum of 400
            // gives 0.
            return paymentItem == null ? 0 : Math.Max(paymentItem.Sum + Model.Order.ProcessedPaymentsSum() - Model.OrderTotalSum, 0);
        }
    }
}
