using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The data of an order sent to an external loyalty system.
    /// </summary>
    [DataClass("OrderInfo")]
    public interface OrderInfo
    {
    }
}
