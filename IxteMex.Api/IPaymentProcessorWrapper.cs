/*
 * Declares what a payment processor does for the cash server: collecting data, paying, emergency
 * cancelling, returning a payment with or without an order, and reacting when a payment is added
 * or preliminarily edited. All but the order-less return receive the cashier, printer, view
 * manager, payment data context and progress bar.
 */
namespace IxteMex.Api
{
  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.LockInfo;
  using Brarovo.CashServer.Services.Data.Orders;

  using System;

  internal interface IPaymentProcessorWrapper
  {
    void CollectData(
      Guid orderId,
      Guid paymentTypeId,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar);

    /// <summary>
    /// Pay, EmergencyCancelPayment and ReturnPayment take a nullable order id and a transaction id,
    /// which CollectData does not.
    /// </summary>
    void Pay(
      decimal sum,
      Guid? orderId,
      Guid paymentTypeId,
      Guid transactionId,
      IPointOfSale pointOfSale,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar);

    /// <summary>
    /// Takes exactly the same parameters as Pay.
    /// </summary>
    void EmergencyCancelPayment(
      decimal sum,
      Guid? orderId,
      Guid paymentTypeId,
      Guid transactionId,
      IPointOfSale pointOfSale,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar);

    void ReturnPayment(
      decimal sum,
      Guid? orderId,
      Guid paymentTypeId,
      Guid transactionId,
      IPointOfSale pointOfSale,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar);

    /// <summary>
    /// Both order-event handlers receive the order entity itself, the extension point and a lock
    /// token.
    /// </summary>
    void OnPaymentAdded(
      IBaseOrderEntity order,
      IPaymentItem paymentItem,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar,
      ExtensionPoints extensionPoint, ILockedObjectsToken token);

    /// <summary>
    /// Unlike OnPaymentAdded, this returns a bool.
    /// </summary>
    bool OnPreliminaryPaymentEditing(
      IBaseOrderEntity order,
      IPaymentItem paymentItem,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginPaymentDataContext paymentContext,
      IPluginProgressBar progressBar,
      ExtensionPoints extensionPoint, ILockedObjectsToken token);

    /// <summary>
    /// Takes no order, transaction id or payment data context.
    /// </summary>
    void ReturnPaymentWithoutOrder(
      decimal sum,
      Guid paymentTypeId,
      IPointOfSale pointOfSale,
      IUser cashier,
      IPluginPrinter printManager,
      PluginViewManager viewManager,
      IPluginProgressBar progressBar);

    /// <summary>
    /// Tells callers whether ReturnPaymentWithoutOrder is supported.
    /// </summary>
    bool CanProcessPaymentReturnWithoutOrder { get; }
  }
}
