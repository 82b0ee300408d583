/*
 * Charges a hotel account as one write-off step. A new transaction is created and saved, and the
 * subclass's PerformTransaction does the charge. On success the transaction is marked executed and
 * accepted, the item becomes Paid, and the order is saved. On a BrarovoException the item becomes
 * Error, the order is saved, and the exception is rethrown.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using CardTransaction = Brarovo.CashServer.Data.CardTransaction;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Hotel charges run as a single step: the transaction is saved before the call so a failed
    /// attempt still leaves a record.
    /// </summary>
    public abstract class HotelPaymentItem<T> : CardPaymentItem<T> where T : CardTransaction
    {
        protected HotelPaymentItem() { }

        /// <summary>
        /// Hotel items carry no guest id, so null goes to the base constructor.
        /// </summary>
        protected HotelPaymentItem(Guid id, IPaymentType paymentType, decimal sum) : base(id, paymentType, sum, null) { }

        protected override void ExecuteProcessingOperation(
            IBaseOrderBuilder orderBuilder,
            ILockedObjectsToken token,
            ICafeSession cafeSession,
            IUser cashier,
            IOrderMultiSaver orderSaver,
            Action<string> changeProgressBarMessage = null)
        {
            // A second call on the same item throws instead of charging the guest twice.
            if (Transaction != null) {
                throw new InvalidOperationException("Operation is executed already");
            }

            Transaction = CreateTransaction(CardTransactionType.WRITEOFF, cafeSession.Id);
            Transaction.Save();

            try {
                // The progress callback is not forwarded, so PerformTransaction gets its default
                // null.
                PerformTransaction(orderBuilder, token, cafeSession, cashier);

                // Both flags are set only after PerformTransaction returns without throwing.
                Transaction.Executed = true;
                Transaction.Accepted = true;
                Transaction.Save();

                Status = PaymentItemStatus.Paid;
                // The order is saved under the lock token so the new item status persists.
                orderBuilder.ToBaseOrder().Save(token);
            } catch (BrarovoException) {
                Status = PaymentItemStatus.Error;
                orderBuilder.ToBaseOrder().Save(token);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
    }
}
