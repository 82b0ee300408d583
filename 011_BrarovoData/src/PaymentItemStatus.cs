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
    }
}
