/*
 * Forwards cash-register events to plugin listeners. Screen changes and bill cancellations are
 * pushed through Rx subjects. Every other event keeps its own concurrent collection of
 * subscriptions, each holding a listener, its licensed operations and a plugin name. Subscribe
 * methods add a subscription and return a disposable that removes it again. The On methods pass
 * through CallListeners overloads into one generic loop that logs each call, collects filtered
 * results and drops any subscription whose handler throws. The "before" events can be vetoed: they
 * return cancellation messages instead of raising exceptions.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V5.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Cheques;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Screens;
using IxteMexApiV5::IxteMex.Api.V5.RemotingHelpers;
using IxteMexApiV5::IxteMex.Api.V5.UI;
using BillCheque = IxteMexApiV5::IxteMex.Api.V5.Data.Cheques.BillCheque;

namespace IxteMex.Api.V5
{
	using IReceiptPrinter = IxteMexApiV5::IxteMex.Api.V5.IReceiptPrinter;
	using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
	using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
	internal sealed class NotificationsProvider
	{
		public IObservable<IScreen> ScreenChanged => screenChanged;

		public void NotifyOnUnknownScreenChanged()
		{
			// The HasObservers check skips building the order projection when nobody is
			// subscribed. A Subject with no observers would discard the value anyway.
			if (screenChanged.HasObservers)
				screenChanged.OnNext(new UnknownScreen());
		}

		public void NotifyOnOrderEditScreenChanged(IBaseOrderEntity baseOrder)
		{
			if (screenChanged.HasObservers)
				screenChanged.OnNext(new OrderEditScreen { Order = new Projector().CreateFrom(baseOrder) });
		}

		public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity baseOrder)
		{
			if (screenChanged.HasObservers)
				screenChanged.OnNext(new OrderPayScreen { Order = new Projector().CreateFrom(baseOrder) });
		}

		public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder> OrderBillCancelled => orderBillCancelled;

		public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder)
		{
			// Unlike the screen notifications, this one projects the order even when the subject
			// has no observers.
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));

			orderBillCancelled.OnNext(new Projector().CreateFrom(baseOrder));
		}

		public void OnCafeSessionOpening(IReceiptPrinter receiptPrinter, IProgressBar progressBar)
		{
			if (receiptPrinter == null)
				throw new ArgumentNullException(nameof(receiptPrinter));
			if (progressBar == null)
				throw new ArgumentNullException(nameof(progressBar));

			// A listener that throws is logged and unsubscribed inside the generic loop. The
			// exception never reaches the caller, and the remaining listeners still run.
			CallListeners(
				cafeSessionOpeningSubscriptions,
				"CafeSessionOpening",
				s => s.Listener.Invoke(receiptPrinter, progressBar));
		}

		public IDisposable SubscribeOnCafeSessionOpening(
			RemotableAction<IReceiptPrinter, IProgressBar> callback,
			LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(cafeSessionOpeningSubscriptions, callback, allowedOperations, pluginName);
		}

		public IDisposable SubscribeOnCafeSessionClosing(
			RemotableAction<IReceiptPrinter, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(cafeSessionClosingSubscriptions, callback, allowedOperations, pluginName);
		}

		public void OnCafeSessionClosing(IReceiptPrinter receiptPrinter, IProgressBar progressBar)
		{
			if (receiptPrinter == null)
				throw new ArgumentNullException(nameof(receiptPrinter));
			if (progressBar == null)
				throw new ArgumentNullException(nameof(progressBar));

			CallListeners(
				cafeSessionClosingSubscriptions,
				"CafeSessionClosing",
				s => s.Listener.Invoke(receiptPrinter, progressBar));
		}

		public IDisposable SubscribeOnNavigatingToPaymentScreen(
			RemotableAction<IOrder, IOperationService, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(navigatingToPaymentScreenSubscriptions, callback, allowedOperations, pluginName);
		}

		public void OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, ILockedObjectsToken token, IProgressBar progressBar)
		{
			// Only the order Id is passed on. Each listener gets the order reloaded by that Id and
			// its own OperationService bound to the payment-screen extension point and the
			// caller's lock token.
			CallListeners(
				navigatingToPaymentScreenSubscriptions,
				"NavigatingToPaymentScreen",
				ExtensionPoints.NavigatingToPaymentScreen,
				baseOrder.Id,
				token,
				(s, order, operationService) => s.Listener.Invoke(order, operationService, progressBar));
		}

		/// <summary>
		/// Callers can test this before doing the work needed to raise the event.
		/// </summary>
		public bool HasNavigatingToPaymentScreenListeners => navigatingToPaymentScreenSubscriptions.Count > 0;

		public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IProgressBar progressBar)
		{
			// Returns the messages of listeners that cancelled by throwing
			// OperationCanceledException. The result is empty when nobody cancelled or nobody is
			// subscribed.
			return CallListeners(
				beforeServiceChequeSubscriptions,
				"BeforeServiceCheque",
				baseOrder,
				(subscription, order) => subscription.Listener.Invoke(order, progressBar));
		}

		public IDisposable SubscribeOnBeforeServiceCheque(
			RemotableAction<IOrder, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(beforeServiceChequeSubscriptions, callback, allowedOperations, pluginName);
		}

		public IDisposable SubscribeOnServiceChequePrinted(
			RemotableAction<IOrder, IOperationService, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(serviceChequePrintedSubscriptions, callback, allowedOperations, pluginName);
		}

		public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token,
			IProgressBar progressBar)
		{
			CallListeners(
				serviceChequePrintedSubscriptions,
				"ServiceChequePrinted",
				ExtensionPoints.ServiceChequePrinted,
				baseOrder.Id,
				token,
				(s, order, operationService) => s.Listener.Invoke(order, operationService, progressBar));
		}

		public bool HasServiceChequePrintedListeners => serviceChequePrintedSubscriptions.Count > 0;

		public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, IProgressBar progressBar)
		{
			// Only orders with status NEW are offered to listeners. For any other status no
			// listener is called and the empty result means nothing vetoed the bill.
			if (baseOrder.Status != OrderStatus.NEW)
				return Array.Empty<string>();

			return CallListeners(
				beforeOrderBillSubscriptions,
				"BeforeOrderBill",
				baseOrder,
				(subscription, order) => subscription.Listener.Invoke(order, progressBar));
		}

		public IDisposable SubscribeOnBeforeOrderBill(
			RemotableAction<IOrder, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(beforeOrderBillSubscriptions, callback, allowedOperations, pluginName);
		}

		public bool HasBeforeOrderBillListeners => beforeOrderBillSubscriptions.Count > 0;

		public IDisposable SubscribeOnBillChequePrinting(
			RemotableFunc<Guid, BillCheque> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(billChequePrintingSubscriptions, callback, allowedOperations, pluginName);
		}

		public IReadOnlyCollection<BillCheque> OnBillChequePrinting(Guid orderId)
		{
			// The filter drops null returns, so a listener that has no cheque for this order
			// contributes nothing. A listener that throws is unsubscribed and also contributes
			// nothing.
			return CallListeners(
				billChequePrintingSubscriptions,
				"BillChequePrinting",
				s => s.Listener.Invoke(orderId),
				cheque => cheque != null);
		}

		public IDisposable SubscribeOnCashChequePrinting(
			RemotableFunc<Guid, CashCheque> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(cashChequePrintingSubscriptions, callback, allowedOperations, pluginName);
		}

		public IReadOnlyCollection<CashCheque> OnCashChequePrinting(Guid orderId)
		{
			return CallListeners(
				cashChequePrintingSubscriptions,
				"CashChequePrinting",
				s => s.Listener.Invoke(orderId),
				cheque => cheque != null);
		}

		public bool HasCashChequePrintingListeners => cashChequePrintingSubscriptions.Count > 0;

		public IDisposable SubscribeOnOrderStorning(
			RemotableAction<IOrder> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(orderStorningSubscriptions, callback, allowedOperations, pluginName);
		}

		public void OnOrderStorning(IBaseOrderEntity baseOrder)
		{
			if (baseOrder == null)
				throw new ArgumentNullException(nameof(baseOrder));
			// With no subscribers the projection is skipped. Otherwise one projection is built and
			// the same instance is shared by every listener.
			if (orderStorningSubscriptions.Count == 0)
				return;

			var order = new Projector().CreateFrom(baseOrder);
			CallListeners(
				orderStorningSubscriptions,
				"OrderStorning",
				s => s.Listener.Invoke(order));
		}

		public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback,
            LicensableOperations allowedOperations, string pluginName)
		{
			return Subscribe(orderSplitByCashRegistersSubscriptions, callback, allowedOperations, pluginName);
		}

		public void OnOrderSplitByCashRegisters(Guid sourceOrderId, Guid[] newOrderIds)
		{
			if (newOrderIds == null)
				throw new ArgumentNullException(nameof(newOrderIds));

			// The same array instance reaches every listener in turn.
			CallListeners(
				orderSplitByCashRegistersSubscriptions,
				"OrderSplitByCashRegisters",
				s => s.Listener.Invoke(sourceOrderId, newOrderIds));
		}

		public IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity baseOrder, IProgressBar progressBar)
		{
			return CallListeners(
				beforeDeletePrintedItemSubscriptions,
				"BeforeDeletePrintedItem",
				baseOrder,
				(subscription, order) => subscription.Listener.Invoke(order, progressBar));
		}

		public IDisposable SubscribeOnBeforeDeletePrintedItem(
			RemotableAction<IOrder, IProgressBar> callback,
            LicensableOperations allowedOperations,
			string pluginName)
		{
			return Subscribe(beforeDeletePrintedItemSubscriptions, callback, allowedOperations, pluginName);
		}

		public bool HasBeforeDeletePrintedItemListeners => beforeDeletePrintedItemSubscriptions.Count > 0;

		/// <summary>
		/// Overload for events whose listeners receive an operation service. It is built on the
		/// action overload below, so a throwing listener is unsubscribed the same way.
		/// </summary>
		private static void CallListeners<TListener>(
			ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions,
			string eventName,
            ExtensionPoints extensionPoints,
			Guid orderId,
			ILockedObjectsToken token,
			Action<Subscription<TListener>, IOrder, IOperationService> invoke)
		where TListener : class
		{
			CallListeners(
				subscriptions,
				eventName,
				subscription =>
				{
					// The order is read and projected again for every listener, rather than once
					// for all. Each listener therefore gets the stored state at its own turn.
					var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
					var orderP = new Projector().CreateFrom(order);
					// The service carries this subscription's plugin name and licensed operations,
					// the event's extension point and the shared lock token. The using block
					// disposes it after each listener returns or throws.
					using (var api = new OperationService(subscription.PluginName, subscription.AllowedOperations,
						extensionPoints, token))
					{
						invoke(subscription, orderP, api);
					}
				});
		}

		private static void CallListeners<TListener>(
			ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions,
			string eventName,
			Action<Subscription<TListener>> invoke)
		where TListener : class
		{
			// Adapts a void delegate to the result-returning loop by returning Unit.Default. No
			// filter is given, and the collected Units are simply discarded by callers.
			CallListeners<TListener, Unit>(
				subscriptions,
				eventName,
				subscription =>
				{
					invoke(subscription);
					return Unit.Default;
				});
		}

		private static IReadOnlyCollection<string> CallListeners<TListener>(
			ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions,
			string eventName,
			IBaseOrderEntity baseOrder,
			Action<Subscription<TListener>, IOrder> invoke)
		where TListener : class
		{
			// Returning early avoids projecting the order when nobody is subscribed.
			if (subscriptions.Count == 0)
				return Array.Empty<string>();

			var order = new Projector().CreateFrom(baseOrder);
			return CallListeners(
				subscriptions,
				eventName,
				subscription =>
				{
					// OperationCanceledException is caught here, before the generic loop sees it.
					// A cancellation is therefore not treated as a failure, and the subscription
					// stays registered. Any other exception still propagates to the loop and
					// unsubscribes the listener.
					try
					{
						invoke(subscription, order);
						// A null result marks "no cancellation". The filter below keeps only
						// non-empty messages. Example: three listeners, where the second throws
						// OperationCanceledException("Limit") and the others return normally. The
						// loop collects null, "Limit", null, and the caller receives ["Limit"]. A
						// cancellation whose message is empty is dropped by the same filter.
						return null;
					}
					catch (OperationCanceledException ex)
					{
						Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.PluginName, eventName,
							ex.Message);
						return ex.Message;
					}
				},
				cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
		}

		/// <summary>
		/// Every other overload ends here. Listeners are called one at a time on the caller's
		/// thread, in the order the collection enumerates them.
		/// </summary>
		private static IReadOnlyCollection<TResult> CallListeners<TListener, TResult>(
			ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions,
			string eventName,
			Func<Subscription<TListener>, TResult> invoke,
			Func<TResult, bool> filter = null)
		where TListener : class
		{
			if (subscriptions == null)
				throw new ArgumentNullException(nameof(subscriptions));
			if (eventName == null)
				throw new ArgumentNullException(nameof(eventName));
			if (invoke == null)
				throw new ArgumentNullException(nameof(invoke));

			var result = new List<TResult>();
			foreach (var subscription in subscriptions)
			{
				try
				{
					Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.PluginName, eventName);
					var order = invoke(subscription);
					Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.PluginName, eventName);
					// With no filter every result is kept, including null or default values.
					if (filter == null || filter(order))
						result.Add(order);
				}
				catch (Exception ex)
				{
					// The full exception is logged as a warning and the subscription is removed.
					// The failing plugin is not called for this event again unless it subscribes
					// anew, while later listeners in the same pass still run.
					Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.PluginName,
						eventName, ex);
					subscriptions.Remove(subscription);
				}
			}

			return result;
		}

		/// <summary>
		/// Each call wraps the listener in a new Subscription object. Subscribing the same delegate
		/// twice therefore yields two separate registrations, and each returned disposable removes
		/// only its own.
		/// </summary>
		private static IDisposable Subscribe<TListener>(
			ReadOptimizedConcurrentCollection<Subscription<TListener>> listeners,
			TListener listener,
            LicensableOperations allowedOperations,
			string pluginName)
		where TListener : class
		{
			if (listener == null)
				throw new ArgumentNullException(nameof(listener));

			// The Subscription constructor also rejects a null pluginName. That name is needed for
			// logging and for the OperationService.
			var subscription = new Subscription<TListener>(listener, allowedOperations, pluginName);
			listeners.Add(subscription);
            // Disposable.Create runs the removal only on the first Dispose. RemotableDisposable is
            // what is handed back across the remoting boundary to the plugin.
            return new RemotableDisposable(Disposable.Create(() => listeners.Remove(subscription)));
		}

		/// <summary>
		/// An immutable record tying a listener to the plugin that registered it and to the
		/// operations that plugin is licensed for. Removal relies on reference identity, since
		/// equality is not overridden.
		/// </summary>
		private sealed class Subscription<TListener>
		{
			public Subscription(TListener listener, LicensableOperations allowedOperations, string pluginName)
			{
				if (listener == null)
					throw new ArgumentNullException(nameof(listener));
				if (pluginName == null)
					throw new ArgumentNullException(nameof(pluginName));

				Listener = listener;
				AllowedOperations = allowedOperations;
				PluginName = pluginName;
			}

			public TListener Listener { get; }

			public LicensableOperations AllowedOperations { get; }

			public string PluginName { get; }
		}

		/// <summary>
		/// Subjects do not replay past values, so observers see only screens raised after they
		/// subscribe.
		/// </summary>
		private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();
		private readonly ISubject<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder> orderBillCancelled = new Subject<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder>();

		/// <summary>
		/// One collection per event. The listener delegate type fixes the arguments that event's On
		/// method must supply.
		/// </summary>
		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>
			cafeSessionOpeningSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>
					();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>
			cafeSessionClosingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IProgressBar>>>
					();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>>
			navigatingToPaymentScreenSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>
			beforeServiceChequeSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>>
			serviceChequePrintedSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<RemotableAction<IOrder, IOperationService, IProgressBar>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>
			beforeOrderBillSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, BillCheque>>>
			billChequePrintingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, BillCheque>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, CashCheque>>>
			cashChequePrintingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, CashCheque>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>>
			orderStorningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>>
			orderSplitByCashRegistersSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>>();

		private readonly
			ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>
			beforeDeletePrintedItemSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IProgressBar>>>();

        /// <summary>
        /// A single static logger is shared by all instances, so the plugin-call traces of every
        /// event go to one logger.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();
        
	}
}
