using System;
using Brarovo.CashServer.Services.Data.PrintTemplates;
using Brarovo.Data;
using Brarovo.Framework.Data.UI;

namespace Brarovo.CashServer.Services.Data.Payment
{
    /// <summary>
    /// Сервисный тип оплаты
    /// </summary>
    public enum ExternalFiscalPaymentTypeGroup
    {
        /// <summary>
        /// Без конкретизации
        /// </summary>
        /// <remarks>
        /// Нужен для обратной совместимости, так как до Mensa нет более конкретных структурированных типов оплаты
        /// </remarks>
        Default = 0,
        /// <summary>
        /// Электронный платеж с карточным счетом (Visa, MasterCard и т.п.)
        /// </summary>
        /// <remarks>
        /// Основная суть данного типа - определяет, является ли текущий тип оплаты другим способом оплаты картой
        /// </remarks>
        Card,
        /// <summary>
        /// Любое электронное средство платежа (PayPal, Qiwi и т.п.)
        /// </summary>
        NonCash,
        // The cash and prepayment groups that API V10 plug-ins name (IxteMex.Api FiscalPaymentTypeGroup).
        Cash,
        Prepayment,
        // The group API V7's plug-in payment processors report (PaymentProcessorWrapper).
        NotFiscal,
        // The group API V9's payment type converter names and no member above stands for.
        OTHER = 6
    }
    /// <summary>
    /// Non-cash payment type processed by some external service (e.g. acquiring bank)
    /// </summary>
    public interface IExternalNonCashPaymentType
    {
        /// <summary>
        /// Transaction type (charge or refund) which can be processed by this payment type
        /// </summary>
        /// <remarks>
        /// If null, this payment type used for both processing charge and refund
        /// </remarks>
        TransactionType TransactionType { get; }

        /// <summary>
        /// Create payment item for order
        /// </summary>
        /// <param name="id">id of new payment item</param>
        /// <param name="basePaymentType">original non-cash payment type in RMS</param>
        IPaymentItem CreatePaymentItem(Guid id, INonCashPaymentType basePaymentType);

        /// <summary>
        /// Create payment item for order
        /// </summary>
        /// <param name="id">id of new payment item</param>
        /// <param name="basePaymentType">original non-cash payment type in RMS</param>
        /// <param name="additionalData">additional external data (bank payment ID from RRN code etc)</param>
        IPaymentItem CreatePaymentItem(Guid id, INonCashPaymentType basePaymentType, IExternalPaymentItemAdditionalData additionalData);

        /// <summary>
        /// Get additional data (bank payment ID from RRN code etc) for exist payment item inside order
        /// </summary>
        IExternalPaymentItemAdditionalData GetAdditionalData(IPaymentItem paymentItem);

        /// <summary>
        /// Сan the payment type process a return without an order?
        /// </summary>
        /// <remarks>
        /// В методе <see cref="ProcessReturnWithoutOrder"/> нужно описывать бизнес-логику шлюза эквайрингового банка
        /// </remarks>
        /// <returns>
        /// Returns false if RMS14 has to register a transaction as usual sales.
        /// Returns true if you need to receive a transaction details from response and register it in RMS14.
        /// </returns>
        bool CanProcessReturnWithoutOrder();

        /// <summary>
        /// Process return without an order
        /// </summary>
        /// <remarks>
        /// В методе <see cref="ProcessReturnWithoutOrder"/> нужно описывать бизнес-логику шлюза эквайрингового банка
        /// </remarks>
        /// <param name="basePaymentType">original non-cash payment type in RMS</param>
        /// <param name="sum">Amount of money to charge from payment gateway</param>
        /// <param name="cashRegister">Current cash register</param>
        /// <param name="cashier">Current cashier</param>
        /// <param name="bankTransactionDetails">Details of the conducted transaction</param>
        /// <param name="changeProgressBarMessage">Use this action to change text near the the progress bar indicator</param>
        void ProcessReturnWithoutOrder(INonCashPaymentType basePaymentType, decimal sum, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails);
    }
}
