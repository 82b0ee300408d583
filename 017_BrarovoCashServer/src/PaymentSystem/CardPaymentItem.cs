/*
 * Runs a card payment through its acquiring transactions and keeps the payment item's status in
 * step with them. Processing creates a sale transaction and saves it through the local transaction
 * manager before the subclass performs it. It then marks the transaction executed, saves it again
 * and moves the item from Written to Processing. A confirmation step can follow before approval
 * marks the transaction accepted. Cancel and storno each create a new transaction linked to the
 * current one, and it replaces Transaction only when performing succeeds. The rollback methods
 * read the Executed and Accepted flags of the held transaction to choose a consistent status, and
 * then save the order.
 */
using System;
using log4net;
using Brarovo.Framework.Attributes.DAL;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Ecr;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Config.CafeSetup;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Receipts;
using Brarovo.Database.Sync;
using IxteMex.PrintTemplates.PrintableData.Kitchen;
using Brarovo.PrintTemplateSchemes;
using Brarovo.CashServer.Data.ServerEntity.Extensions;
using Schemes = Brarovo.PrintTemplateSchemes.Common.Schemes.Retail.NonCash.Cheque;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Localization;
using IxteMex.Localization;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// T is the concrete transaction class that the subclass creates and performs. Transaction
    /// holds the sale until a cancel or storno succeeds, and then holds that newer transaction.
    /// </summary>
    public abstract class CardPaymentItem<T> : CardPaymentItem where T : CardTransaction
    {
        protected static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CardPaymentItem<T>));

        /// <summary>
        /// Resolved from the container on every access, not cached.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        private static ILocalTransactionManagerBase LocalTransactionManager
        {
            get { return DiHelper.Container.Resolve<ILocalTransactionManagerBase>(); }
        }

        protected CardPaymentItem()
        {
        }

        protected CardPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId) : base(id, paymentType, sum, guestId)
        {
        }

        /// <summary> Обрабатываемая транзакция. </summary>
        protected T Transaction { get; set; }

        protected ICheque Cheque { get; set; }

        /// <summary>
        /// The base approval runs first. The Accepted flag set here is what the rollbacks later
        /// read to choose Confirmed over Processing.
        /// </summary>
        protected override void Approve(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            base.Approve(orderBuilder, token);

            Transaction.Accepted = true;
            LocalTransactionManager.SaveTransaction(Transaction);
        }

        /// <summary>
        /// Only ReturnValidated, CancelValidated and Written are repaired; any other status returns
        /// without logging or saving.
        /// </summary>
        public override void RollbackProblemPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            if (Status.NotIn(
                    PaymentItemStatus.ReturnValidated,
                    PaymentItemStatus.CancelValidated,
                    PaymentItemStatus.Written))
            {
                return;
            }

            Log.Warn($"Rolling back wrong payment item id: [{Id}], status: {Status}.");

            switch (Status)
            {
                case PaymentItemStatus.ReturnValidated:
                    // With no transaction, nothing reached the processor, so the item falls back
                    // to NotConfirmed.
                    if (Transaction == null)
                    {
                        Status = PaymentItemStatus.NotConfirmed;
                        orderBuilder.ToBaseOrder().Save(token);
                    }
                    else
                    {
                        // For example, an accepted sale goes back to Confirmed, while one that is
                        // not yet accepted goes back to Processing.
                        Status = Transaction.Accepted ? PaymentItemStatus.Confirmed : PaymentItemStatus.Processing;
                        orderBuilder.ToBaseOrder().Save(token);
                    }
                    break;
                case PaymentItemStatus.Written:
                    // An unexecuted transaction is dropped because processing in Written status
                    // throws when Transaction is non-null. Clearing it lets a later attempt create
                    // a fresh sale.
                    if (Transaction == null || !Transaction.Executed)
                    {
                        Transaction = null;
                        Status = PaymentItemStatus.NotConfirmed;
                        orderBuilder.ToBaseOrder().Save(token);
                    }
                    else if (Transaction.Executed && !Transaction.Accepted)
                    {
                        Status = PaymentItemStatus.Processing;
                        orderBuilder.ToBaseOrder().Save(token);
                    }
                    else if (Transaction.Executed && Transaction.Accepted)
                    {
                        Status = PaymentItemStatus.Confirmed;
                        orderBuilder.ToBaseOrder().Save(token);
                    }
                    break;
                // Here the status is set without looking at the transaction.
                case PaymentItemStatus.CancelValidated:
                    Status = PaymentItemStatus.Confirmed;
                    orderBuilder.ToBaseOrder().Save(token);
                    break;
            }
        }

        /// <summary>
        /// Any status other than FailedCloseOrder throws. Only a missing or unexecuted transaction
        /// is reset. An executed one keeps FailedCloseOrder, and nothing is queued on orderSaver.
        /// </summary>
        public override void RollbackFailedPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IOrderMultiSaver orderSaver)
        {
            if (Status != PaymentItemStatus.FailedCloseOrder)
            {
                throw new InvalidOperationException($"Cannot rollback payment item {this} in status {Status}.");
            }

            Log.Warn($"Rolling back failed payment item id: [{Id}].");

            if (Transaction == null || !Transaction.Executed)
            {
                Transaction = null;
                Status = PaymentItemStatus.NotConfirmed;
                orderSaver.AddChanges(orderBuilder, token);
            }
        }

        /// <summary>
        /// Written is the first run and creates the sale. Processing resumes after the sale was
        /// executed and goes straight to confirmation and approval.
        /// </summary>
        protected override void ExecuteProcessingOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, IOrderMultiSaver orderSaver, Action<string> changeProgressBarMessage = null)
        {
            if (Status.NotIn(PaymentItemStatus.Written, PaymentItemStatus.Processing))
            {
                throw new InvalidOperationException($"Invalid PaymentItem status for processing: {Status}.");
            }
            if (Status == PaymentItemStatus.Written)
            {
                if (Transaction != null)
                {
                    throw new InvalidOperationException("Operation is already executed.");
                }

                // The transaction is saved before the external call, so a record of it exists even
                // if PerformTransaction throws.
                Transaction = CreateTransaction(CardTransactionType.Sales, cafeSession.Id);
                Transaction.OrderId = orderBuilder.Id;
                LocalTransactionManager.SaveTransaction(Transaction);

                try
                {
                    PerformTransaction(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
                    Transaction.Executed = true;
                    LocalTransactionManager.SaveTransaction(Transaction);
                }
                catch (BrarovoException ex)
                {
                    // The status is set first because RollbackFailedPayments throws for any status
                    // other than FailedCloseOrder.
                    Status = PaymentItemStatus.FailedCloseOrder;

                    var cancelled = ex as PaymentProcessorActionCanceledException;
                    var failed = ex as PaymentProcessorActionFailedException;

                    // Rollback happens only when a canceled or failed processor exception has
                    // KeepInOrder set. Any other BrarovoException leaves the item in
                    // FailedCloseOrder with its transaction kept.
                    var needRollback = (cancelled != null && cancelled.KeepInOrder) ||
                                       (failed != null && failed.KeepInOrder);

                    if (needRollback)
                    {
                        RollbackFailedPayments(orderBuilder, token, orderSaver);
                    }

                    // The order is saved in both cases before the original exception is rethrown.
                    orderBuilder.ToBaseOrder().Save(token);

                    throw;
                }

                // Processing is reached only after the executed flag has been persisted.
                Status = PaymentItemStatus.Processing;
                orderBuilder.ToBaseOrder().Save(token);
            }

            if (NeedShowApprovementConfirmation(BaseType, this))
            {
                bool retry;

                do
                {
                    // The answer has three values. Null cancels the payment and throws. False
                    // reprints the cheque and asks again. True approves and ends the loop.
                    bool? confirmed = ServiceFactory.Instance.UserInteraction.SendConfirmRequest();
                    retry = confirmed.HasValue && !confirmed.Value;

                    if (confirmed == null)
                    {
                        Cancel(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
                        // Cancel runs before the throw, so the card operation is undone before the
                        // caller sees CancelMessage.
                        throw new BrarovoException(CancelMessage);
                    }
                    if (confirmed.Value == false)
                    {
                        this.RetryCheque(orderBuilder);
                    }
                    else
                    {
                        Approve(orderBuilder, token);
                    }
                }
                while (retry);

                return;
            }

            Approve(orderBuilder, token);
        }

        /// <summary>
        /// Any payment type that is not NonCashPaymentType always asks for confirmation. A non-cash
        /// type asks only when ChecksNumber is nonzero and ShowSignatureConfirmation is set, and
        /// never for an IConfirmable item with IsCardByNumber. For example, ChecksNumber 0 gives
        /// false.
        /// </summary>
        protected virtual bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<T> paymentItem)
        {
            var nonCashPaymentType = paymentType as NonCashPaymentType;
            if (nonCashPaymentType != null)
            {
                if (nonCashPaymentType.ChecksNumber != 0 && nonCashPaymentType.ShowSignatureConfirmation)
                {
                    var confirmableEntity = paymentItem as IConfirmable;
                    return confirmableEntity == null || !confirmableEntity.IsCardByNumber;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// If the transaction is missing or was never executed, the item is deleted without any
        /// return transaction.
        /// </summary>
        protected sealed override void ExecuteCancelOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            Log.Debug($"Executing cancel operation {this}.");

            if (Transaction == null || !Transaction.Executed)
            {
                DeleteItem(orderBuilder, token);
                return;
            }

            var cancelTransaction = CreateTransaction(CardTransactionType.Return, cafeSession.Id);
            cancelTransaction.OriginalTransactionId = Transaction.Id;
            cancelTransaction.OrderId = Transaction.OrderId;
            LocalTransactionManager.SaveTransaction(cancelTransaction);

            try
            {
                // When called on the main thread, the cancel call is routed through
                // ExecuteWithMessagePumping; otherwise it runs directly on the current thread.
                if (MainThreadDispatcher.CheckAccess())
                {
                    MainThreadDispatcher.ExecuteWithMessagePumping(() =>
                        PerformCancelTransaction(orderBuilder, cancelTransaction, cafeSession, cashier, changeProgressBarMessage));
                }
                else
                {
                    PerformCancelTransaction(orderBuilder, cancelTransaction, cafeSession, cashier, changeProgressBarMessage);
                }

                // The return transaction replaces the sale only after PerformCancelTransaction
                // succeeds, and then the item is deleted.
                Transaction = cancelTransaction;
                Transaction.Executed = true;
                LocalTransactionManager.SaveTransaction(Transaction);

                DeleteItem(orderBuilder, token);
            }
            catch (BrarovoException)
            {
                // On failure, Transaction is still the original sale, so its Accepted flag picks
                // the restored status.
                Status = Transaction.Accepted ? PaymentItemStatus.Confirmed : PaymentItemStatus.Processing;
                orderBuilder.ToBaseOrder().Save(token);
                throw;
            }
        }

        protected override void ExecuteStorningOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            Log.Debug($"Executing storning operation {this}.");

            // Only a null transaction is rejected here; unlike the cancel path, Executed is not
            // checked.
            if (Transaction == null)
            {
                throw new BrarovoException("Operation is not executed.");
            }

            var storningTransaction = CreateTransaction(CardTransactionType.Storno, cafeSession.Id);
            storningTransaction.OriginalTransactionId = Transaction.Id;
            storningTransaction.OrderId = Transaction.OrderId;
            LocalTransactionManager.SaveTransaction(storningTransaction);

            try
            {
                PerformStorningTransaction(orderBuilder, storningTransaction, cafeSession, cashier, changeProgressBarMessage);

                Transaction = storningTransaction;
                Transaction.Executed = true;
                LocalTransactionManager.SaveTransaction(Transaction);
            }
            catch (BrarovoException)
            {
                // On failure the item is always restored to Confirmed, and Transaction keeps the
                // original.
                Status = PaymentItemStatus.Confirmed;
                orderBuilder.ToBaseOrder().Save(token);
                throw;
            }
        }

        /// <summary> Создает транзакцию указанного типа. </summary>
        protected abstract T CreateTransaction(CardTransactionType type, Guid sessionId);

        /// <summary> Проводит транзакцию в эквайринговой системе. </summary>        
        protected abstract void PerformTransaction(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);

        /// <summary> Отменяет ранее проведенную транзакцию. </summary>        
        protected abstract void PerformCancelTransaction(IBaseOrder order, T cancelTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);

        /// <summary> Проводит сторнирующую транзакцию операции. </summary>        
        protected abstract void PerformStorningTransaction(IBaseOrder order, T stornoTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);

        /// <summary>
        /// When no cheque is set, nothing is printed.
        /// </summary>
        protected void RetryCheque(IBaseOrder order)
        {
            Cheque?.Print(order);
        }

        /// <summary>
        /// A ConfigurablePaymentType is unwrapped to its BasePaymentType. In both branches, the
        /// cast throws InvalidCastException if the result is not a NonCashPaymentType.
        /// </summary>
        protected NonCashPaymentType NonCashType
        {
            get
            {
                var paymentType = BaseType as ConfigurablePaymentType;
                return paymentType != null
                    ? (NonCashPaymentType)paymentType.BasePaymentType
                    : (NonCashPaymentType)BaseType;
            }
        }
    }
}
