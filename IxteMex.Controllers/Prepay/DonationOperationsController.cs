/*
 * Adds a donation to an order as a payment item and rolls the item back if the service refuses it.
 * The public AddDonation checks its arguments and builds the item through CreatePaymentItem. That
 * step may pick a foreign-currency cash item and may initialise an external payment. It then
 * attaches donation info, opens the register's cafe session and hands the work to a progress-bar
 * callback. The callback calls the orders service; on a BrarovoException it cancels the item
 * through CancelPaymentItem and shows an error unless the exception is silent.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.OrderChanges;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace IxteMex.Controllers.Prepay
{
    internal sealed class DonationOperationsController : OperationsController, IDonationOperationsController
    {
        /// <summary>
        /// Returns false only when the item could not be built or the cafe session is closed; the
        /// user has already been shown why. True means the donation was started, not that it
        /// succeeded.
        /// </summary>
        public bool AddDonation(
            [NotNull] IBaseOrderBuilder order,
            [NotNull] IDonationType donationType,
            [NotNull] PaymentTypeAndCurrency paymentType,
            [NotNull] IAccount account,
            decimal sum,
            [NotNull] IReadOnlyDictionary<IAdditionalCurrency, decimal> currencyRates,
            [NotNull] ICashRegister cashRegister,
            [NotNull] ILockedObjectsToken token,
            Guid? guestId = null)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (donationType == null)
            {
                throw new ArgumentNullException(nameof(donationType));
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            if (account == null)
            {
                throw new ArgumentNullException(nameof(account));
            }
            if (currencyRates == null)
            {
                throw new ArgumentNullException(nameof(currencyRates));
            }
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // A null item means the user has already seen an error box or the external payment
            // setup declined, so there is nothing to add.
            var item = CreatePaymentItem(order, paymentType, sum, currencyRates, guestId);
            if (item == null)
            {
                return false;
            }
            // Donation info is attached before the session check, so on a closed session the built
            // item is just dropped.
            item.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

            // The using block encloses the progress-bar call, so the session handle is disposed
            // only after that call returns.
            using (var invoice = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (invoice == null)
                {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return false;
                }
                var cafeSession = Services.CafeSessions[cashRegister];

                Log.DebugFormat(
                    $"Donation payment item {item} (sum = {item.Sum}) addition for order {order.ToLogString()} started.");
                // The lambda captures the current user as cashier and passes the progress bar's
                // message setter down to the service.
                ViewManager.ExecuteWithProgressBar(
                    changeMessage =>
                        AddDonation(order, cafeSession, item, CurrentUser, changeMessage, token),
                    PrepayLocalResources.Donating);
                return true;
            }
        }

        /// <summary>
        /// Returns null after a configuration error box or a declined external initialisation;
        /// other exceptions propagate to the caller.
        /// </summary>
        private IPaymentItem CreatePaymentItem(IBaseOrder order, PaymentTypeAndCurrency paymentTypeAndCurrency, decimal sum, IReadOnlyDictionary<IAdditionalCurrency, decimal> currencyRates, Guid? guestId)
        {
            if (paymentTypeAndCurrency == null)
            {
                throw new ArgumentNullException(nameof(paymentTypeAndCurrency));
            }
            // Zero or negative sums are rejected outright rather than producing an empty payment.
            if (sum <= 0)
            {
                throw new InvalidOperationException();
            }

            IPaymentItem item;
            try
            {
                // A currency-specific item is built only for cash payment types with an additional
                // currency; the rate comes from currencyRates, whose indexer throws if that
                // currency has no entry.
                item = paymentTypeAndCurrency.PaymentType is ICashPaymentType cashPaymentType
                       && paymentTypeAndCurrency.AdditionalCurrency != null
                           ? Services.Orders.CreatePaymentItem(
                               cashPaymentType, new CurrencyInfo(paymentTypeAndCurrency.AdditionalCurrency, currencyRates[paymentTypeAndCurrency.AdditionalCurrency]), guestId)
                           : Services.Orders.CreatePaymentItem(paymentTypeAndCurrency.PaymentType, guestId);
            }
            catch (ExternalPaymentTypeConfigurationException e)
            {
                // An empty exception message falls back to a generic text naming the payment type.
                var message = string.IsNullOrEmpty(e.Message)
                                  ? string.Format(PrepayLocalResources.PaymentTypeNotConfigured, paymentTypeAndCurrency.PaymentType.Name)
                                  : e.Message;
                MessageBox.ShowError(message);
                return null;
            }

            // For a currency item the entered sum is kept in that currency, and item.Sum holds its
            // value converted with the same rate.
            if (item.CurrencyInfo != null)
            {
                item.CurrencyInfo.Sum = sum;
                item.Sum = CurrencyHelper.GetSumInCurrentCurrency(currencyRates[item.CurrencyInfo.Currency], sum);
            }
            else
            {
                item.Sum = sum;
            }

            // External items must also be initialised against the order; a false result aborts the
            // donation without further messages.
            if (item is IExternalPaymentItem externalPaymentItem
                && !Controllers.GetPaymentInitialization().InitializeExternalPaymentItem(externalPaymentItem, order))
            {
                return null;
            }

            return item;
        }

        /// <summary>
        /// Runs inside the progress bar. On a BrarovoException the item is cancelled first and
        /// only then reported. Silent exceptions are logged without an error box.
        /// </summary>
        private void AddDonation(
            [NotNull] IBaseOrderBuilder order, [NotNull] ICafeSession cafeSession, [NotNull] IPaymentItem item,
            [NotNull] IUser cashier, [NotNull] Action<string> changeProgressBarMessage, [NotNull] ILockedObjectsToken token)
        {
            try
            {
                Services.Orders.AddDonation(order, cafeSession, item, cashier, token, changeProgressBarMessage);
                Log.DebugFormat($"Donation payment item {item} (sum = {item.Sum}) addition for order №{order.Number} [{order.Id}] completed.");
            }
            catch (BrarovoException e)
            {
                // Silent exceptions still go through logging and cancellation; only the error box
                // is skipped.
                var isSilent = e is SilentBrarovoException;
                Log.Warn("Donation addition failed.", e);
                CancelPaymentItem(order, item, cafeSession, cashier, changeProgressBarMessage, token);
                if (!isSilent)
                {
                    // The error box is routed through UiDispatcher because this code runs inside
                    // the progress-bar callback.
                    UiDispatcher.Execute(() => MessageBox.ShowError(string.Format(PrepayLocalResources.ErrorDonating, e.Message)));
                }
            }
        }

        /// <summary>
        /// Cancellation is best effort: a BrarovoException here is only logged, so the caller can
        /// still report the original failure.
        /// </summary>
        private void CancelPaymentItem(
            IBaseOrderBuilder order,
            IPaymentItem item,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage,
            ILockedObjectsToken token)
        {
            if (item.Status.In(PaymentItemStatus.RemovedWithoutPrinting, PaymentItemStatus.Removed))
            {
                Log.InfoFormat($"Payment item {item} status is {item.Status}. No need to unprocess.");
            }

            try
            {
                item.Cancel(order, token, cafeSession, cashier, changeProgressBarMessage);
                Log.Info($"Payment item {item} cancelled.");
            }
            catch (BrarovoException e)
            {
                Log.Warn($"Payment item {item} cancelation failed.");
                Log.Warn(e);
            }
        }
    }
}
