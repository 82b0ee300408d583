using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// State of a payment item of an order.
    /// </summary>
    [DataClass("PaymentItemStatus")]
    public enum PaymentItemStatus
    {
        Prepared,
        Proceed,
        Problem,
        /// <summary>Added to the order, not processed yet.</summary>
        New,
        /// <summary>The payment module has finished its work; the server has not processed it yet.</summary>
        PaymentModuleFinished,
        Processed,
        /// <summary>Processed outside the server (by an external payment system).</summary>
        ProcessedExternally,
        Failed,
        Refunded,
        RefundRejected,
        Removed,
        /// <summary>Removed with no cheque printed for the removal.</summary>
        RemovedWithoutPrinting,
        // The statuses below are those the cash server's payment items (card, voucher, hotel and
        // loyalty payments, prepays) and the printed cheques use.
        /// <summary>Being processed: saved before the external operation runs.</summary>
        Preliminary,
        NotInit,
        WaitingForProcessing,
        Processing,
        ProcessingProblem,
        ProcessingFailed,
        Approved,
        Declined,
        Refused,
        Paid,
        Pending,
        Indefinite,
        Error,
        Recorded,
        Reproduced,
        WaitingForCancellation,
        Cancelling,
        CancellationProblem,
        Cancelled,
        Refunding,
        RollbackNeeded,
        /// <summary>Reversed on the cash register (storno).</summary>
        Storno,
        StornoStarted,
        StornoProblem,
        StornoResolved,
        /// <summary>Being cancelled: saved before the cancel operation runs.</summary>
        Bailed,
        Deleted,
        /// <summary>A deposit paid ahead, listed with the preliminary payments of an order.</summary>
        DEPOSIT,
        /// <summary>Charged (debited) to the payer; the discounts popup drops a discount of its type with it.</summary>
        Debit,
        // The states that API V10 plug-ins name and no member above stands for.
        Prepay,
        PaidEInvoicing,
        Payment,
        // The states that API V7's payment status converter names and no member above stands for.
        Paused,
        Holding,
        ProcessedOffline,
        // The states that API V8's payment status converter names and no member above stands for.
        Initial,
        Commiting,
        DoubtfulCommitWaiting,
        Committed,
        CommitingStage1,
        Voiding,
        Voided,
        VoidingWaitingCardOperation,
        // The state 005's CashRegisterService names and no member above stands for: a payment whose bill is printed in part.
        PartiallyBillPrinted,
        // The states that API V10Preview2's payment status converter names and no member above stands for.
        Ready,
        WaitingForPrepayment,
        AwaitingPaymentFromExternalProvider,
        WaitingForDeferredPayment,
        Prabill,
        WaitingForCommit,
        WaitingForPay,
        WaitingForRevocation,
        FinalPayment,
        // The states that API V9's payment status converter names and no member above stands for.
        NotPaid,
        PaymentOrdered,
        BeingPrinted,
        PaymentAborted,
        BeingAuthorized,
        Authorized,
        PaymentFinished,
        PaymentFinishedManually,
        ErrorType,
        // The states that API V5's payment status converter names and no member above stands for.
        ACTIVE,
        ACTIVE_COMPONENT,
        EXECUTED_COMPONENT,
        REMOVED_COMPONENT,
        DETACHING,
        DISBACK_NOTCONFIRMED,
    }
}
