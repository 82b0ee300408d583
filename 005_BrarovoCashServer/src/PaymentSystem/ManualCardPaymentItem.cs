/*
 * Payment item for a card paid without terminal integration, carrying the card number and custom
 * data; on completion it writes the number and its payment type's name onto the order's card
 * transaction.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Payment.Fiscalization;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    public sealed class ManualCardPaymentItem : SimplePaymentItem, IManualCardPaymentItem
    {
        public string CardNumber { get; init; }
        public string CustomData { get; init; }

        // Для десериализации
        private ManualCardPaymentItem() { }

        /// <summary>
        /// Leaves CardNumber and CustomData null.
        /// </summary>
        public ManualCardPaymentItem(Guid id, IPaymentType paymentType, int sum, Guid? guestId)
            : base(id, paymentType, sum, guestId) { }

        public ManualCardPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId, string cardNumber, string customData)
            : base(id, paymentType, sum, guestId)
        {
            CardNumber = cardNumber;
            CustomData = customData;
        }

        public override void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction)
        {
            // Expects a CardOrderTransaction; any other transaction type makes this cast throw
            // InvalidCastException.
            var transaction = (CardOrderTransaction)orderPaymentTransaction;
            transaction.CardNumber = CardNumber;
            transaction.CardTypeName = Type.Name;
        }

        /// <summary>
        /// Silent payment depends only on the payment type being a non-integrated card, not on the
        /// order.
        /// </summary>
        public override bool CanPaySilently(IBaseOrder order) => Type.IsNonIntegratedCard();
    }
}
