using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The data of a lucky-ticket payment item sent to the loyalty system.
    /// </summary>
    [DataClass("LuckyTicketPaymentItemInfo")]
    public interface LuckyTicketPaymentItemInfo
    {
    }
}
