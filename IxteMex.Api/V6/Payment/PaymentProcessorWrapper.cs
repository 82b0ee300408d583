/*
 * Adapts a V6 plug-in's external payment processor to the host's payment wrapper interface. For
 * each operation it opens disposable plug-in adapters: a printer over the cash register, a view
 * manager over the progress-message callback, and a payment data context over the payment item.
 * Order-bound calls also get an operation service built from the plug-in host, extension point and
 * lock token. Host objects are turned into V6 API objects with Data.Projector, and the processor
 * is called inside WrapExpectedExceptions. The V6 cancel and failure exceptions therefore reach
 * callers as host exception types. The using blocks dispose the adapters in reverse order whether
 * the call returns or throws.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using PaymentActionCancelledException = IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionCancelledException;
using PaymentActionFailedException = IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionFailedException;

namespace IxteMex.Api.V6.Payment
{
	/// <summary>
	/// Обертка для внешней платежной системы
	/// </summary>
	internal sealed class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
	{
		/// <summary>
		/// The plug-in processor that every forwarding method calls.
		/// </summary>
		private readonly IExternalPaymentProcessor paymentProcessor;
		/// <summary>
		/// Used only to build the OperationService in Pay, OnPaymentAdded and
		/// OnPreliminaryPaymentEditing.
		/// </summary>
		private readonly IPluginHost plugin;

		/// <summary>
		/// Создание экземпляра.
		/// </summary>
		public PaymentProcessorWrapper(
			IExternalPaymentProcessor paymentProcessor,
			IPluginHost plugin,
			bool canProcessPaymentReturnWithoutOrder)
		{
			if (paymentProcessor == null) throw new ArgumentNullException("paymentProcessor");
			if (plugin == null) throw new ArgumentNullException("plugin");

			this.paymentProcessor = paymentProcessor;
			this.plugin = plugin;
			// Reported exactly as the constructor received it and never changed; nothing asks the
			// processor.
			CanProcessPaymentReturnWithoutOrder = canProcessPaymentReturnWithoutOrder;
		}

		public void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister,
			Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			// The payment type is passed as paymentItem.BaseType.Id, and the cashier is projected
			// inline.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				WrapExpectedExceptions(() => paymentProcessor.CollectData(orderId, paymentItem.BaseType.Id, new Data.Projector().CreateFrom(cashier),
					printer, viewManager, paymentContext));
			}
		}

		public void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale,
			IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
			IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				// This projector converts the point of sale, while the cashier is projected with a
				// separate new Projector instance.
				var projector = new Data.Projector();
				WrapExpectedExceptions(
					() =>
						paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale),
							new Data.Projector().CreateFrom(cashier), printer,
							viewManager, paymentContext));
			}
		}

		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale,
			IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage,
			IExternalPaymentItem paymentItem)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				// Same shape as ReturnPayment: a shared projector for the point of sale and a
				// fresh one for the cashier.
				var projector = new Data.Projector();
				WrapExpectedExceptions(
					() =>
						paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale),
							new Data.Projector().CreateFrom(cashier), printer, viewManager, paymentContext));
			}
		}

		/// <summary>
		/// Оплачивает
		/// </summary>
		public void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId,
			IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			Action<string> changeProgressBarMessage,
			IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				// A single projector converts the order, point of sale and cashier for this call.
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.Pay(sum, projector.CreateFrom(order), paymentItem.BaseType.Id, transactionId,
						projector.CreateFrom(pointOfSale),
						projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
			}
		}

		public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				// The payment item is projected together with its order, so the plug-in sees it in
				// that order's context.
				WrapExpectedExceptions(() =>
					paymentProcessor.OnPaymentAdded(
						projector.CreateFrom(order),
						projector.CreateFrom(paymentItem, order),
						projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
			}
		}

		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(plugin, extensionPoint, token, false))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				// The plug-in's boolean passes back through the generic WrapExpectedExceptions
				// overload. The adapters are disposed only after it is returned.
				return WrapExpectedExceptions(() =>
					paymentProcessor.OnPreliminaryPaymentEditing(
						projector.CreateFrom(order),
						projector.CreateFrom(paymentItem, order),
						projector.CreateFrom(cashier), operationService, printer, viewManager, paymentContext));
			}
		}


		public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
		{
			// A V6 plug-in reports no bank transaction details.
			bankTransactionDetails = null;
			// No payment item exists here, so no payment data context is created, and the payment
			// type comes straight from paymentTypeId.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
				paymentProcessor.ReturnPaymentWithoutOrder(sum, paymentTypeId, projector.CreateFrom(pointOfSale),
						new Data.Projector().CreateFrom(cashier), printer, viewManager));
			}
		}

		public void PaySilently(
			decimal sum,
			IBaseOrderEntity order,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			ICashRegister cashRegister,
			IExternalPaymentItem paymentItem)
		{
			// The silent variants create no view manager and take no progress callback.
			// PaySilently passes only order.Id, not a projected order.
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(() =>
					paymentProcessor.PaySilently(
						sum,
						order.Id,
						paymentItem.BaseType.Id,
						transactionId,
						projector.CreateFrom(pointOfSale),
						projector.CreateFrom(cashier),
						printer,
						paymentContext));
			}
		}

		public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId,
			IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			// Like EmergencyCancelPayment but without a view manager, so the processor gets only
			// the printer and payment context.
			using (var printer = new PluginPrinter(cashRegister))
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();
				WrapExpectedExceptions(
					() =>
						paymentProcessor.EmergencyCancelPaymentSilently(sum, orderId, paymentItem.BaseType.Id, transactionId,
							projector.CreateFrom(pointOfSale),
							projector.CreateFrom(cashier), printer, paymentContext));
			}
		}

		public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId,
			IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem,
			Action<string> changeProgressBarMessage)
		{
			// This silent return is not separate: it calls the interactive ReturnPayment with the
			// progress callback, so the plug-in still gets a view manager.
			ReturnPayment(sum, orderId, transactionId, pointOfSale, cashier, cashRegister, changeProgressBarMessage,
				paymentItem);
		}

		public bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem)
		{
			// Needs only the payment context; no printer or cashier is involved.
			using (var paymentContext = new PluginPaymentDataContext(paymentItem))
			{
				return WrapExpectedExceptions(() => paymentProcessor.CanPaySilently(sum, orderId, paymentItem.BaseType.Id, paymentContext));
			}
		}

		public bool CanProcessPaymentReturnWithoutOrder { get; }

		/// <summary>
		/// Constant for this wrapper: every V6 processor reports the OTHER group.
		/// </summary>
		public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup => ExternalFiscalPaymentTypeGroup.OTHER;

		/// <summary>
		/// Ловит все ожидаемые исключения и предоставляет их в виде, добавленном в v5.
		/// </summary>
		private static T WrapExpectedExceptions<T>(Func<T> func)
		{
			// Only the two V6 exception types are translated, each passed into the matching host
			// exception. Any other exception propagates unchanged.
			try
			{
				return func();

			}
			catch (PaymentActionCancelledException wrongPinPadPassword)
			{
				throw new PaymentProcessorActionCanceledException(wrongPinPadPassword);
			}
			catch (PaymentActionFailedException failedException)
			{
				throw new PaymentProcessorActionFailedException(failedException);
			}
		}

		/// <summary>
		/// Ловит все ожидаемые исключения и предоставляет их в виде, добавленном в v5.
		/// </summary>
		private static void WrapExpectedExceptions(Action action)
		{
			// Wraps the action in a function that returns Unit.Default. Both overloads then share
			// one set of catch clauses, and the dummy result is discarded.
			WrapExpectedExceptions(() =>
			{
				action();
				return Unit.Default;
			});
		}

		/// <summary>
		/// Empty body: no adapters are created and the processor is not notified when a payment is
		/// deleted.
		/// </summary>
		public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{}
	}
}
