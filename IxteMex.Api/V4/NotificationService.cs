extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.RemotingHelpers;
using IOrder = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    using IReceiptPrinter = IxteMexApiV4::IxteMex.Api.V4.IReceiptPrinter;

    /// <summary>
    /// A plugin's view of the shared V4 NotificationsProvider (after V5's NotificationService).
    /// </summary>
    internal sealed class NotificationService : MarshalByRefObject, IxteMexApiV4::IxteMex.Api.V4.INotificationService
    {
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof (NotificationService));
        private readonly string pluginName;
        private readonly NotificationsProvider provider;
        private readonly Licensing.LicensableOperations allowedOperations;

        public NotificationService(string pluginName, Licensing.LicensableOperations allowedOperations, NotificationsProvider provider)
        {
            if (pluginName == null) throw new ArgumentNullException("pluginName");
            if (provider == null) throw new ArgumentNullException("provider");
            this.pluginName = pluginName;
            this.allowedOperations = allowedOperations;
            this.provider = provider;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnCafeSessionOpening(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnCafeSessionClosing(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IOperationService, IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.BillCheque> callback)
        {
            return provider.SubscribeOnBillChequePrinting(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.CashCheque> callback)
        {
            return provider.SubscribeOnCashChequePrinting(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback)
        {
            return provider.SubscribeOnOrderStorning(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback)
        {
            return provider.SubscribeOnOrderSplitByCashRegisters(callback, allowedOperations, pluginName);
        }

        private static IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityStubUsingException CreateUnexpectedException(string message)
        {
            return new IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityStubUsingException(message);
        }

        public IObservable<IxteMexApiV4::IxteMex.Api.V4.Data.Screens.IScreen> ScreenChanged
        {
            get
            {
                return provider.ScreenChanged
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV4::IxteMex.Api.V4.Data.Screens.IScreen, IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityStubUsingException>(pluginName, "ScreenChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IOrder> OrderBillCancelled
        {
            get
            {
                return provider.OrderBillCancelled
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IOrder, IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityStubUsingException>(pluginName, "OrderBillCancelled", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }
    }
}
