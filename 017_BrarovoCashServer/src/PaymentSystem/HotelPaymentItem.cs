/*
 * Provides a base for card payment items whose payment runs once and synchronously, with the card
 * transaction persisted through a local transaction manager. ExecuteProcessingOperation creates
 * and saves the transaction, calls the subclass's PerformTransaction, marks the transaction
 * executed and accepted, saves it again, sets the item to PROCESSED and saves the order. On a
 * BrarovoException it marks the item failed, saves the order and rethrows.
 */
namespace Brarovo.CashServer.PaymentSystem
{
    using System;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Brarovo.Data;
    using Brarovo.Framework.Common;

    using Brarovo.CashServer.Data.Entities.Events;

    using Framework.Common.DependencyInjection;

    public abstract class HotelPaymentItem<T> : CardPaymentItem<T> where T : CardTransaction
    {
        /// <summary>
        /// Expression-bodied, so each read resolves the manager from the DI container again.
        /// </summary>
        private static ILocalTransactionManagerBase LocalTransactionManager => DiHelper.Container.Resolve<ILocalTransactionManagerBase>();

        protected HotelPaymentItem()
        {
        }

        /// <summary>
        /// Guest id is always passed as null.
        /// </summary>
        protected HotelPaymentItem(Guid id, IPaymentType paymentType, decimal sum) :
            base(id, paymentType, sum, null)
        {
        }

        protected override void ExecuteProcessingOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, IOrderMultiSaver orderSaver, Action<string> changeProgressBarMessage = null)
        {
            // Guard that allows only one processing run per item.
            if (Transaction != null)
            {
                throw new InvalidOperationException("Operation is executed already");
            }
            Transaction = CreateTransaction(Brarovo.Data.CardTransactionType.PAYMENT, cafeSession.Id);

            // Saved before the external call in its initial state, so a record exists even if
            // PerformTransaction throws.
            LocalTransactionManager.SaveTransaction(Transaction);

            try
            {
                PerformTransaction(orderBuilder, token, cafeSession, cashier);
                Transaction.Executed = true;
                Transaction.Accepted = true;

                LocalTransactionManager.SaveTransaction(Transaction);

                Status = PaymentItemStatus.PROCESSED;

                orderBuilder.ToBaseOrder().Save(token);
            }
            catch (BrarovoException)
            {
                Status = PaymentItemStatus.PROCESSING_FALED;
                orderBuilder.ToBaseOrder().Save(token);
                throw;
            }
        }
    }
}
