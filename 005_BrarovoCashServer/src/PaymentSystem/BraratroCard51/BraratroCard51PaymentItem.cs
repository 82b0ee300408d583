/*
 * Holds one BraratroCard51 card payment and plugs it into the card-payment base class.
 * CreateTransaction stamps a new BraratroCard51Transaction with local time, the item's Sum and the
 * credential from AuthorizationData. PerformTransaction logs the card, converts the order builder
 * to an order and hands the item, the order and Transaction.Id to the service's Pay. Storno and
 * cancel both end in the service's Refund with the same id. Silent payment depends only on the
 * service being enabled, and no approval confirmation is requested.
 */
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.CashServer.Core.Common;
using Brarovo.CashServer.PaymentSystem.Base.ViewModels;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.RoundHistory;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Utility.Helpers;
using Brarovo.CashServer.ViewModels.UI;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Card payment item for the BraratroCard51 loyalty service; payment and refund are delegated to
    /// ServiceFactory.Instance.BraratroCard51 under the id of the transaction created by
    /// CreateTransaction.
    /// </summary>
    public sealed class BraratroCard51PaymentItem
        : CardPaymentItem<BraratroCard51Transaction>, IBraratroCard51PaymentItem
    {
        /// <summary>
        /// Source of the credential written by CreateTransaction; a null value gives a null
        /// credential rather than an error. The log lines in payment and cancel read the order's
        /// BraratroCard51Info instead.
        /// </summary>
        public AuthorizationData AuthorizationData { get; set; }

        /// <summary>
        /// Суммы платежей в разрезе бумажников
        /// </summary>
        public IDictionary<Guid, decimal> WalletPayments => walletPayments;

        /// <summary>
        /// Readonly only fixes the dictionary instance; callers can still add or change entries
        /// through WalletPayments, which returns this same object.
        /// </summary>
        readonly IDictionary<Guid, decimal> walletPayments = new Dictionary<Guid, decimal>();

        // для десериализации
        BraratroCard51PaymentItem()
        {
        }

        // для выбора карты в зале, во время приёма заказа без способа оплаты
        public BraratroCard51PaymentItem(Guid id, IPaymentType paymentType, decimal sum, AuthorizationData authorizationData)
            : base(id, paymentType, sum)
        {
            AuthorizationData = authorizationData;
        }

        public override bool AsyncProcessSupported => false;

        /// <summary>
        /// Nullable and neither read nor assigned in this class, so it stays null unless set from
        /// outside.
        /// </summary>
        public decimal? BonusesSum { get; set; }

        public override bool CanPaySilently(IBaseOrder order)
        {
            // The order argument is ignored; the result follows the service's IsEnabled flag
            // alone.
            return ServiceFactory.Instance.BraratroCard51.IsEnabled;
        }

        protected override bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<BraratroCard51Transaction> paymentItem)
        {
            // Confirmation is never requested, whatever payment type or item is passed.
            return false;
        }

        protected override void ExecuteProcessingOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token,
            ICafeSession cafeSession, IUser cashier, IOrderMultiSaver orderSaver, Action<string> changeProgressBarMessage = null)
        {
            base.ExecuteProcessingOperation(orderBuilder, token, cafeSession, cashier, orderSaver, changeProgressBarMessage);
        }

        protected override BraratroCard51Transaction CreateTransaction(CardTransactionType type, Guid sessionId)
        {
            // The decimal Sum is passed by value, so a later change to Sum does not reach a
            // transaction that already exists.
            return new BraratroCard51Transaction(DateTime.Now, NonCashType.PaymentSystem, type, sessionId, Sum, AuthorizationData?.Credential);
        }

        protected override void PerformTransaction(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token,
            ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // Used only for the log line; the null-conditional call logs an empty card value when
            // no authorization is attached.
            var authorizationData = orderBuilder.BraratroCard51Info.AuthorizationData;
            Log.DebugFormat(
                "Performing transaction. Card: [{0}], order id: [{1}], sum: [{2}]",
                authorizationData?.GetPrintableCredential(),
                orderBuilder.Id,
                Sum);
            var order = orderBuilder.ToBaseOrder();

            // Pay receives this item, the order converted just above and the transaction id.
            ServiceFactory.Instance.BraratroCard51.Pay(this, order, Transaction.Id);
        }

        protected override void PerformStorningTransaction(IBaseOrder order, BraratroCard51Transaction stornoTransaction, ICafeSession cafeSession,
            IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // Storno has no path of its own: it runs the cancel logic, and so ends in Refund.
            PerformCancelTransaction(order, stornoTransaction, cafeSession, cashier, changeProgressBarMessage);
        }

        protected override void PerformCancelTransaction(IBaseOrder order, BraratroCard51Transaction cancelTransaction,
            ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // The credential comes from the stored order and is used only for logging; the logged
            // amount is this item's Sum.
            var authorizationData = order.BraratroCard51Info.AuthorizationData;
            Log.DebugFormat("Performing cancel transaction. Card: [{0}], sum: [{1}]", authorizationData?.GetPrintableCredential(), Sum);

            ServiceFactory.Instance.BraratroCard51.Refund(this, order, Transaction.Id);
        }
    }
}
