/*
 * Adapts host payment calls to a remotable payment processor. Each public method wraps the host's
 * cash register, progress-bar callback and payment item in plugin-side printer, view manager and
 * payment-data context objects, converts host entities through a Projector, and forwards the call.
 * Every forwarded call runs inside WrapExpectedExceptions, which turns the processor's cancel and
 * failure exceptions into the host's processor exceptions and keeps their KeepInOrder flag. The
 * wrapper objects live in using blocks, so they are disposed as soon as the processor call returns
 * or throws. Pay also hands the processor an OperationServiceInternal built from the plugin host,
 * extension point and lock token.
 */
using System;
using System.Reactive;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10.Payment
{
	internal sealed partial class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
	{
		/// <summary>
		/// Processor that every call is forwarded to; set once in the constructor and never null.
		/// </summary>
		private readonly IRemotablePaymentProcessor paymentProcessor;
		/// <summary>
		/// Plugin host, used only to build OperationServiceInternal for Pay and the order-editing
		/// calls.
		/// </summary>
		private readonly IPluginHost plugin;

		/// <summary>
		/// Both references are checked up front; the two flags are stored as given and exposed as
		/// read-only properties.
		/// </summary>
		public PaymentProcessorWrapper([NotNull] IRemotablePaymentProcessor paymentProcessor, [NotNull] IPluginHost plugin,
			bool canProcessPaymentReturnWithoutOrder, ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			if (paymentProcessor == null)
				throw new ArgumentNullException("paymentProcessor");
			if (plugin == null)
				throw new ArgumentNullException("plugin");

			this.paymentProcessor = paymentProcessor;
			this.plugin = plugin;
			CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
			ExternalFiscalPaymentTypeGroup = externalFiscalPaymentTypeGroup;
		}

		/// <summary>
		/// Sends only the payment type id from paymentItem.BaseType, not the item, and projects the
		/// cashier just for this call.
		/// </summary>
		public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			// The printer, view manager and context are disposed in reverse order of creation once
			// the processor returns or throws.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
				WrapExpectedExceptions(() =>
					paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
		}

		public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				// Projections are evaluated inside the lambda, so any exception raised while
				// projecting also passes through WrapExpectedExceptions.
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale),
						new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// Same shape as ReturnPayment, but forwards to the processor's emergency cancel for the
		/// given transaction id.
		/// </summary>
		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId,
						projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// Pay goes to the processor's interactive Pay, with the view manager and operation service
		/// created and disposed around the call.
		/// </summary>
		public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			// Unlike CollectData and the return and cancel methods, Pay passes the projected order
			// and payment item rather than a payment type id.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.Pay(sum, projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), transactionId,
						projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// Adapts a void call to the generic overload by returning Unit.Default, so the exception
		/// mapping lives in one place.
		/// </summary>
		private static void WrapExpectedExceptions(Action action)
		{
			WrapExpectedExceptions<Unit>(() =>
				{
					action();
					return Unit.Default;
				}
			);
		}

		/// <summary>
		/// Forwards to the processor's OnPaymentAddedSilently with the projected order, item and
		/// cashier, the printer and the payment context.
		/// </summary>
		public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.OnPaymentAddedSilently(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		/// <summary>
		/// Returns the processor's bool unchanged, routed through the generic
		/// WrapExpectedExceptions.
		/// </summary>
		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				return WrapExpectedExceptions(() =>
					paymentProcessor.OnPreliminaryPaymentEditing(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier),
						printer, paymentContext));
			}
		}

		/// <summary>
		/// Handles a return with no payment item: the caller supplies the payment type id directly,
		/// and the processor reports bank details through a NoOrderPaymentDataContext.
		/// </summary>
		public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
		{
			// Created outside the using block because it is read after the printer is disposed.
			var noOrderContext = new NoOrderPaymentDataContext();
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = changeProgressBarMessage == null ? null : new PluginViewManager(changeProgressBarMessage))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.ReturnPaymentWithoutOrder(sum, orderId, paymentTypeId, projector.CreateFrom(pointOfSale),
						new Projector().CreateFrom(cashier), printer, viewManager, noOrderContext));
			}

			// Reached only if the processor call did not throw; otherwise the exception propagates
			// and the out value is never assigned.
			bankTransactionDetails = noOrderContext.GetBankTransactionDetails().ConvertFromApi();
		}

		/// <summary>
		/// Silent variant: no view manager or progress callback, just the printer and payment
		/// context.
		/// </summary>
		public void PaySilently(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.PaySilently(sum, projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale),
						projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		/// <summary>
		/// Silent emergency cancel; like the other cancel and return calls it sends the payment
		/// type id rather than the projected item.
		/// </summary>
		public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale,
			IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId,
						projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		/// <summary>
		/// Silent return that forwards the payment type id; no view manager is built here.
		/// </summary>
		public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			IExternalPaymentItem paymentItem, Action<string> changeProgressBarMessage)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(
					() => paymentProcessor.ReturnPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale),
						projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		/// <summary>
		/// Forwards to the processor's OnPaymentDeletingSilently with the projected order, item and
		/// cashier, the printer and the payment context.
		/// </summary>
		public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.OnPaymentDeletingSilently(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier),
						printer, paymentContext));
			}
		}

		/// <summary>
		/// Asks the processor whether a silent payment is possible; only a payment context is
		/// built, with no printer.
		/// </summary>
		public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
		{
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				return WrapExpectedExceptions(() => paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
			}
		}

		public bool CanProcessPaymentReturnWithoutOrder { get; }

		public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

		/// <summary>
		/// Maps the processor's cancel and failure exceptions to
		/// PaymentProcessorActionCanceledException and PaymentProcessorActionFailedException,
		/// passing the caught exception and its KeepInOrder flag; any other exception propagates
		/// unchanged.
		/// </summary>
		private static T WrapExpectedExceptions<T>(Func<T> func)
		{
			try
			{
				return func();
			}
			catch (PaymentActionCancelledException exception)
			{
				throw new PaymentProcessorActionCanceledException(exception, exception.KeepInOrder);
			}
			catch (PaymentActionFailedException exception)
			{
				throw new PaymentProcessorActionFailedException(exception, exception.KeepInOrder);
			}
		}
	}
}
