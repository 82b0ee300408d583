/*
 * Host events are passed on to the shared V4, V5 and V6 notifications providers, always in that
 * order, and any results they return are merged in the same order. Each method adapts its
 * arguments to each version. V4 and V5 get the host's progress bar and printer objects. V6 gets
 * the progress bar's ChangeMessage method plus extra context such as the user, cash register,
 * point of sale or payment split mode. Some events exist only from V5 on, so V4 is skipped there.
 * The factory creates one instance, lazily, from the same providers that per-plugin notification
 * services are given, which is how an event raised here reaches plugin subscribers.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V4;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using V4Cheques = IxteMexApiV4::IxteMex.Api.V4.Data.Cheques;
using V5Cheques = IxteMexApiV5::IxteMex.Api.V5.Data.Cheques;
using V6Cheques = IxteMexApiV6::IxteMex.Api.Data.Cheques;
using V6ProgressBar = IxteMexApiV6::IxteMex.Api.UI.IProgressBar;

namespace IxteMex.Api
{
    internal sealed class ExtensionsServiceProvider : IExtensionsServiceProvider
    {
        /// <summary>
        /// These hold the shared per-version providers. The constructor rejects null for each one,
        /// so every method can call all three without further checks.
        /// </summary>
        private readonly IxteMex.Api.V4.NotificationsProvider serviceV4;
        private readonly IxteMex.Api.V5.NotificationsProvider serviceV5;
        private readonly IxteMex.Api.V6.NotificationsProvider serviceV6;

        public ExtensionsServiceProvider(IxteMex.Api.V4.NotificationsProvider serviceV4, IxteMex.Api.V5.NotificationsProvider serviceV5,
            IxteMex.Api.V6.NotificationsProvider serviceV6)
        {
            if (serviceV4 == null)
                throw new ArgumentNullException("serviceV4");
            if (serviceV5 == null)
                throw new ArgumentNullException("serviceV5");
            if (serviceV6 == null)
                throw new ArgumentNullException("serviceV6");

            this.serviceV4 = serviceV4;
            this.serviceV5 = serviceV5;
            this.serviceV6 = serviceV6;
        }

        public void NotifyOnUnknownScreenChanged()
        {
            serviceV4.NotifyOnUnknownScreenChanged();
            serviceV5.NotifyOnUnknownScreenChanged();
            serviceV6.NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity baseOrder)
        {
            serviceV4.NotifyOnOrderEditScreenChanged(baseOrder);
            serviceV5.NotifyOnOrderEditScreenChanged(baseOrder);
            serviceV6.NotifyOnOrderEditScreenChanged(baseOrder);
        }

        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity baseOrder, PaymentSplitMode paymentSplitMode)
        {
            // V4 and V5 handlers receive only the order; the payment split mode reaches V6 alone.
            serviceV4.NotifyOnOrderPayScreenChanged(baseOrder);
            serviceV5.NotifyOnOrderPayScreenChanged(baseOrder);
            serviceV6.NotifyOnOrderPayScreenChanged(baseOrder, paymentSplitMode);
        }

        public IReadOnlyCollection<BillCheque> RaiseBillChequePrinted(Guid orderId)
        {
            // Each version is asked in turn, V4 first. With 1 V4, 0 V5 and 2 V6 cheques, the
            // returned list holds the V4 cheque followed by the two V6 ones.
            IReadOnlyCollection<V4Cheques.BillCheque> v4Cheques = serviceV4.OnBillChequePrinting(orderId);
            IReadOnlyCollection<V5Cheques.BillCheque> v5Cheques = serviceV5.OnBillChequePrinting(orderId);
            IReadOnlyCollection<ChequeExtensions> v6Cheques = serviceV6.OnBillChequePrinting(orderId);

            // ToList runs the merged query before returning, so callers get a filled list rather
            // than a deferred sequence.
            return v4Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).
                Concat(
                    v5Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))).
                Concat(
                    v6Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))).
                ToList();
        }

        public void RaiseReportOnCafeSessionClosing(IPluginPrinter printer, IPluginProgressBar progressBar, ICashRegister cashRegister)
        {
            // V4 and V5 receive the printer and progress bar; V6 instead receives the cash
            // register and only the progress bar's ChangeMessage method.
            serviceV4.OnCafeSessionClosing(printer, progressBar);
            serviceV5.OnCafeSessionClosing(printer, progressBar);
            // progressBar must also implement the V6 IProgressBar, or this cast throws
            // InvalidCastException after the V4 and V5 handlers have already run. The same holds
            // for every such cast in this class.
            serviceV6.OnCafeSessionClosing(cashRegister, ((V6ProgressBar)progressBar).ChangeMessage);
        }

        public void RaiseReportOnCafeSessionOpening(IPluginPrinter printer, IPluginProgressBar progressBar, ICashRegister cashRegister)
        {
            serviceV4.OnCafeSessionOpening(printer, progressBar);
            serviceV5.OnCafeSessionOpening(printer, progressBar);
            serviceV6.OnCafeSessionOpening(cashRegister, ((V6ProgressBar)progressBar).ChangeMessage);
        }

        public CashRegisterChequeExtensions RaiseCashRegisterChequePrinted(Guid orderId)
        {
            IReadOnlyCollection<V4Cheques.CashCheque> v4Cheques = serviceV4.OnCashChequePrinting(orderId);
            IReadOnlyCollection<V5Cheques.CashCheque> v5Cheques = serviceV5.OnCashChequePrinting(orderId);
            // V6 returns a single combined extensions object rather than a collection per plugin,
            // so its BeforeCheque and AfterCheque sequences are appended whole.
            CashRegisterChequeExtensions v6Cheques = serviceV6.OnCashChequePrinting(orderId);

            // Before-cheque parts from all versions form the first argument and after-cheque parts
            // the second, each ordered V4, V5, V6.
            return new CashRegisterChequeExtensions(v4Cheques.Select(x => x.BeforeCheque).
                Concat(
                    v5Cheques.Select(x => x.BeforeCheque)).
                Concat(
                    v6Cheques.BeforeCheque),
                v4Cheques.Select(x => x.AfterCheque).
                Concat(
                    v5Cheques.Select(x => x.AfterCheque)).
                Concat(
                    v6Cheques.AfterCheque));
        }

        public bool HasNavigatingToPaymentScreenListeners
        {
            // The || stops at the first version that reports listeners; V6 names the same check
            // HasNavigatingToPaymentScreenHandlers.
            get { return serviceV4.HasNavigatingToPaymentScreenListeners || serviceV5.HasNavigatingToPaymentScreenListeners || serviceV6.HasNavigatingToPaymentScreenHandlers; }
        }

        public void OnNavigatingToPaymentScreen(IBaseOrderEntity order, IPointOfSale pointOfSale, ILockedObjectsToken token, IPluginProgressBar progressBar)
        {
            // V4 and V5 get no point of sale. V6 also gets a PaymentScreenContext built from
            // pointOfSale.CashRegister, which is read only after the V4 and V5 calls, so a null
            // pointOfSale throws after those handlers have run.
            serviceV4.OnNavigatingToPaymentScreen(order, token, progressBar);
            serviceV5.OnNavigatingToPaymentScreen(order, token, progressBar);
            serviceV6.OnNavigatingToPaymentScreen(order, pointOfSale, token, ((V6ProgressBar)progressBar).ChangeMessage, new PaymentScreenContext(pointOfSale.CashRegister));
        }

        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            // V4 has no such event, so only V5 and V6 text lines are gathered, V5 first.
            // This form carries no item ids nor lock, so V6 is given none (its handlers get the order).
            return serviceV5.OnBeforeServiceCheque(order, progressBar).Concat(serviceV6.OnBeforeServiceCheque(order, Array.Empty<Guid>(), LockedObjectsTokenExtensions.Empty, ((V6ProgressBar)progressBar).ChangeMessage)).ToList();
        }

        public void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, IPluginProgressBar progressBar)
        {
            // V4 has no service-cheque-printed event, so only V5 and V6 are told.
            serviceV5.OnServiceChequePrinted(order, token, progressBar);
            serviceV6.OnServiceChequePrinted(order, token, ((V6ProgressBar)progressBar).ChangeMessage);
        }

        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            // No cashier nor lock comes with this form; V6's handlers get the order alone.
            return serviceV5.OnBeforeOrderBill(order, progressBar).Concat(serviceV6.OnBeforeOrderBill(order, null, LockedObjectsTokenExtensions.Empty, ((V6ProgressBar)progressBar).ChangeMessage)).ToList();
        }

        public void RaiseOrderDividedByCashRegisters(IBaseOrderEntity sourceOrder, Guid[] splittedOrdersIds, IUser user)
        {
            // V4 and V5 receive only the source order's id, while V6 receives the whole order and
            // the user.
            serviceV4.OnOrderSplitByCashRegisters(sourceOrder.Id, splittedOrdersIds);
            serviceV5.OnOrderSplitByCashRegisters(sourceOrder.Id, splittedOrdersIds);
            serviceV6.OnOrderSplittedByCashRegisters(sourceOrder, splittedOrdersIds, user);
        }

        public void RaiseOrderStorned(IBaseOrderEntity order, Guid newOrderId, IUser user)
        {
            // V4 and V5 are raised as storning with the order alone; only V6 receives the new
            // order id and the user.
            serviceV4.OnOrderStorning(order);
            serviceV5.OnOrderStorning(order);
            serviceV6.OnOrderStorned(order, newOrderId, user);
        }

        public void NotifyOrderBillCancelled(IBaseOrderEntity order, IUser user)
        {
            // The user who cancelled the bill reaches V6 alone.
            serviceV4.NotifyOrderBillCancelled(order);
            serviceV5.NotifyOrderBillCancelled(order);
            serviceV6.NotifyOrderBillCancelled(order, user);
        }

        public IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            // This form names no items, deletion method nor user, so V6 is given none of them.
            return serviceV5.OnBeforeDeletePrintedItem(order, progressBar).Concat(serviceV6.OnBeforeDeletePrintedItems(order, Array.Empty<Guid>(), null, null, ((V6ProgressBar)progressBar).ChangeMessage)).ToList();
        }
    }
}
