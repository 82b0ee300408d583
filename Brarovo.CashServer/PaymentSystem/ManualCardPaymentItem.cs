/*
 * Represents a payment item for a card payment entered by hand, carrying card number, custom data
 * and card type as init-only values. On completion it copies the card number and a card type name
 * onto the card order transaction. Whether it can pay silently depends only on its payment type.
 */
namespace Brarovo.CashServer.PaymentSystem
{
    using System;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Payment;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.MoneyBox.PaymentRegistrationInfo;

    public sealed class ManualCardPaymentItem : SimplePaymentItem, IManualCardPaymentItem
    {
        public string CardNumber { get; init; }

        public string CustomData { get; init; }

        public string CardType { get; init; }

        private ManualCardPaymentItem()
        {
        }

        /// <summary>
        /// Sum arrives as an int, and the card values stay null unless set through an initializer.
        /// </summary>
        public ManualCardPaymentItem(Guid id, IPaymentType paymentType, int sum, Guid? guestId)
            : base(id, paymentType, sum, guestId)
        {
        }

        public ManualCardPaymentItem(
            Guid id,
            IPaymentType paymentType,
            decimal sum,
            Guid? guestId,
            string cardNumber,
            string customData,
            string cardType)
            : base(id, paymentType, sum, guestId)
        {
            CardNumber = cardNumber;
            CustomData = customData;
            CardType = cardType;
        }

        public override void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction)
        {
            // Throws InvalidCastException for any transaction that is not a CardOrderTransaction.
            var transaction = (CardOrderTransaction) orderPaymentTransaction;
            transaction.CardNumber = CardNumber;
            // A null, empty or whitespace card type, such as "  ", falls back to the payment
            // type's Name.
            transaction.CardTypeName = string.IsNullOrWhiteSpace(CardType) ? Type.Name : CardType;
        }

        /// <summary>
        /// The answer depends only on the payment type's non-integrated-card check, called with
        /// false.
        /// </summary>
        public override bool CanPaySilently(Services.Data.Orders.IBaseOrder order) => Type.IsNonIntegratedCard(false);
    }
}
