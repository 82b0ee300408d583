using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The data of a lucky-ticket discount sent to the loyalty system.
    /// </summary>
    [DataClass("LuckyTicketDiscountInfo")]
    public interface LuckyTicketDiscountInfo
    {
    }
}
