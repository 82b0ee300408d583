using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V6.Exceptions;

namespace IxteMex.Api
{
	/// <summary>
	/// Connects the front office to plug-ins. It keeps the external payment processors, keyed by
	/// string, and the plug-in action buttons. It also forwards order, receipt and shift events to
	/// the extension service and turns plug-in failures into cashier-facing BrarovoExceptions.
	/// </summary>
	internal sealed class ApiExtensionsService: Brarovo.CashServer.Services.IApiExtensionsService
	, IIntegrationsService
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger<ApiExtensionsService>();

		/// <summary>
		/// A single static lock guards actionButtons, so it is shared by every instance of this
		/// class.
		/// </summary>
		private static readonly object Sync = new object();

		/// <summary>
		/// Holds at most one processor per key. Every payment entry point looks its processor up
		/// here by the same key.
		/// </summary>
		private readonly ConcurrentDictionary<string, IPaymentProcessorWrapper> paymentProcessors = new ConcurrentDictionary<string, IPaymentProcessorWrapper>();

		private readonly List<IPluginActionButtonWrapper> actionButtons = new List<IPluginActionButtonWrapper>();

		public CashRegisterChequeExtensions GetCashRegisterChequeExtensions(Guid orderId)
		{
			return ApiServiceProviderFactory.ExtensionsService.RaiseCashRegisterChequePrinted(orderId);
		}
		
		/// <summary>
		/// Registers a processor under a key. If the key is already taken, the exception built by
		/// failCallback is thrown and nothing is stored. Disposing the result removes whatever
		/// entry is then stored under the key.
		/// </summary>
		public IDisposable RegisterPaymentProcessor(string key, IPaymentProcessorWrapper processorWrapper, Func<Exception> failCallback)
		{
			if (processorWrapper == null)
				throw new ArgumentNullException("processorWrapper");

			// TryAdd is atomic, so when two registrations race for the same key only one succeeds.
			if (!paymentProcessors.TryAdd(key, processorWrapper))
				throw failCallback();

			return Disposable.Create(() =>
			{
				IPaymentProcessorWrapper _;
				paymentProcessors.TryRemove(key, out _);
			});
		}

