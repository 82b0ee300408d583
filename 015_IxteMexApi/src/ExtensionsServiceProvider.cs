extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.V4;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using V5Cheques = IxteMexApiV5::IxteMex.Api.V5.Data.Cheques;
using V6Cheques = IxteMexApiV6::IxteMex.Api.Data.Cheques;

namespace IxteMex.Api
{
    /// <summary>
    /// Fans each host event out to the V4, V5 and V6 notification providers in that order and
    /// merges any results.
    /// </summary>
    internal sealed class ExtensionsServiceProvider : IExtensionsServiceProvider
    {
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
            // Calls are sequential with no catch, so an exception from an earlier version stops
            // the later versions from being notified.
            serviceV4.NotifyOnUnknownScreenChanged();
            serviceV5.NotifyOnUnknownScreenChanged();
            serviceV6.NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOrderEditScreenChanged(IBaseOrderEntity baseOrder)
        {
            serviceV4.NotifyOnOrderEditScreenChanged(baseOrder);
            serviceV5.NotifyOnOrderEditScreenChanged(baseOrder);
            serviceV6.NotifyOnOrderEditScreenChanged(baseOrder);
        }

        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity baseOrder)
        {
            serviceV4.NotifyOnOrderPayScreenChanged(baseOrder);
            serviceV5.NotifyOnOrderPayScreenChanged(baseOrder);
            serviceV6.NotifyOnOrderPayScreenChanged(baseOrder);
        }

        public IReadOnlyCollection<BillCheque> RaiseBillChequePrinted(Guid orderId)
        {
            IReadOnlyCollection<Front.Api.V4.Data.Cheques.BillCheque> v4Cheques = serviceV4.OnBillChequePrinting(orderId);
            IReadOnlyCollection<Front.Api.V5.Data.Cheques.BillCheque> v5Cheques = serviceV5.OnBillChequePrinting(orderId);
            IReadOnlyCollection<Front.Api.V6.Data.Cheques.BillCheque> v6Cheques = serviceV6.OnBillChequePrinting(orderId);

            // Result order is all V4 additions, then V5, then V6; for example 1, 0 and 2 additions
            // give a list of 3 with the V4 one first.
            return v4Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).
                Concat(
                    v5Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))).
                Concat(
                    v6Cheques.Select(x => new BillCheque(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))).
                ToList();
        }

        public void RaiseReportOnCafeSessionClosing(IPluginPrinter printer, IPluginProgressBar progressBar)
        {
            serviceV4.OnCafeSessionClosing(printer, progressBar);
            serviceV5.OnCafeSessionClosing(printer, progressBar);
            serviceV6.OnCafeSessionClosing(printer, progressBar);
        }

        public void RaiseReportOnCafeSessionOpening(IPluginPrinter printer, IPluginProgressBar progressBar)
        {
            serviceV4.OnCafeSessionOpening(printer, progressBar);
            serviceV5.OnCafeSessionOpening(printer, progressBar);
            serviceV6.OnCafeSessionOpening(printer, progressBar);
        }

        public CashRegisterChequeExtensions RaiseCashRegisterChequePrinted(Guid orderId)
        {
            IReadOnlyCollection<Front.Api.V4.Data.Cheques.CashCheque> v4Cheques = serviceV4.OnCashChequePrinting(orderId);
            IReadOnlyCollection<V5Cheques.CashCheque> v5Cheques = serviceV5.OnCashChequePrinting(orderId);
            IReadOnlyCollection<V6Cheques.CashCheque> v6Cheques = serviceV6.OnCashChequePrinting(orderId);

            // Before and after parts are collected separately but in the same version order, so
            // index i of each sequence comes from the same cheque.
            return new CashRegisterChequeExtensions(v4Cheques.Select(x => x.BeforeCheque).
                Concat(
                    v5Cheques.Select(x => x.BeforeCheque)).
                Concat(
                    v6Cheques.Select(x => x.BeforeCheque)),
                v4Cheques.Select(x => x.AfterCheque).
                Concat(
                    v5Cheques.Select(x => x.AfterCheque)).
                Concat(
                    v6Cheques.Select(x => x.AfterCheque)));
        }

        public bool HasNavigatingToPaymentScreenListeners
        {
            // True if any version has a subscriber, letting the caller skip the navigation step
            // when none do.
            get { return serviceV4.HasNavigatingToPaymentScreenListeners || serviceV5.HasNavigatingToPaymentScreenListeners || serviceV6.HasNavigatingToPaymentScreenListeners; }
        }

        public void OnNavigatingToPaymentScreen(IBaseOrderEntity order, IPointOfSale pointOfSale, ILockedObjectsToken token, IPluginProgressBar progressBar)
        {
            // Only V6 receives the point of sale; V4 and V5 get the order, token and progress bar
            // alone.
            serviceV4.OnNavigatingToPaymentScreen(order, token, progressBar);
            serviceV5.OnNavigatingToPaymentScreen(order, token, progressBar);
            serviceV6.OnNavigatingToPaymentScreen(order, pointOfSale, token, progressBar);
        }

        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            // V4 has no such event, so only V5 and V6 text lines are gathered, V5 first.
            return serviceV5.OnBeforeServiceCheque(order, progressBar).Concat(serviceV6.OnBeforeServiceCheque(order, progressBar)).ToList();
        }

        public void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, IPluginProgressBar progressBar)
        {
            // Like the other service-cheque and bill hooks, only V5 and V6 are notified.
            serviceV5.OnServiceChequePrinted(order, token, progressBar);
            serviceV6.OnServiceChequePrinted(order, token, progressBar);
        }

        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            return serviceV5.OnBeforeOrderBill(order, progressBar).Concat(serviceV6.OnBeforeOrderBill(order, progressBar)).ToList();
        }

        public void RaiseOrderDividedByCashRegisters(Guid sourceOrderId, Guid[] splittedOrdersIds)
        {
            serviceV4.OnOrderSplitByCashRegisters(sourceOrderId, splittedOrdersIds);
            serviceV5.OnOrderSplitByCashRegisters(sourceOrderId, splittedOrdersIds);
            serviceV6.OnOrderSplitByCashRegisters(sourceOrderId, splittedOrdersIds);
        }

        public void RaiseOrderStorned(IBaseOrderEntity order)
        {
            serviceV4.OnOrderStorning(order);
            serviceV5.OnOrderStorning(order);
            serviceV6.OnOrderStorning(order);
        }

        public void NotifyOrderBillCancelled(IBaseOrderEntity order)
        {
            serviceV4.NotifyOrderBillCancelled(order);
            serviceV5.NotifyOrderBillCancelled(order);
            serviceV6.NotifyOrderBillCancelled(order);
        }

        public IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, IPluginProgressBar progressBar)
        {
            return serviceV5.OnBeforeDeletePrintedItem(order, progressBar).Concat(serviceV6.OnBeforeDeletePrintedItem(order, progressBar)).ToList();
        }
    }
}
