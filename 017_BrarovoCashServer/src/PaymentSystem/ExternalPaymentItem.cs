/*
 * Represents a card-style payment whose operations are carried out by an external payment plugin,
 * reached through ServiceFactory.Instance.ApiExtensions and identified by the payment system's
 * name. Payment, emergency cancel and storno each ask CanPaySilently for the order and then call
 * either the silent or the interactive variant of the matching extension call. Card number and
 * card type come in through SetCardNumber and SetCardType and are copied onto the card order
 * transaction when CompleteOrderTransaction runs.
 */
namespace Brarovo.CashServer.PaymentSystem
{
    using System;

    using Framework.Common.XmlSerialization.DeserializationContexts;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Data.Entities.Events;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;

    using DataImplementation = Brarovo.CashServer.Data.ServerEntity.Services.DataFactory;

    public sealed class ExternalPaymentItem : CardPaymentItem<CardTransaction>, IExternalPaymentItem
    {
        public ExternalPaymentItem()
        {
        }

        /// <summary>
        /// Passes decimal.Zero as the sum argument to the base, so the amount is not taken from
        /// this constructor.
        /// </summary>
        public ExternalPaymentItem(Guid id, INonCashPaymentType type, Guid? guestId) 
            : base(id, type, decimal.Zero, guestId)
        {
        }

        protected override CardTransaction CreateTransaction(Brarovo.Data.CardTransactionType type, Guid sessionId)
        {
            // Captures local DateTime.Now and the value Sum has at the moment the transaction is
            // created.
            return new ExternalPaymentTransaction(DateTime.Now, PaymentSystem, type, sessionId, Sum);
        }

        protected override void PerformTransaction(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // Transaction.Id is read on both branches, so Transaction must already be assigned.
            // The silent call gets a base order and no lock token or progress callback; the
            // interactive call gets the builder, the token and the callback.
            if (this.CanPaySilently(orderBuilder))
            {
                ServiceFactory.Instance.ApiExtensions.PaySilently(this, PaymentSystem.Name, Sum, orderBuilder.ToBaseOrder(), Transaction.Id, cafeSession.CashRegister, cashier);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.Pay(this, PaymentSystem.Name, Sum, orderBuilder, token, Transaction.Id, cafeSession.CashRegister, cashier, changeProgressBarMessage);
            }
        }

        protected override void PerformCancelTransaction(IBaseOrder order, CardTransaction cancelTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // The order id comes from the cancelling transaction, but the transaction id is that
            // of this item's own Transaction.
            if (this.CanPaySilently(order))
            {
                ServiceFactory.Instance.ApiExtensions.EmergencyCancelPaymentSilently(this, PaymentSystem.Name, Sum, cancelTransaction.OrderId, Transaction.Id, cafeSession.CashRegister, cashier);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.EmergencyCancelPayment(this, PaymentSystem.Name, Sum, cancelTransaction.OrderId, Transaction.Id, cafeSession.CashRegister, cashier, changeProgressBarMessage);
            }
        }

        protected override void PerformStorningTransaction(IBaseOrder order, CardTransaction stornoTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // Unlike silent pay and silent cancel, the silent return also receives the progress
            // callback.
            if (this.CanPaySilently(order))
            {
                ServiceFactory.Instance.ApiExtensions.ReturnPaymentSilently(this, PaymentSystem.Name, Sum, stornoTransaction.OrderId, Transaction.Id, cafeSession.CashRegister, cashier, changeProgressBarMessage);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.ReturnPayment(this, PaymentSystem.Name, Sum, stornoTransaction.OrderId, Transaction.Id, cafeSession.CashRegister, cashier, changeProgressBarMessage);
            }
        }

        /// <summary>
        /// Approval confirmation is never requested, whatever payment type or item is passed.
        /// </summary>
        protected override bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<CardTransaction> paymentItem) => false;

        public override bool AsyncProcessSupported => false;

        public override bool CanPaySilently(IBaseOrder order)
        {
            // The order must be non-null because its Id is read here; the decision rests entirely
            // with the extensions service.
            return ServiceFactory.Instance.ApiExtensions.CanPaySilently(this, PaymentSystem.Name, Sum, orderId: order.Id);
        }

        /// <summary>
        /// Base completion runs first, then the cast throws InvalidCastException if the transaction
        /// is not a CardOrderTransaction. If neither setter was called, both card fields are
        /// written as null.
        /// </summary>
        public override void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction)
        {
            base.CompleteOrderTransaction(orderPaymentTransaction);

            var transaction = (CardOrderTransaction) orderPaymentTransaction;
            transaction.CardNumber = cardNumber;
            transaction.CardTypeName = cardType;
        }

        public void SetCardNumber(string number) => cardNumber = number;

        public void SetCardType(string cardType) => this.cardType = cardType;

        public string RollbackData { get; set; }

        public string CustomData { get; set; }

        private string cardNumber;

        private string cardType;
    }
}
