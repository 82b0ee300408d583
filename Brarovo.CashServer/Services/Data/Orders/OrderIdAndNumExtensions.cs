/*
 * Formats an order for log lines as its number, then its id in brackets.
 */
namespace Brarovo.CashServer.Services.Data.Orders
{
    public static class OrderIdAndNumExtensions
    {
        public static string ToLogString(this OrderIdAndNum info)
        {
            return $"#{info.OrderNum} ({info.OrderId})";
        }
    }
}
