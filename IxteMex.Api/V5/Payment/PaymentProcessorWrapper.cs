extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using IxteMex.Api.Common;
using IxteMex.Api.V5.Payment;
using IxteMexApiV5::IxteMex.Api.V5.Payment;
using IPaymentDataContext = IxteMexApiV5::IxteMex.Api.V5.Payment.IPaymentDataContext;

namespace IxteMex.Api.V5.Payment
{
	/// <summary>
	/// Обертка внешней обработки платежей, для передачи в CashServer. Реализует <see cref="IPaymentProcessorWrapper"/>. 
	/// <para>
	/// Осуществляет вызовы обработки платежей из CasherService в соответствующем плагине. 
	/// </para>
	/// </summary>
	sealed class PaymentProcessorWrapper : IxteMex.Api.Payment.IPaymentProcessorWrapper
	{
		/// <summary>
		/// Every plugin call goes through this processor; the constructor rejects null, so members
		/// never check it again.
		/// </summary>
		private readonly IExternalPaymentProcessor paymentProcessor;
		private readonly string pluginName;
		/// <summary>
		/// Only OnPaymentAdded and OnPreliminaryPaymentEditing pass these operations on, through an
		/// OperationService; the other calls give the plugin no operation service.
		/// </summary>
		private readonly Licensing.LicensableOperations allowedOperations;

		/// <summary>
		/// Конструктор обертки внешней обработки платежей.
		/// </summary>
		/// <param name="paymentProcessor">Объект, выполняющий обработку.</param>
		/// <param name="pluginName">Имя плагина.</param>
		/// <param name="allowedOperations">Разрешенные для плагина операции.</param>
		public PaymentProcessorWrapper(IExternalPaymentProcessor paymentProcessor, string pluginName, Licensing.LicensableOperations allowedOperations)
		{
			// Null checks run before any field is set, so a wrapper is never built
			// half-initialised.
			if (paymentProcessor == null)
			{
				throw new System.ArgumentNullException(nameof(paymentProcessor));
			}

			if (pluginName == null)
			{
				throw new System.ArgumentNullException(nameof(pluginName));
			}

			this.paymentProcessor = paymentProcessor;
			this.pluginName = pluginName;
			// LicensableOperations is stored as given, with no check; an empty set is passed on to
			// the plugin unchanged.
			this.allowedOperations = allowedOperations;
		}

		#region IPaymentProcessorWrapper members

		/// <summary>
		/// Обрабатывает идентификацию пользователя картой.
		/// </summary>
		/// <param name="orderId">Идентификатор заказа.</param>
		/// <param name="cashier">Пользователь, инициирующий обработку.</param>
		/// <param name="cashRegister">Касса, на которой инициирована обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="paymentItem">Элемент платежа.</param>
		public void CollectData(System.Guid orderId, IUser cashier, ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			// The printer, view manager and data context live only for the one plugin call and are
			// disposed in reverse order when it returns or throws. A plugin must not keep them for
			// later use.
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				// One Projector converts the cashier from CashServer types into the plugin API's
				// types.
				var projector = new Data.Projector();

				// The same pluginViewManager is passed twice, filling two separate parameters of
				// the plugin API with one object.
				paymentProcessor.CollectData(
					orderId,
					paymentItem.BaseType.Id,
					projector.CreateFrom(cashier),
					pluginPrinter,
					pluginViewManager,
					paymentDataContext,
					pluginViewManager);
			}
		}

