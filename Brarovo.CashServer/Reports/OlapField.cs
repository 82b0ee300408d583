/*
 * String constants naming fields of the analytical reports. The values are the field paths
 * themselves, and several differ from the constant names, for example DishSum maps to DishSumInt.
 */
namespace Brarovo.CashServer.Reports
{
    /// <summary>
    /// Набор констант для имен доступных полей в аналитических документах
    /// </summary>
    internal static class OlapField
    {
        public const string CashierName = "Cashier";
        public const string OrderWaiterName = "OrderWaiter.Name";
        public const string DishDiscountSum = "DishDiscountSumInt";
        public const string DishSum = "DishSumInt";
        public const string OpenTime = "OpenTime";
        public const string CloseTime = "CloseTime";
        public const string OrderNum = "OrderNum";
        public const string SessionIdOperDay = "SessionID.OperDay";
    }
}
