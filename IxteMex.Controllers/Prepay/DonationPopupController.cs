/*
 * Drives a popup where a cashier adds donation payment items to an order or removes them. The
 * constructor subscribes to server changes of payment and donation types. It then loads the
 * donation types and the payment types they allow, and resets the payment type. Picking a payment
 * type also picks a donation type that has an account for it, and AddPrepay uses that pair with
 * the entered amount. Deleting an item first checks that the item's cafe session is still the open
 * one for its register, then deletes it under a progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Prepay
{
    public sealed class DonationPopupController : PrepayPopupControllerBase
    {
        /// <summary>
        /// Register passed to AddDonation when a donation is added from this popup.
        /// </summary>
        private readonly ICashRegister cashRegister;

        private IDonationModel DonationModel
        {
            // The constructor hands the base an IDonationModel, so this cast holds for the model
            // the controller was built with.
            get { return (IDonationModel) Model; }
        }

        public DonationPopupController(
            [NotNull] IDonationModel model,
            [NotNull] ICashRegister cashRegister,
            [NotNull] IPopup popup,
            [NotNull] ILockedObjectsToken token)
            : base(model, popup, token)
        {
            this.cashRegister = cashRegister;

            // Lists are reloaded whenever payment or donation types change on the server. They are
            // also loaded once here so the popup opens with current data before the payment type
            // is reset.
            SubscribeOnBatchServerEntityChange<IPaymentType, IDonationType>(UpdateDonationTypes);
            UpdateDonationTypes();
            ResetPaymentType();
        }

        private void UpdateDonationTypes()
        {
            var types = DonationModel.Order.GetAvailableDonationTypes();

            // Payment types come from every available donation type, with duplicates removed and
            // only those allowing donations kept. For example, two donation types both linked to
            // one cash type yield that cash type once.
            var paymentTypes = types
                .SelectMany(dt => dt.GetAssociatedPaymentTypes())
                .Distinct()
                .Where(paymentType => paymentType.IsDonationAllowed);

            Model.UpdatePaymentTypes(paymentTypes);
            DonationModel.UpdateDonationTypes(types);
            // After the lists change, the view is refreshed and the current selection is sent
            // again so the view keeps showing it.
            Events.OnUpdatePrepayViewPaymentTypes(this);
            Events.OnSetPrepayPaymentTypeInView(this, Model.CurrentPaymentTypeAndCurrency);
        }

        protected override void SetCurrentPaymentType(PaymentTypeAndCurrency paymentTypeAndCurrency, bool isDefault = false)
        {
            // A null payment type clears both the payment type and the donation type.
            if (paymentTypeAndCurrency == null)
            {
                SetCurrentDonationType(null, null);
                return;
            }

            // Only donation types that hold an account for this payment type are candidates.
            var availableDonationTypes = DonationModel.DonationTypes
                .Where(dt => dt.TryGetAccountFor(paymentTypeAndCurrency.PaymentType) != null).ToList();

            var paymentType = paymentTypeAndCurrency.PaymentType;

            // A single candidate is taken as is. For a default pick, the first by name wins, so
            // "Charity" comes before "Fund". Otherwise the cashier chooses from a popup sorted by
            // name.
            var donationType = availableDonationTypes.Count == 1
                ? availableDonationTypes.Single()
                : isDefault ? availableDonationTypes.OrderBy(t => t.Name).First()
                : ViewManager.ShowChooserPopup(availableDonationTypes.OrderBy(t => t.Name),
                       dt => string.Format(PrepayLocalResources.DonationWithPaymentChooserText, dt.Name, paymentType.Name),
                       PaymentPageLocalResources.ChooseDonationTypeTitle
                   ).GetValueOrDefault();

            // With no choice made in the chooser, the current selection stays unchanged.
            if (donationType == null)
                return;

            SetCurrentDonationType(donationType, paymentTypeAndCurrency);
        }

        private void SetCurrentDonationType(
            [CanBeNull] IDonationType donationType,
            [CanBeNull] PaymentTypeAndCurrency paymentTypeAndCurrency)
        {
            // The payment type and the donation type are always set together, so the donation type
            // matches the payment type. A null pair also clears the numpad's additional currency.
            Model.CurrentPaymentTypeAndCurrency = paymentTypeAndCurrency;
            DonationModel.CurrentDonationType = donationType;
            Events.OnSetPrepayPaymentTypeInView(this, paymentTypeAndCurrency);

            Model.Numpad.SetAdditionalCurrency(paymentTypeAndCurrency?.AdditionalCurrency);
        }

        protected override void ProcessItem(object sender, RoutedEventArgs e)
        {
            throw new NotSupportedException("Cannot process donation item.");
        }

        protected override void DeleteItem(object sender, RoutedEventArgs e)
        {
            var itemModel = Model.SelectedItem;

            if (itemModel == null)
                return;

            // The selected row must match exactly one donation of the order by Id and carry
            // donation info. Otherwise the model and the order disagree, and an exception is
            // thrown.
            var item = Model.Order.Donations.SingleOrDefault(p => p.Id == itemModel.Id);
            if (item == null)
                throw new InvalidOperationException(
                    $"Order {Model.Order.ToLogString()} does not contain donation payment item [{itemModel.Id}].");
            if (item.DonationInfo == null)
                throw new InvalidOperationException(
                    $"Donation payment item {item} does not contain donation info.");

            // Only the cafe session is used here. A null session means the item's session is
            // closed, so the cashier is told and nothing is deleted.
            var (_, cafeSession) = Controller.Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(item.SessionId, itemModel.CashRegister);

            if (cafeSession == null)
            {
                MessageBox.ShowOk(PrepayLocalResources.CafeSessionIsClosed, PrepayLocalResources.DonationReturn);
                return;
            }

            // The token holds the cafe session for the whole deletion and is released when the
            // using block ends. A null token means the session could not be taken.
            using (var token = Controller.Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
            {
                if (token == null)
                {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return;
                }
                // The session must still be the same instance registered for its cash register. A
                // different object there means it was closed and replaced, so its number is
                // reported.
                if (!ReferenceEquals(cafeSession, Controller.Services.CafeSessions[cafeSession.CashRegister]))
                {
                    MessageBox.ShowError(string.Format(AdditionalOperationsLocalResources.CafeSessionIsClosedFormat, cafeSession.Number));
                    return;
                }

                Log.DebugFormat(
                    $"Donation payment item {item} (sum = {itemModel.Sum}) deletion for order {Model.Order.ToLogString()} started.");

                // DeleteDonation reports its own BrarovoException failures, so after them the
                // popup still goes on to close or refresh.
                ViewManager.ExecuteWithProgressBar(
                    changeMessage => DeleteDonation(cafeSession, item, CurrentUser, changeMessage),
                    PrepayLocalResources.DonationReturn);

                if (Controller.Services.Config.CloseWindowAfterPrepay)
                    ClosePopup();
                else
                    DonationModel.Update(false);
            }
        }

        private void DeleteDonation(
            [NotNull] ICafeSession cafeSession,
            [NotNull] IPaymentItem item,
            [NotNull] IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            try
            {
                Controller.Services.Orders.DeleteDonation(Model.Order, cafeSession, item, cashier, LockedObjectsToken,
                    changeProgressBarMessage);

                Log.DebugFormat(
                    $"Donation payment item {item} (sum = {item.Sum}) deletion for order {Model.Order.ToLogString()} completed.");
            }
            catch (BrarovoException ex)
            {
                Log.Error(ex);
                UiDispatcher.Execute(
                    () => MessageBox.ShowOk(ex.Message, PrepayLocalResources.DonationReturn));
            }
        }

        protected override void AddPrepay()
        {
            // Both the payment type and the donation type must already be set, which
            // SetCurrentPaymentType does together.
            if (Model.CurrentPaymentTypeAndCurrency == null)
                throw new InvalidOperationException($"{nameof(Model.CurrentPaymentTypeAndCurrency)} cannot be null.");
            if (DonationModel.CurrentDonationType == null)
                throw new InvalidOperationException($"{nameof(DonationModel.CurrentDonationType)} cannot be null.");

            var account = DonationModel.CurrentDonationType.TryGetAccountFor(Model.CurrentPaymentTypeAndCurrency.PaymentType);
            // With no account for this pair, nothing is added and no message is shown.
            if (account == null)
                return;

            // The numpad value is the amount. A false result leaves the popup as it is.
            var success = Controller.Controllers
                .GetDonationOperations()
                .AddDonation(Model.Order,
                    DonationModel.CurrentDonationType,
                    Model.CurrentPaymentTypeAndCurrency,
                    account,
                    Model.Numpad.DecimalValue,
                    Model.CurrencyRates,
                    cashRegister,
                    LockedObjectsToken);
            if (!success)
                return;

            if (Controller.Services.Config.CloseWindowAfterPrepay)
                ClosePopup();
            else
            {
                // When the popup stays open, the model is refreshed and the payment type reset,
                // ready for the next donation.
                DonationModel.Update(true);
                ResetPaymentType();
            }
        }
    }
}
