/*
 * Card payment item whose payments are carried out by an external plugin. Every payment, emergency
 * cancel and return is forwarded to ServiceFactory.Instance.ApiExtensions together with this item,
 * the payment system name and Sum. Each of those three operations first calls CanPaySilently,
 * which asks the plugin about this item, its sum and the order id. It then takes either the silent
 * call or the interactive one, which can update a progress message. Card number and type are set
 * from outside through SetCardNumber and SetCardType and are written onto the order's card
 * transaction when it is completed.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.ServerExtensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using CardTransaction = Brarovo.CashServer.Data.CardTransaction;
using CardOrderTransaction = Brarovo.CashServer.Data.CardOrderTransaction;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem
{
    internal sealed class ExternalPaymentItem : CardPaymentItem<Data.CardTransaction>, IExternalPaymentItem
    {
        private string cardNumber;
        private string cardType;

        public ExternalPaymentItem() {}

        /// <summary>
        /// Starts with a zero sum.
        /// </summary>
        public ExternalPaymentItem(Guid id, INonCashPaymentType type, Guid? guestId) : base(id, type, decimal.Zero, guestId) {}

        protected override CardTransaction CreateTransaction(CardTransactionType type, Guid sessionId)
        {
            // The transaction is stamped with local time from DateTime.Now and carries the item's
            // current Sum.
            return new ExternalPaymentTransaction(DateTime.Now, PaymentSystem, type, sessionId, Sum);
        }

        protected override void PerformTransaction(
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            // The silent call gets the order converted to its base form, while the interactive
            // call gets the builder itself, the lock token and the progress callback.
            if (CanPaySilently(orderBuilder))
            {
                ServiceFactory.Instance.ApiExtensions.PaySilently(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    orderBuilder.ToBaseOrder(), // Фронтовский формат, тут он точно конвертируется
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.Pay(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    orderBuilder,
                    token,
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier,
                    changeProgressBarMessage);
            }
        }

        protected override void PerformCancelTransaction(
            IBaseOrder order,
            CardTransaction cancelTransaction,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            // Cancellation passes the order id of the cancel transaction but the id of this item's
            // original Transaction; the silent variant gets no progress callback.
            if (CanPaySilently(order))
            {
                ServiceFactory.Instance.ApiExtensions.EmergencyCancelPaymentSilently(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    cancelTransaction.OrderId,
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.EmergencyCancelPayment(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    cancelTransaction.OrderId,
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier,
                    changeProgressBarMessage);
            }
        }

        protected override void PerformStorningTransaction(
            IBaseOrder order,
            CardTransaction stornoTransaction,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            // Same routing as cancellation, except that the silent return here also receives the
            // progress callback.
            if (CanPaySilently(order))
            {
                ServiceFactory.Instance.ApiExtensions.ReturnPaymentSilently(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    stornoTransaction.OrderId,
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier,
                    changeProgressBarMessage);
            }
            else
            {
                ServiceFactory.Instance.ApiExtensions.ReturnPayment(
                    this,
                    PaymentSystem.Name,
                    Sum,
                    stornoTransaction.OrderId,
                    Transaction.Id,
                    cafeSession.CashRegister,
                    cashier,
                    changeProgressBarMessage);
            }
        }

        protected override bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<CardTransaction> paymentItem)
        {
            // No approval confirmation is asked for this item, whatever the arguments.
            return false;
        }

        /// <summary>
        /// Always false, so this item is not processed asynchronously.
        /// </summary>
        public override bool AsyncProcessSupported => false;

        public override bool CanPaySilently(IBaseOrder order)
        {
            return ServiceFactory.Instance.ApiExtensions.CanPaySilently(
                this,
                PaymentSystem.Name,
                Sum,
                order.Id);
        }

        public override void CompleteOrderTransaction(IOrderPaymentTransaction orderPaymentTransaction)
        {
            // Base completion runs first, and then the card number and type set through
            // SetCardNumber and SetCardType overwrite those fields; if they were never set, null
            // is written. The transaction must be a CardOrderTransaction, or the cast throws.
            base.CompleteOrderTransaction(orderPaymentTransaction);
            ((CardOrderTransaction)orderPaymentTransaction).CardNumber = cardNumber;
            ((CardOrderTransaction)orderPaymentTransaction).CardTypeName = cardType;
        }

        public void SetCardNumber(string number) => cardNumber = number;
        public void SetCardType(string cardType) => this.cardType = cardType;
        public string RollbackData { get; set; }
        public string CustomData { get; set; }
    }
}
