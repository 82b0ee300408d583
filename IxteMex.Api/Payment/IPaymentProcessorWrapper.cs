using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;

namespace IxteMex.Api.Payment
{
    /// <summary>
    /// A plug-in's external payment processor as the front registers it (IIntegrationsService.
    /// RegisterPaymentProcessor): each call passes the cashier, the cash register and, where the
    /// plug-in may show progress, the message setter.
    /// </summary>
    internal interface IPaymentProcessorWrapper
    {
        bool CanProcessPaymentReturnWithoutOrder { get; }

        ExternalFiscalPaymentTypeGroup ExternalFiscalPaymentTypeGroup { get; }

        void CollectData(Guid orderId, IUser cashier, ICashRegister cashRegister, Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem);

        void Pay(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem, ExtensionPoints extensionPoint, ILockedObjectsToken token);

        void ReturnPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem);

        void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, IExternalPaymentItem paymentItem);

        /// <summary>
        /// A return that no order stands behind; the plug-in gives back the bank transaction details.
        /// </summary>
        void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
            ICashRegister cashRegister, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails);

        bool CanPaySilently(decimal sum, Guid? orderId, IExternalPaymentItem paymentItem);

        void PaySilently(decimal sum, IBaseOrderEntity order, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            IExternalPaymentItem paymentItem);

        void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, ICashRegister cashRegister, IExternalPaymentItem paymentItem);

        void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, ICashRegister cashRegister,
            IExternalPaymentItem paymentItem, Action<string> changeProgressBarMessage);

        void OnPaymentAdded(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier, ICashRegister cashRegister,
            Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token);

        /// <summary>
        /// False when the plug-in does not let the preliminary payment be edited.
        /// </summary>
        bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
            ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token);

        void OnPaymentDeleting(IBaseOrderEntity order, IExternalPaymentItem paymentItem, IUser cashier,
            ICashRegister cashRegister, Action<string> changeProgressBarMessage, ExtensionPoints extensionPoint, ILockedObjectsToken token);
    }
}
