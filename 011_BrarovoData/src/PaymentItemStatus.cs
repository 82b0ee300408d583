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
    }
}