		/// <summary>
		/// Обрабатывает возврат платежа.
		/// </summary>
		/// <param name="sum">Сумма возврата.</param>
		/// <param name="orderId">Идентификатор заказа.</param>
		/// <param name="transactionId">Идентификатор транзакции возврата.</param>
		/// <param name="pointOfSale">Точка продажи с которой идет возврат платежа.</param>
		/// <param name="cashier">Пользователь, инициирующий обработку.</param>
		/// <param name="cashRegister">Касса, на которой инициирована обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="paymentItem">Элемент платежа.</param>
		public void ReturnPayment(decimal sum, System.Nullable<System.Guid> orderId, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
			System.Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();

				// The cashier goes through a second, new Projector while pointOfSale uses the
				// local one. Both produce the same kind of projection.
				paymentProcessor.ReturnPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Data.Projector().CreateFrom(cashier), pluginPrinter, pluginViewManager, paymentDataContext, pluginViewManager);
			}
		}

		/// <summary>
		/// Обрабатывает аварийную отмену платежа.
		/// </summary>
		/// <param name="sum">Сумма платежа.</param>
		/// <param name="orderId">Идентификатор заказа.</param>
		/// <param name="transactionId">Идентификатор транзакции отмены.</param>
		/// <param name="pointOfSale">Точка продажи, в которой отменяется платеж.</param>
		/// <param name="cashier">Пользователь, инициирующий обработку.</param>
		/// <param name="cashRegister">Касса, на которой инициирована обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="paymentItem">Элемент платежа.</param>
		public void EmergencyCancelPayment(decimal sum, System.Nullable<System.Guid> orderId, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
			ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem)
		{
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();

				// orderId may be null here, as for a return, and the plugin must accept a
				// cancellation without an order.
				paymentProcessor.EmergencyCancelPayment(sum, orderId, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), new Data.Projector().CreateFrom(cashier), pluginPrinter, pluginViewManager, paymentDataContext, pluginViewManager);
			}
		}

		/// <summary>
		/// Обрабатывает оплату счета клиента.
		/// </summary>
		/// <param name="sum">Сумма платежа.</param>
		/// <param name="order">Счет клиента.</param>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		/// <param name="pointOfSale">Точка продажи, в рамках которой проводится оплата.</param>
		/// <param name="cashier">Пользователь, инициирующий обработку.</param>
		/// <param name="cashRegister">Касса, на которой инициирована обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="paymentItem">Элемент платежа.</param>
		/// <param name="extensionPoint">Точка расширения.</param>
		/// <param name="token">Токен блокировки объектов на период выполнения плагинной операции.</param>
		public void Pay(decimal sum, IBaseOrderEntity order, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
			ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem,
			ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();

				// Only order.Id reaches the plugin here, so order must not be null. extensionPoint
				// and token are accepted but not passed on in this call.
				paymentProcessor.Pay(sum, order.Id, paymentItem.BaseType.Id, transactionId, projector.CreateFrom(pointOfSale), projector.CreateFrom(cashier), pluginPrinter, pluginViewManager, paymentDataContext, pluginViewManager);
			}
		}

		/// <summary>
		/// Действия при добавлении счета оплаты.
		/// </summary>
		/// <param name="order">Счет.</param>
		/// <param name="paymentItem">Предварительный элемент платежа</param>
		/// <param name="cashier">Пользователь, инициировавший операцию.</param>
		/// <param name="cashRegister">Касса, на которой выполняется обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="extensionPoint">Точка расширения.</param>
		/// <param name="token">Токен блокировки объектов на период выполнения плагинной операции.</param>
		public void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			// Unlike the payment calls, this one also opens an OperationService, limited to
			// allowedOperations and bound to the lock token. It is disposed after the plugin
			// returns.
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(pluginName, allowedOperations, extensionPoint, token))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();

				paymentProcessor.OnPaymentAdded(
					projector.CreateFrom(order),
					projector.CreateFrom(paymentItem),
					projector.CreateFrom(cashier),
					operationService,
					pluginPrinter,
					pluginViewManager,
					paymentDataContext,
					pluginViewManager);
			}
		}

		/// <summary>
		/// Действия при списании платежа.
		/// </summary>
		/// <param name="order">Счет.</param>
		/// <param name="paymentItem">Предварительный элемент платежа</param>
		/// <param name="cashier">Пользователь, инициировавший операцию.</param>
		/// <param name="cashRegister">Касса, на которой выполняется обработка.</param>
		/// <param name="changeProgressBarMessage">Метод обратного вызова для смены сообщения на диалоге.</param>
		/// <param name="extensionPoint">Точка расширения.</param>
		/// <param name="token">Токен блокировки объектов на период выполнения плагинной операции.</param>
		/// <returns>Разрешать ли списывать платеж</returns>
		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
			ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			// The plugin's return value decides whether the preliminary payment may be edited. If
			// the plugin throws, the exception propagates and the disposables are still released.
			using (var pluginPrinter = new PluginPrinter(cashRegister))
			using (var pluginViewManager = new PluginViewManager(changeProgressBarMessage))
			using (var operationService = new OperationService(pluginName, allowedOperations, extensionPoint, token))
			using (var paymentDataContext = new PluginPaymentDataContext(paymentItem))
			{
				var projector = new Data.Projector();

				return paymentProcessor.OnPreliminaryPaymentEditing(
					projector.CreateFrom(order),
					projector.CreateFrom(paymentItem),
					projector.CreateFrom(cashier),
					operationService,
					pluginPrinter,
					pluginViewManager,
					paymentDataContext,
					pluginViewManager);
			}
		}

		/// <summary>
		/// Returns without an order are not offered to version-5 plugins;
		/// CanProcessPaymentReturnWithoutOrder always reports false, so callers should check it
		/// first.
		/// </summary>
		public void ReturnPaymentWithoutOrder(decimal sum, System.Nullable<System.Guid> orderId, System.Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
			ICashRegister cashRegister, System.Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
		{
			throw new System.NotSupportedException();

		}

		/// <summary>
		/// Silent payment is not supported; CanPaySilently always returns false, so callers should
		/// not reach this.
		/// </summary>
		public void PaySilently(decimal sum, IBaseOrderEntity order, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			throw new System.NotSupportedException();
		}

		public void EmergencyCancelPaymentSilently(decimal sum, System.Nullable<System.Guid> orderId, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Always false, whatever the sum or item, so the silent payment paths are never chosen for
		/// these plugins.
		/// </summary>
		public bool CanPaySilently(decimal sum, System.Nullable<System.Guid> orderId, IExternalPaymentItem paymentItem)
		{
			return false;
		}

		public void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister,
			System.Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token)
		{
			// Deletion notifications are not supported for these plugins, and calling this always
			// throws.
			throw new System.NotSupportedException();
		}

		public bool CanProcessPaymentReturnWithoutOrder
		{
			get { return false; }
		}

		/// <summary>
		/// Not silent: it forwards to ReturnPayment, as V7's wrapper does.
		/// </summary>
		public void ReturnPaymentSilently(decimal sum, System.Nullable<System.Guid> orderId, System.Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem, System.Action<string> changeProgressBarMessage)
		{
			ReturnPayment(sum, orderId, transactionId, pointOfSale, cashier, cashRegister, changeProgressBarMessage, paymentItem);
		}

		/// <summary>
		/// Payments made through plugins are always reported as non-fiscal.
		/// </summary>
		public ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup => ExternalFiscalPaymentTypeGroup.NotFiscal;

		#endregion
	}
}