		public void CollectData(IExternalPaymentItem item, string key, Guid orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, decimal.Zero, orderId, Guid.Empty, cashRegister, cashier, ActionType.Collect, changeProgressBarMessage);
		}

		public void Pay(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Pay, changeProgressBarMessage);
		}

		public void ReturnPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Return, changeProgressBarMessage);
		}

		public void EmergencyCancelPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Cancel, changeProgressBarMessage);
		}

		public void CafeSessionStateChanging(bool isOpening, ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			if (changeProgressBarMessage == null) throw new ArgumentNullException("changeProgressBarMessage");
			// The report is raised inside both using blocks, so the printer and progress bar stay
			// valid for the whole opening or closing report.
			using (var printer = new PluginPrinter(cashRegister))
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
			{
				if (isOpening)
					ApiServiceProviderFactory.ExtensionsService.RaiseReportOnCafeSessionOpening(printer, progressBar);
				else ApiServiceProviderFactory.ExtensionsService.RaiseReportOnCafeSessionClosing(printer, progressBar);
			}
		}

		/// <summary>
		/// Shared path for collect, pay, cancel and return. An unknown key fails with a
		/// configuration error before any plug-in helper objects are created. The four printer,
		/// view, data-context and progress-bar objects are disposed when the plug-in call returns
		/// or throws, before any catch block runs.
		/// </summary>
		private void PerformPaymentAction(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, ActionType type, Action<string> changeProgressBarMessage)
		{
			if (item == null) throw new ArgumentNullException("item");
			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			// Errors are mapped in three ways, and the same mapping is repeated for the V4, V5 and
			// V6 exception types. A cancel becomes a SilentBrarovoException. A plug-in's declared
			// failure keeps the plug-in's own message when it has one. Any other exception gets
			// the generic formatted message.
			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				{
					switch (type)
					{
						case ActionType.Collect:
							// ReSharper disable once PossibleInvalidOperationException
							processorWrapper.CollectData(orderId.Value, item.BaseType.Id, cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Pay:
							processorWrapper.Pay(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Cancel:
							processorWrapper.EmergencyCancelPayment(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Return:
							processorWrapper.ReturnPayment(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						default: throw new NotSupportedException();
					}
				}
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				// A cancel by the user is logged only at info level and is passed on as a silent
				// exception, not as an error message.
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				// Declared failures are logged as warnings. Passing true lets the plug-in's
				// message reach the cashier unchanged.
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (Exception ex)
			{
				// Unexpected exceptions are logged as errors. Passing false always builds the
				// formatted message, which includes the payment type name and key.
				Log.Error(ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, false, ex);
			}
		}

		/// <summary>
		/// Builds the exception the cashier sees. If userFriendlyMessage is true and the message is
		/// not empty, the plug-in's message is used directly. In every other case the localized
		/// format is filled with the action name, the sum text, the payment type name, the key, and
		/// either the plug-in message or the default text.
		/// </summary>
		private static BrarovoException GetPaymentActionBrarovoException(string paymentTypeName, string key, decimal sum, ActionType type, bool userFriendlyMessage, Exception ex)
		{
			var message = ex.Message;
			if (userFriendlyMessage && !message.IsNullOrEmpty())
				return new BrarovoException(message, ex);

			// Collect runs with a zero sum, so no sum text is shown for it. string.Format renders
			// the null argument as an empty string.
			var sumString = type == ActionType.Collect
				? null
				: string.Format(PaymentPageLocalResources.ExternalApiPaymentOnSumFormat, sum.MoneyToString());

			return new BrarovoException(
				string.Format(PaymentPageLocalResources.ExternalApiPaymentTypeProcessingErrorFormat,
					ActionToString[type],
					sumString,
					paymentTypeName,
					key,
					message.IsNullOrEmpty()
						? PaymentPageLocalResources.ExternalApiPaymentTypeProcessingDefaultMessage
						: message),
				ex);
		}

		/// <summary>
		/// ReturnWithoutOrder is used only by ReturnPaymentWithoutOrder, and PerformPaymentAction's
		/// switch does not handle it.
		/// </summary>
		private enum ActionType
		{
			Collect,
			Pay,
			Cancel,
			Return,
			ReturnWithoutOrder
		}

		/// <summary>
		/// Every ActionType needs an entry here. A missing one would throw KeyNotFoundException
		/// while the error message is being built, which would hide the plug-in's original failure.
		/// </summary>
		private static readonly Dictionary<ActionType, string> ActionToString = new Dictionary<ActionType, string>
		{
			{ ActionType.Collect, PaymentPageLocalResources.CollectDataActionTypeGen },
			{ ActionType.Pay, PaymentPageLocalResources.PaymentActionTypeGen },
			{ ActionType.Cancel, PaymentPageLocalResources.ReturnPaymentActionTypeGen },
			{ ActionType.Return, PaymentPageLocalResources.CancelPaymentActionTypeGen },
			{ ActionType.ReturnWithoutOrder, PaymentPageLocalResources.ReturnPaymentWithoutOrderActionTypeGen}
		};

		/// <summary>
		/// The returned disposable removes this exact wrapper instance. Registering the same
		/// caption twice therefore gives two separate buttons.
		/// </summary>
		public IDisposable RegisterPluginWithActionButton(string caption, Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action)
		{
			var wrapper = new PluginActionButtonWrapper(caption, action);
			lock (Sync)
			{
				actionButtons.Add(wrapper);
			}
			return Disposable.Create(() =>
			{
				lock (Sync)
				{
					actionButtons.Remove(wrapper);
				}
			});
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can iterate it while buttons are being
		/// added or removed.
		/// </summary>
		public ReadOnlyCollection<IPluginActionButtonWrapper> GetPluginButtons()
		{
			lock (Sync)
			{
				return actionButtons.ToList().AsReadOnly();
			}
		}

		/// <summary>
		/// Lets the processor react to a newly added payment item under the caller's lock token.
		/// Declared failures are reported as Collect, so no sum appears in the message. Any other
		/// exception goes through the order-edit format.
		/// </summary>
		public void OnPaymentAdded(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (token == null) throw new ArgumentNullException("token");
			if (item == null) throw new ArgumentNullException("item");
			if (cashier == null) throw new ArgumentNullException("cashier");

			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					processorWrapper.OnPaymentAdded(order, item, cashier, printer, viewManager, paymentDataContext, progressBar, ExtensionPoints.AddedPaymentItem, token);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				// The message argument is null, so the default text is always shown. The plug-in's
				// exception is kept only as the inner exception.
				throw GetOrderEditActionBrarovoException(item.Type.Name, key, null, ex);
			}
		}

		/// <summary>
		/// Returns whatever the processor decides for the edit. Error mapping is the same as in
		/// OnPaymentAdded.
		/// </summary>
		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister,
			IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (token == null) throw new ArgumentNullException("token");
			if (item == null) throw new ArgumentNullException("item");
			if (cashier == null) throw new ArgumentNullException("cashier");
			// Only preliminary items may be edited here. This check runs before the processor
			// lookup.
			if (!item.IsPreliminary)
				throw new InvalidOperationException("Cannot edit not preliminary item.");

			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					return processorWrapper.OnPreliminaryPaymentEditing(order, item, cashier, printer, viewManager, paymentDataContext, progressBar,
						ExtensionPoints.EditPreliminaryPaymentItem, token);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw GetOrderEditActionBrarovoException(item.Type.Name, key, null, ex);
			}
		}

		/// <summary>
		/// Passes through the list of strings returned by the extension service. The progress bar
		/// is disposed after that call returns.
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeServiceCheque(order, progressBar);
		}

		public void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				ApiServiceProviderFactory.ExtensionsService.OnServiceChequePrinted(order, token, progressBar);
		}

		public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeOrderBill(order, progressBar);
		}

		public IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeDeletePrintedItem(order, progressBar);
		}

		private static BrarovoException GetOrderEditActionBrarovoException(string paymentTypeName, string key, string message, Exception ex)
		{
			return new BrarovoException(
				string.Format(PaymentPageLocalResources.ExternalPaymentPluginOrderEditErrorFormat,
					paymentTypeName,
					key,
					message.IsNullOrEmpty()
						? PaymentPageLocalResources.ExternalApiPaymentTypeProcessingDefaultMessage
						: message),
				ex);
		}

		/// <summary>
		/// Subscribers receive only events published after they subscribe, because a plain Subject
		/// does not replay earlier ones.
		/// </summary>
		public IObservable<UserEvent> JournalEventLogged => journalEventLogged;

		private readonly Subject<UserEvent> journalEventLogged = new Subject<UserEvent>();

		public void OnJournalEventLogged(UserEvent journalEvent)
		{
			// OnNext runs the subscribers synchronously on the caller's thread. An exception
			// thrown by a subscriber reaches the caller.
			journalEventLogged.OnNext(journalEvent);
		}

		public void OnNavigatingToPaymentScreen(IBaseOrderEntity order, ICashRegister cashRegister,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// All four arguments are required, unlike the other event pass-throughs in this class.
			if (order == null) throw new ArgumentNullException("order");
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");
			if (token == null) throw new ArgumentNullException("token");
			if (changeProgressBarMessage == null) throw new ArgumentNullException("changeProgressBarMessage");

			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
			{
				ApiServiceProviderFactory.ExtensionsService
					.OnNavigatingToPaymentScreen(order, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
						token, progressBar);
			}
		}

		/// <summary>
		/// An unregistered key returns false instead of throwing.
		/// </summary>
		public bool CanProcessPaymentReturnWithoutOrder(string key)
		{
			var processorWrapper = paymentProcessors.GetOrDefault(key);

			return processorWrapper?.CanProcessPaymentReturnWithoutOrder ?? false;
		}

		/// <summary>
		/// This path has no payment item, so no payment data context is created. The sum is
		/// formatted using ReturnWithoutOrder's action name.
		/// </summary>
		public void ReturnPaymentWithoutOrder(IExternalPaymentType paymentType, string key, decimal sum, ICashRegister cashRegister,
			IUser cashier, Action<string> changeProgressBarMessage)
		{
			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, paymentType.Name);

			const ActionType type = ActionType.ReturnWithoutOrder;
			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					processorWrapper.ReturnPaymentWithoutOrder(sum, paymentType.Id, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
						cashier, printer, viewManager, progressBar);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (global::IxteMex.Api.V6.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, false, ex);
			}
		}

		private sealed class PluginActionButtonWrapper : IPluginActionButtonWrapper
		{
			private readonly Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action;

			public PluginActionButtonWrapper(string caption, Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action)
			{
				Caption = caption;
				this.action = action;
			}

			public string Caption { get; }

			public void PerformAction(Action<string> changeProgressBarMessage)
			{
				// Action buttons are not tied to a cash register, so the printer is created with
				// null.
				using (var printer = new PluginPrinter(null))
				using (var viewManager = new PluginViewManager())
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					action(viewManager, printer, progressBar);
			}
		}
	}
}
