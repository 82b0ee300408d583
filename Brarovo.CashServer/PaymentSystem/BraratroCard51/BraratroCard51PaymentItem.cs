using System;
using System.Collections.Generic;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Платеж через систему braratroCard 5.1.
    /// </summary>
    public sealed class BraratroCard51PaymentItem : CardPaymentItem<BraratroCard51Transaction>, IBraratroCard51PaymentItem
    {
        /// <summary>
        /// Filled per wallet id with the amount written off from that wallet; only the getter is
        /// exposed, so callers change the contents but can never swap the dictionary.
        /// </summary>
        private readonly IDictionary<Guid, decimal> walletPayments = new Dictionary<Guid, decimal>();

        /// <summary>
        /// Parameterless constructor, private so only reflection-based materialization can use it;
        /// all other creation goes through the public constructor.
        /// </summary>
        private BraratroCard51PaymentItem() : base()
        {
        }

        /// <summary>
        /// Создает платеж braratroCard 5.1.
        /// </summary>
        /// <param name="id">идентификатор.</param>
        /// <param name="paymentType">тип оплаты.</param>
        /// <param name="sum">сумма.</param>
        /// <param name="authorizationData">данные авторизации.</param>
        public BraratroCard51PaymentItem(Guid id, IPaymentType paymentType, decimal sum, AuthorizationData authorizationData)
            : base(id, paymentType, sum, null)
        {
            AuthorizationData = authorizationData;
        }

        /// <summary>
        /// Данные об авторизации.
        /// </summary>
        public AuthorizationData AuthorizationData { get; set; }

        /// <summary>
        /// Суммы списаний по идентификаторам кошельков.
        /// </summary>
        public IDictionary<Guid, decimal> WalletPayments
        {
            get { return walletPayments; }
        }

        /// <summary>
        /// Поддерживается ли асинхронное проведение.
        /// </summary>
        public override bool AsyncProcessSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Поддерживает ли система оплаты откат транзакции проведения.
        /// </summary>
        public override bool SupportsResetProcessedStatus
        {
            get { return true; }
        }

        /// <summary>
        /// Выполняет откат транзакции проведения.
        /// </summary>
        /// <param name="order">Заказ.</param>
        public override void RollbackProcessedStatus(IBaseOrder order)
        {
            // Refund only when the payment is Processed and its transaction actually executed; a
            // missing or unexecuted transaction means nothing was charged, so only the base
            // rollback runs.
            if (Status == PaymentItemStatus.Processed && (Transaction?.Executed ?? false))
            {
                Log.DebugFormat("Rolling back processed transaction. Card: [{0}], sum: [{1}]",
                    order.BraratroCard51Info.AuthorizationData?.GetPrintableCredential(), Sum);

                // The refund must run before Transaction is cleared, because it takes the
                // transaction id.
                ServiceFactory.Instance.BraratroCard51.Refund(this, order, Transaction.Id);
                // Cleared so a repeated rollback finds no transaction and does not refund a second
                // time.
                Transaction = null;
            }

            // Base rollback runs in every case, after any refund.
            base.RollbackProcessedStatus(order);
        }

        /// <summary>
        /// Сумма списания баллов.
        /// </summary>
        public decimal? BonusesSum { get; set; }

        /// <summary>
        /// Можно ли бесшумно оплатить заказ сейчас.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <returns>Можно ли бесшумно оплатить.</returns>
        public override bool CanPaySilently(IBaseOrder order)
        {
            // Silent payment depends only on whether the service is enabled; the order is not
            // inspected.
            return ServiceFactory.Instance.BraratroCard51.IsEnabled;
        }

        /// <summary>
        /// Нужно ли показывать подтверждение одобрения?
        /// </summary>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="paymentItem">Оплата по карте.</param>
        /// <returns>Нужно ли показывать.</returns>
        protected override bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<BraratroCard51Transaction> paymentItem)
        {
            // Approval confirmation is never shown for this payment system.
            return false;
        }

        /// <summary>
        /// Выполняет проведение платежа на основе данного платежа
        /// </summary>
        protected override void ExecuteProcessingOperation(
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            ICafeSession cafeSession,
            IUser cashier,
            IOrderMultiSaver orderSaver,
            Action<string> changeProgressBarMessage = null)
        {
            base.ExecuteProcessingOperation(orderBuilder, token, cafeSession, cashier, orderSaver, changeProgressBarMessage);
        }

        /// <summary>
        /// создает транзакцию платежа (для вызова из Execute()) с заданным типом
        /// </summary>
        protected override BraratroCard51Transaction CreateTransaction(CardTransactionType type, Guid sessionId)
        {
            // Credential is copied from AuthorizationData at creation; with no authorization data
            // the transaction stores a null credential.
            return new BraratroCard51Transaction(DateTime.Now, NonCashType.PaymentSystem, type, sessionId, Sum,
                AuthorizationData == null ? null : AuthorizationData.Credential);
        }

        /// <summary>
        /// Это вызывается, если транзакция считается не просроченной, если просроченной - то Execute не
        /// вызывается, будет вызван только OnTransactionFailed
        /// </summary>
        protected override void PerformTransaction(
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            var authData = orderBuilder.BraratroCard51Info.AuthorizationData;
            Log.DebugFormat("Performing transaction. Card: [{0}], order id: [{1}], sum: [{2}]",
                authData?.GetPrintableCredential(), orderBuilder.Id, Sum);

            // The builder is turned into an order before paying because the service takes an order
            // rather than a builder.
            var order = orderBuilder.ToBaseOrder();
            ServiceFactory.Instance.BraratroCard51.Pay(this, order, Transaction.Id);
        }

        /// <summary>
        ///     <para>
        /// Это вызывается, если в процессе выполнения транзакции часть оплаты была успешна
        /// но в связи с другими оплатами или дисконтами заказ однозначно не должен быть оплачен
        /// и по этой системе оплаты нужно сделать сторнирование проведенных операций
        /// </para>
        ///     <para>
        /// выполняется в транзакции. В случае возникновения исключения - перевыполняется.
        /// </para>
        /// </summary>
        protected override void PerformStorningTransaction(
            IBaseOrder order,
            BraratroCard51Transaction stornoTransaction,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            // Storno uses the same refund path as cancellation, so it refunds by the current
            // Transaction id and ignores the storno transaction passed in.
            PerformCancelTransaction(order, stornoTransaction, cafeSession, cashier, changeProgressBarMessage);
        }

        /// <summary>
        /// Выполняет отмену транзакции платежа.
        /// </summary>
        protected override void PerformCancelTransaction(
            IBaseOrder order,
            BraratroCard51Transaction cancelTransaction,
            ICafeSession cafeSession,
            IUser cashier,
            Action<string> changeProgressBarMessage = null)
        {
            var authData = order.BraratroCard51Info.AuthorizationData;
            Log.DebugFormat("Performing cancel transaction. Card: [{0}], sum: [{1}]",
                authData?.GetPrintableCredential(), Sum);

            // Refund is keyed by the current Transaction, not by cancelTransaction, so Transaction
            // must still be set when this runs.
            ServiceFactory.Instance.BraratroCard51.Refund(this, order, Transaction.Id);
        }
    }
}
