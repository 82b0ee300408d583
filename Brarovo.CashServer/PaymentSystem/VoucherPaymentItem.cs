/*
 * Provides SimplePaymentItem, a payment item whose operations involve no external processing, and
 * VoucherPaymentItem, which adds a voucher count to it. Processing only marks the item Processed
 * and queues the order through the multi-saver. Cancelling deletes the item, and storning does
 * nothing. The rollback methods return items left in intermediate or failed states to a stable
 * status.
 */
using System;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem
{
    public abstract class SimplePaymentItem : PaymentItem
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(SimplePaymentItem));

        protected SimplePaymentItem()
        {
        }

        protected SimplePaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId)
            : base(id, paymentType, sum, guestId)
        {
        }

        protected SimplePaymentItem(Guid id, IPaymentType paymentType, CurrencyInfo currencyInfo, decimal sum, Guid? guestId)
            : base(id, paymentType, currencyInfo, sum, guestId)
        {
        }

        #region PaymentItem Support

        protected override void ExecuteProcessingOperation(
            Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder,
            Services.Data.LockInfo.ILockedObjectsToken token, 
            ICafeSession cafeSession, IUser cashier, Services.Helpers.IOrderMultiSaver orderSaver, 
            Action<string> changeProgressBarMessage = null)
        {
            // The status is set before the changes are queued, so the saved order already shows
            // the item as Processed.
            Status = PaymentItemStatus.Processed;
            orderSaver.AddChanges(orderBuilder, token);
        }

        protected override void ExecuteCancelOperation(
            Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder,
            Services.Data.LockInfo.ILockedObjectsToken token, 
            ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // Cancelling removes the item from the order instead of changing its status.
            DeleteItem(orderBuilder, token);
        }

        protected override void ExecuteStorningOperation(
            Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder,
            Services.Data.LockInfo.ILockedObjectsToken token, 
            ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
        {
            // nothing to do
        }

        public override void RollbackProblemPayments(Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder, Services.Data.LockInfo.ILockedObjectsToken token)
        {
            // Only items stuck in an in-flight status are rolled back; items in any other status
            // are left unchanged.
            if (Status.NotIn(
                PaymentItemStatus.Cancelling,
                PaymentItemStatus.Refunding,
                PaymentItemStatus.Processing))
            {
                return;
            }

            Log.WarnFormat("Rolling back wrong payment item id: [{0}], status: {1}", Id, Status);

            switch (Status)
            {
                // An interrupted payment goes back to NotInit, and an interrupted cancel or refund
                // goes back to Processed. Both save the order immediately with the token rather
                // than queueing it through a multi-saver.
                case PaymentItemStatus.Processing:
                    Status = PaymentItemStatus.NotInit;
                    orderBuilder.ToBaseOrder().Save(token);
                    break;
                case PaymentItemStatus.Cancelling:
                case PaymentItemStatus.Refunding:
                    Status = PaymentItemStatus.Processed;
                    orderBuilder.ToBaseOrder().Save(token);
                    break;
            }
        }

        public override void RollbackFailedPayments(
            Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder,
            Services.Data.LockInfo.ILockedObjectsToken token,
            Services.Helpers.IOrderMultiSaver orderSaver)
        {
            // Any status other than RollbackNeeded is treated as a caller error and throws.
            if (Status != PaymentItemStatus.RollbackNeeded)
                throw new InvalidOperationException($"Cannot rollback payment item {this} in status {Status}.");

            Log.WarnFormat("Rolling back failed payment item id:[{0}].", Id);
            // A failed payment is reset to NotInit, and the change is queued with the other order
            // changes.
            Status = PaymentItemStatus.NotInit;
            orderSaver.AddChanges(orderBuilder, token);
        }
        #endregion

    }

    public sealed class VoucherPaymentItem : SimplePaymentItem, IVoucherPaymentItem
    {
        /// <summary>
        /// The number of vouchers, settable after construction through Count.
        /// </summary>
        private int count;

        public VoucherPaymentItem()
        {
        }

        public VoucherPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId, int count)
            : base(id, paymentType, sum, guestId)
        {
            this.count = count;
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public override string GetSpecialPaymentInfo()
        {
            // Appends the count to the payment text, for example " x3" when the count is 3.
            return $" x{Count}";
        }
    }
}
