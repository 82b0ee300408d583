/*
 * Adapts host payment calls to a remotable plugin payment processor. Each public method wraps host
 * services in disposable plugin objects: a printer over the cash register, a view manager over the
 * progress callback, a payment data context over the payment item, and, for order-editing calls,
 * an operation service built from the plugin host, extension point and lock token. It then
 * projects host entities with Projector and forwards the call through WrapExpectedExceptions. That
 * helper turns the plugin's cancelled and failed exceptions into host exceptions that carry the
 * KeepInOrder flag, and lets all others pass unchanged. The wrappers are disposed in reverse order
 * once the forwarded call returns or throws.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Data;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using Brarovo.Framework.Attributes.JetBrains;
using Projector = IxteMex.Api.V8.Data.Projector;

namespace IxteMex.Api.V8.Payment
{
	internal sealed partial class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
	{
		public PaymentProcessorWrapper(
			IRemotablePaymentProcessor paymentProcessor,
			IPluginHost plugin,
			bool canProcessPaymentReturnWithoutOrder,
			ExternalFiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
		{
			// Only the processor and the host are required; the two flags and the fiscal group are
			// stored as given and exposed read-only.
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
		/// Only the payment type id from paymentItem.BaseType reaches the processor, so paymentItem
		/// must not be null; a null item fails as a NullReferenceException inside the lambda, which
		/// the wrapper does not translate.
		/// </summary>
		public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				WrapExpectedExceptions(() =>
					this.paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// The order id may be null and is passed through unchanged; the cashier is projected with
		/// a second, freshly created Projector instead of the local one.
		/// </summary>
		public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}


		/// <summary>
		/// Has the same shape as ReturnPayment, with the same projections and wrappers, but calls
		/// the processor's emergency cancel.
		/// </summary>
		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}
		
		/// <summary>
		/// Unlike the return and cancel paths, this hands the processor the projected order itself
		/// rather than an id, and adds an operation service bound to the host, extension point and
		/// lock token.
		/// </summary>
		public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, 
			IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.Pay(sum, projector.CreateFrom(order), transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, viewManager, operationService, paymentContext));
			}
		}
		
		/// <summary>
		/// The payment item is projected together with its order, so the processor gets both the
		/// order and the item as seen within that order.
		/// </summary>
		public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
				{
					this.paymentProcessor.OnPaymentAdded(
						projector.CreateFrom(order),
						projector.CreateFrom(paymentItem, order),
						projector.CreateFrom(cashier),
						printer,
						viewManager,
						operationService,
						paymentContext);
				});
			}
		}
		
		/// <summary>
		/// Returns the processor's boolean through the Func overload of WrapExpectedExceptions; a
		/// cancelled or failed plugin exception becomes a host exception instead of a result.
		/// </summary>
		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				return WrapExpectedExceptions(() =>
				{
					return this.paymentProcessor.OnPreliminaryPaymentEditing(
						projector.CreateFrom(order),
						projector.CreateFrom(paymentItem, order),
						projector.CreateFrom(cashier),
						printer,
						viewManager,
						operationService,
						paymentContext);
				});
			}
		}
		
		/// <summary>
		/// An out parameter cannot be captured by a lambda and must be assigned before returning,
		/// so it is set to null first and this method never assigns it again.
		/// </summary>
		public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
		{
			bankTransactionDetails = null;

			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = changeProgressBarMessage == null ? null : new PluginViewManager(changeProgressBarMessage, false))
			{
				var projector = new Projector();
				// No payment data context exists here, so the caller's paymentTypeId is forwarded
				// directly instead of being read from a payment item.
				WrapExpectedExceptions(() =>this.paymentProcessor.ReturnPaymentWithoutOrder(
					sum, orderId, paymentTypeId, projector.CreateFrom(pointOfSale), new Projector().CreateFrom(cashier), printer, viewManager));
			}
        }
		
		/// <summary>
		/// The silent variants create no view manager or operation service, only a printer and a
		/// payment context; this one passes both the projected order and the projected payment
		/// item.
		/// </summary>
		public void PaySilently(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.PaySilently(sum, projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		/// <summary>
		/// Forwards the order id, which may be null, plus the item's type id, with no order
		/// projection.
		/// </summary>
		public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
			}
		}
		
		/// <summary>
		/// Builds only the printer and payment context, as the other silent calls do.
		/// </summary>
		public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem, Action<string> changeProgressBarMessage)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(()=>
					this.paymentProcessor.ReturnPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext));
			}
		}
		
		/// <summary>
		/// Needs no printer or cashier, only the payment context, and returns the processor's
		/// answer as is.
		/// </summary>
		public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
		{
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				return WrapExpectedExceptions(() =>
					this.paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
			}
		}

		/// <summary>
		/// Both properties are assigned only in the constructor.
		/// </summary>
		public bool CanProcessPaymentReturnWithoutOrder { get; }
		public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

		/// <summary>
		/// Catches the two plugin exception types and rethrows host exceptions that wrap the caught
		/// exception and copy its KeepInOrder flag; any other exception propagates untouched.
		/// </summary>
		[PolyNull]
		private static T WrapExpectedExceptions<T>(Func<T> func)
		{
			try
			{
				return func();
			}
			catch (PaymentActionCancelledException e)
			{
				throw new PaymentProcessorActionCanceledException(e, e.KeepInOrder);
			}
			catch (PaymentActionFailedException e)
			{
				throw new PaymentProcessorActionFailedException(e, e.KeepInOrder);
			}
		}

		public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
			using (var operationService = new OperationServiceInternal(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Projector();
				WrapExpectedExceptions(() =>
				{
					this.paymentProcessor.OnPaymentDeleting(
						projector.CreateFrom(order),
						projector.CreateFrom(paymentItem, order),
						projector.CreateFrom(cashier),
						printer,
						viewManager,
						operationService,
						paymentContext);
				});
			}
		}

		/// <summary>
		/// Lambdas whose body yields a value bind to the Func overload; void calls bind here and
		/// are adapted by returning Unit.Default, so both kinds share one translation path.
		/// </summary>
		private static void WrapExpectedExceptions([NotNull]Action action)
		{
			WrapExpectedExceptions(() =>
			{
				action();
				return System.Reactive.Unit.Default;
			});
		}

		/// <summary>
		/// Remote processor that every forwarded call goes to.
		/// </summary>
		private readonly IRemotablePaymentProcessor paymentProcessor;
		/// <summary>
		/// Host given to each OperationServiceInternal.
		/// </summary>
		private readonly IPluginHost plugin;
	}
}
