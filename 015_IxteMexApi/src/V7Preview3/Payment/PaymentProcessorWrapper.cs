/*
 * Adapts host cash-register payment calls to an external payment processor. Each public method
 * creates per-call adapters: a printer over the cash register, a view manager over the
 * progress-message callback, and a payment data context over the payment item. Order-bound
 * operations also get an operation service. Host entities are converted through Data.Projector,
 * and the call is forwarded to the processor. Two processor-side exception types are rethrown as
 * wrapper exceptions, and other exceptions propagate unchanged. The using blocks dispose the
 * adapters in reverse order once the call returns or throws.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Payment;

namespace IxteMex.Api.V7Preview3.Payment
{
	internal sealed partial class PaymentProcessorWrapper : IPaymentProcessorWrapper
	{
		/// <summary>
		/// Rejects a null processor or plugin host up front so later calls can use them without
		/// checks; the flag is stored as given.
		/// </summary>
		public PaymentProcessorWrapper(IExternalPaymentProcessor paymentProcessor, Ipc.IPluginHost plugin, bool canProcessPaymentReturnWithoutOrder)
		{
			if (paymentProcessor == null)
			{
				throw new ArgumentNullException("paymentProcessor");
			}
			if (plugin == null)
			{
				throw new ArgumentNullException("plugin");
			}
			
			this.paymentProcessor = paymentProcessor;
			this.plugin = plugin;
			this.CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
		}

		/// <summary>
		/// Only an order id is passed on, and the processor receives the payment type id from
		/// paymentItem.BaseType rather than the item itself.
		/// </summary>
		public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Data.Projector().CreateFrom(cashier), printer, viewManager, paymentContext);
				});
			}
		}

		/// <summary>
		/// orderId may be null and is passed through as is; the cashier is projected through a
		/// separate new Projector instance rather than the local one.
		/// </summary>
		public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Data.Projector().CreateFrom(cashier), printer, viewManager, paymentContext);
				});
			}
		}

		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Data.Projector().CreateFrom(cashier), printer, viewManager, paymentContext);
				});
			}
		}

		public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
			        IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			// Besides the other adapters, order-bound operations create an OperationService from
			// the stored plugin host, the given extension point and the lock token. The using
			// blocks dispose it after the payment context and before the view manager and printer.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.Pay(sum, projector.CreateFrom(order), paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext);
				});
			}
		}

		public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					// Here the payment item itself is projected, paired with the order, instead of
					// only its BaseType.Id as in the payment calls above.
					paymentProcessor.OnPaymentAdded(projector.CreateFrom(order), projector.CreateFrom(paymentItem,order), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext);
				});
			}
		}

		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				// The processor's bool goes straight back to the caller through the generic
				// wrapper; if the processor throws, no result is returned.
				return WrapExpectedExceptions(() => paymentProcessor.OnPreliminaryPaymentEditing(projector.CreateFrom(order), projector.CreateFrom(paymentItem, order), projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// No payment item is given here, so no payment data context is created and the caller
		/// supplies the payment type id directly.
		/// </summary>
		public void ReturnPaymentWithoutOrder(decimal sum, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.ReturnPaymentWithoutOrder(sum, paymentTypeId, projector.CreateFrom(pointOfSale), new Data.Projector().CreateFrom(cashier), printer, viewManager);
				});
			}
		}

		/// <summary>
		/// The silent variants take no progress callback and create no view manager. orderId is
		/// required here but nullable in the silent cancel below.
		/// </summary>
		public void PaySilently(decimal sum, Guid orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.PaySilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext);
				});
			}
		}

		public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				{
					paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), printer, paymentContext);
				});
			}
		}

		/// <summary>
		/// This query needs only the payment data context, so it creates neither a printer nor a
		/// view manager.
		/// </summary>
		public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
		{
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				return WrapExpectedExceptions(() => paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
			}
		}
		
		/// <summary>
		/// A get-only auto property, so it can be assigned only during construction.
		/// </summary>
		public bool CanProcessPaymentReturnWithoutOrder { get; }

		/// <summary>
		/// Only these two exception types are rewrapped, each passed to its wrapper's constructor;
		/// any other exception leaves unchanged. The rethrow happens inside the caller's using
		/// blocks, so the adapters are still disposed.
		/// </summary>
		private static T WrapExpectedExceptions<T>(Func<T> func)
		{
			try
			{
				return func();
			}
			catch (PaymentActionCancelledException e)
			{
				throw new PaymentActionCancelledWrapperException(e);
			}
			catch (PaymentActionFailedException e)
			{
				throw new PaymentActionFailedWrapperException(e);
			}
		}
		
		/// <summary>
		/// Turns a void action into the generic form by returning Unit.Default, a value-less
		/// placeholder, so both shapes share one set of catch clauses.
		/// </summary>
		private static void WrapExpectedExceptions(Action action)
		{
			WrapExpectedExceptions(() =>
			{
				action();
				return System.Reactive.Unit.Default;
			});
		}
		
		/// <summary>
		/// The host handle given to each OperationService this wrapper creates.
		/// </summary>
		private readonly Ipc.IPluginHost plugin;
	}
}
