using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Version compatibility of a sales event with the server's sales processing.
    /// </summary>
    [DataClass("SalesVersionCompatibility")]
    public enum SalesVersionCompatibility
    {
        UNSAFE_OLD,
        VERSION_CONTROLLED,
        CashServerOrderPaymentEvent,
        Current,
    }
}
