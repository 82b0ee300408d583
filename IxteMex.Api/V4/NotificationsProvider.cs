/*
 * Delivers internal cash-server events to plugins through two mechanisms. Screen changes and bill
 * cancellations use Rx subjects that plugins observe directly. The other events keep per-event
 * collections of subscriptions, each recording a callback, the plugin's licence level and the
 * plugin name. Each Subscribe* method adds a subscription and returns a disposable that removes
 * it. Each On* method passes the event's arguments to the private CallListeners overloads, which
 * call every subscription in turn, log each call, collect filtered results, and drop any
 * subscription whose handler throws.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Screens;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMexApiV4::IxteMex.Api.V4.RemotingHelpers;
using IxteMexApiV4::IxteMex.Api.V4.UI;
using IOrder = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder;
using log4net;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    using IReceiptPrinter = IxteMexApiV4::IxteMex.Api.V4.IReceiptPrinter;
    /// <summary>
    /// Обработчик внутренних событий системы с поддержкой подписки
    /// </summary>
    internal sealed class NotificationsProvider
    {
        /// <summary>
        /// One logger is shared by all instances. CallListeners uses it to write a debug line
        /// before and after each handler call, and an error line when a handler throws.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        /// <summary>
        /// Класс представляет подписку плагина на событие
        /// </summary>
        /// <typeparam name="TListener">Тип обработчика события</typeparam>
        private sealed class Subscription<TListener>
        {
            /// <summary>
            /// Обработчик события
            /// </summary>
            private readonly TListener listener;

            /// <summary>
            /// Требуемый для исполнения обработчика уровень лицензии
            /// </summary>
            private readonly LicensableOperations allowedOperations;

            /// <summary>
            /// Имя плагина
            /// </summary>
            private readonly string pluginName;

            /// <summary>
            /// Обработчик события
            /// </summary>
            public TListener Listener
            {
                get { return listener; }
            }

            /// <summary>
            /// Требуемый для исполнения обработчика уровень лицензии
            /// </summary>
            public LicensableOperations AllowedOperations
            {
                get { return allowedOperations; }
            }

            /// <summary>
            /// Имя плагина
            /// </summary>
            public string PluginName
            {
                get { return pluginName; }
            }
            
            /// <summary>
            /// Создает новый экземпляр класса
            /// </summary>
            /// <param name="listener">Обработчик события</param>
            /// <param name="allowedOperations">Требуемый для исполнения обработчика уровень лицензии</param>
            /// <param name="pluginName">Имя плагина</param>
            public Subscription(TListener listener, LicensableOperations allowedOperations, string pluginName)
            {
                // Both checks run before any field is assigned, so a subscription with a null
                // callback or null plugin name is never created. The plugin name matters later
                // because it appears in every log line and is passed to OperationService.
                if (listener == null) throw new ArgumentNullException("listener");
                if (pluginName == null) throw new ArgumentNullException("pluginName");

                this.listener = listener;
                this.allowedOperations = allowedOperations;
                this.pluginName = pluginName;
            }
        }

        /*** Оповещения об изменении экрана ***/
        private readonly ISubject<IScreen> screenChanged = new Subject<IScreen>();

        /// <summary>
        /// Оповещения об изменении экрана
        /// </summary>
        public IObservable<IScreen> ScreenChanged
        {
            // The subject is exposed as an IObservable, so plugins can only subscribe to it.
            // Subject.OnNext calls each observer synchronously on the notifying thread, and an
            // exception thrown by an observer reaches the caller of the Notify method. This
            // differs from the collection-based events below, which catch handler exceptions.
            get { return screenChanged; }
        }

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий об изменении экрана на неизвестный
        /// </summary>
        public void NotifyOnUnknownScreenChanged()
        {
            // A new UnknownScreen with no order data is pushed on every call, so observers get one
            // notification per call even when the screen kind has not changed.
            screenChanged.OnNext(new UnknownScreen());
        }

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий об изменении экрана на экран редактирования заказа
        /// </summary>
        /// <param name="baseOrder">Текущий заказ</param>
        public void NotifyOnOrderEditScreenChanged(IBaseOrderEntity baseOrder)
        {
            // The order is projected once here, and every observer of this notification receives
            // that same projection.
            screenChanged.OnNext(new OrderEditScreen { Order = Projector.CreateFrom(baseOrder) });
        }

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий об изменении экрана на экран оплаты заказа
        /// </summary>
        /// <param name="baseOrder">Текущий заказ</param>
        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity baseOrder)
        {
            // This works like the edit-screen notification, but the payload is an OrderPayScreen
            // so observers can tell the two screens apart by type.
            screenChanged.OnNext(new OrderPayScreen { Order = Projector.CreateFrom(baseOrder) });
        }

        /*** Оповещения об отмене пречека ***/
        private readonly ISubject<IOrder> orderBillCancelled = new Subject<IOrder>();

        /// <summary>
        /// Оповещения об отмене пречека
        /// </summary>
        public IObservable<IOrder> OrderBillCancelled
        {
            get { return orderBillCancelled; }
        }

        /// <summary>
        /// Уведомить слушателей, что для заказа <param name="baseOrder"/> был отменен пречек.
        /// </summary>
        /// <param name="baseOrder">Заказ</param>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder)
        {
            // The argument is checked before projecting, so a null order raises
            // ArgumentNullException here instead of failing inside Projector.
            if (baseOrder == null) throw new ArgumentNullException("baseOrder");
            orderBillCancelled.OnNext(Projector.CreateFrom(baseOrder));
        }

        /*** Оповещения об открытии и закрытии рабочего дня ***/

        /// <summary>
        /// Представляет события меняющиеся в UI-потоке при открытии рабочего дня
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>> cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>();

        /// <summary>
        /// Представляет события меняющиеся в UI-потоке при закрытии рабочего дня
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>> cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>();

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий об открытии рабочего дня
        /// </summary>
        /// <param name="receiptPrinter">Принтер чеков</param>
        /// <param name="progressBar">Прогресс-бар</param>
        public void OnCafeSessionOpening(IReceiptPrinter receiptPrinter, IProgressBar progressBar)
        {
            if (receiptPrinter == null) throw new ArgumentNullException("receiptPrinter");
            if (progressBar == null) throw new ArgumentNullException("progressBar");

            // Every opening listener receives the same printer and progress bar. A listener that
            // throws is logged and unsubscribed, and the remaining listeners still run.
            CallListeners(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Listener.Invoke(receiptPrinter, progressBar));
        }

        /// <summary>
        /// Disposing the returned object is the only way to remove this subscription, apart from
        /// automatic removal after the handler throws.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IProgressBar> callback, LicensableOperations allowedOperations, string pluginName)
        {
            return Subscribe(cafeSessionOpeningSubscriptions, callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IProgressBar> callback, LicensableOperations allowedOperations, string pluginName)
        {
            // Closing subscriptions are stored in a separate collection, so a plugin that needs
            // both events must subscribe to each one.
            return Subscribe(cafeSessionClosingSubscriptions, callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий закрытии рабочего дня
        /// </summary>
        /// <param name="receiptPrinter">Принтер чеков</param>
        /// <param name="progressBar">Прогресс-бар</param>
        public void OnCafeSessionClosing(IReceiptPrinter receiptPrinter, IProgressBar progressBar)
        {
            if (receiptPrinter == null) throw new ArgumentNullException("receiptPrinter");
            if (progressBar == null) throw new ArgumentNullException("progressBar");

            // This mirrors OnCafeSessionOpening but notifies the closing collection. The null
            // checks run before any listener is called.
            CallListeners(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Listener.Invoke(receiptPrinter, progressBar));
        }

        /*** Подписка на событие перехода к оплате заказа ***/

        /// <summary>
        /// Подписки на событие перехода к оплате заказа
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>> navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>>();

        /// <summary>
        /// Подписка на событие перехода к оплате заказа, события вызывается в UI-потоке
        /// </summary>
        /// <param name="callback">Делегат, который будет вызываться при обработке этого события. Лучше передавать статический не анонимный метод, чтобы единожны подписавшись в 
        /// OnPluginLoaded-ивенте не получить утечку памяти из-за недоотписки.</param>
        /// <param name="allowedOperations">Уровень лицензии, требуемый для исполнения обработчика</param>
        /// <param name="pluginName">Имя плагина</param>
        /// <returns>Интерфейс отписки от события</returns>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IOperationService, IProgressBar> callback, LicensableOperations allowedOperations, string pluginName)
        {
            // The license level and plugin name stored here are later used to build the
            // OperationService handed to this callback.
            return Subscribe(navigatingToPaymentScreenSubscriptions, callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// Оповестить (в UI-потоке) слушателей событий перехода к оплате заказа <param name="baseOrder"/>
        /// </summary>
        /// <param name="baseOrder">Заказ</param>
        /// <param name="token">Токен блокировок</param>
        /// <param name="progressBar">Прогресс-бар</param>
        public void OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, ILockedObjectsToken token, IProgressBar progressBar)
        {
            // Only baseOrder.Id is passed on, so baseOrder must not be null. The order-aware
            // CallListeners overload reloads and projects the order separately for each listener,
            // so each listener sees the entity as stored at the moment of its own call.
            CallListeners(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, token,
                 (s, order, operationService) => s.Listener.Invoke(order, operationService, progressBar));
        }

        /// <summary>
        /// Lets callers skip preparation work when no plugin listens. The count is read once and
        /// can change right after if another thread subscribes or unsubscribes.
        /// </summary>
        public bool HasNavigatingToPaymentScreenListeners { get { return navigatingToPaymentScreenSubscriptions.Count > 0; } }

        /// <summary>
        /// Each subscriber here is a function that returns a bill cheque for a given order id.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.BillCheque>>> billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.BillCheque>>>();

        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.BillCheque> callback, LicensableOperations allowedOperations, string pluginName)
        {
            return Subscribe(billChequePrintingSubscriptions, callback, allowedOperations, pluginName);
        }

        public IReadOnlyCollection<IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.BillCheque> OnBillChequePrinting(Guid orderId)
        {
            // Results that are null are discarded. For example, with three listeners where the
            // first returns a cheque, the second returns null and the third throws, the method
            // returns one cheque and the third listener is removed.
            return CallListeners(billChequePrintingSubscriptions, "BillChequePrinting", s => s.Listener.Invoke(orderId), cheque => cheque != null);
        }

        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.CashCheque>>> cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.CashCheque>>>();

        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.CashCheque> callback, LicensableOperations allowedOperations, string pluginName)
        {
            return Subscribe(cashChequePrintingSubscriptions, callback, allowedOperations, pluginName);
        }

        public IReadOnlyCollection<IxteMexApiV4::IxteMex.Api.V4.Data.Cheques.CashCheque> OnCashChequePrinting(Guid orderId)
        {
            // Follows the same rules as OnBillChequePrinting: results come back in subscription
            // order, nulls are filtered out, and failing listeners are removed.
            return CallListeners(cashChequePrintingSubscriptions, "CashChequePrinting", s => s.Listener.Invoke(orderId), cheque => cheque != null);
        }

        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>> orderStorningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>>();

        public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback, LicensableOperations allowedOperations, string pluginName)
        {
            return Subscribe(orderStorningSubscriptions, callback, allowedOperations, pluginName);
        }

        public void OnOrderStorning(IBaseOrderEntity baseOrder)
        {
            // Null is rejected before the count check, so a null order throws even when there are
            // no listeners.
            if (baseOrder == null) throw new ArgumentNullException("baseOrder");

            // Returning early avoids projecting the order when there are no listeners.
            if (orderStorningSubscriptions.Count == 0)
                return;

            // The order is projected once and shared by every listener, unlike the payment-screen
            // event, which reloads it for each listener.
            var order = Projector.CreateFrom(baseOrder);
            CallListeners(orderStorningSubscriptions, "OrderStorning", s => s.Listener.Invoke(order));
        }

        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>> orderSplitByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>>();

        public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback, LicensableOperations allowedOperations, string pluginName)
        {
            return Subscribe(orderSplitByCashRegistersSubscriptions, callback, allowedOperations, pluginName);
        }
        
        public void OnOrderSplitByCashRegisters(Guid sourceOrderId, Guid[] newOrderIds)
        {
            // The same array instance is passed to every listener, so if one listener changes its
            // elements, the listeners after it see those changes.
            if (newOrderIds == null) throw new ArgumentNullException("newOrderIds");
            CallListeners(orderSplitByCashRegistersSubscriptions, "OrderSplitByCashRegisters", s => s.Listener.Invoke(sourceOrderId, newOrderIds));
        }
        
        /// <summary>
        /// This overload wraps each call in an OperationService built from that subscription's
        /// plugin name and licence level plus the extension point and lock token. The using block
        /// disposes the service after each listener, including when the listener throws.
        /// </summary>
        private static void CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, ExtensionPoints extensionPoints, Guid orderId, ILockedObjectsToken token, Action<Subscription<TListener>, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder, IOperationService> invoke)
            where TListener : class
        {
            CallListeners(subscriptions, eventName, subscription =>
            {
                // Loading and projecting the order happen inside the per-listener lambda, so a
                // failure here is caught by the core loop and removes that subscription like any
                // handler exception.
                var order = Projector.CreateFrom(ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId));
                using (var operationService = new OperationService(subscription.PluginName, subscription.AllowedOperations, extensionPoints, token))
                {
                    invoke(subscription, order, operationService);
                }
            });
        }

        /// <summary>
        /// This adapts an action-style handler to the core result-collecting loop by returning
        /// Unit.Default. Callers of this overload discard the resulting list of Unit values.
        /// </summary>
        private static void CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, Action<Subscription<TListener>> invoke)
            where TListener : class
        {
            CallListeners(subscriptions, eventName, subscription =>
            {
                invoke(subscription);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Handlers run one after another on the calling thread in the collection's enumeration
        /// order. A slow handler therefore delays every handler after it.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallListeners<TListener, TResult>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, Func<Subscription<TListener>, TResult> invoke, Func<TResult, bool> filter = null)
            where TListener : class
        {
            if (subscriptions == null) throw new ArgumentNullException("subscriptions");
            if (eventName == null) throw new ArgumentNullException("eventName");
            if (invoke == null) throw new ArgumentNullException("invoke");

            // Results are added in the order the subscriptions are called.
            var results = new List<TResult>();

            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.PluginName, eventName);
                    // If invoke throws, the "End calling" debug line is not written, so the log
                    // shows a "Begin" line followed by the error line.
                    var result = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.PluginName, eventName);

                    // With no filter, every result is kept, including nulls.
                    if (filter == null || filter(result))
                        results.Add(result);
                }
                catch (Exception ex)
                {
                    // The whole exception object is formatted into the message, so its type,
                    // message and stack trace end up in the log.
                    Log.ErrorFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.PluginName, eventName, ex);
                    // The failing subscription is removed for good, so the plugin stops receiving
                    // this event until it subscribes again. Disposing the disposable it already
                    // holds tries to remove the same subscription a second time.
                    subscriptions.Remove(subscription);
                }
            }

            // The list is empty when there are no subscribers or when every handler failed or was
            // filtered out.
            return results;
        }

        private static IDisposable Subscribe<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> listeners, TListener listener, LicensableOperations allowedOperations, string pluginName)
            where TListener : class
        {
            // The listener is checked here as well as in the Subscription constructor. The
            // plugin-name check happens only in the constructor.
            if (listener == null) throw new ArgumentNullException("listener");
            var subscription = new Subscription<TListener>(listener, allowedOperations, pluginName);
            // The subscription object itself is the key for later removal, so the disposable below
            // removes exactly this entry even if the same listener was subscribed more than once.
            listeners.Add(subscription);

            // Disposable.Create runs its action only on the first Dispose, so disposing the
            // returned object repeatedly removes the subscription once. It is wrapped in
            // RemotableDisposable before being handed back to the plugin.
            return new RemotableDisposable(Disposable.Create(() => listeners.Remove(subscription)));
        }
    }
}
