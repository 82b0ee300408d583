/*
 * Builds the guest name to display. For an order moved from another table, it formats the name
 * together with the first order number and the previous table number; otherwise it returns the
 * name unchanged.
 */
using Brarovo.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    internal static class GuestNameCalculateHelper
    {
        public static string CalculateDispayGuestName(int? previousOrderTableNumber, int firstOrderNumber, int orderNumber, string name)
        {
            // Both conditions are needed. For example, previous table 5 with first order 12 and
            // current order 14 uses the moved format, while a null table number or equal order
            // numbers returns name as is.
            var hasMovedState = previousOrderTableNumber.HasValue && firstOrderNumber != orderNumber;
            
            if (hasMovedState)
            {
                return string.Format(
                        OrderMoveOperationsLocalResources.MovedOrderItemGuestNameFormat,
                        name,
                        firstOrderNumber,
                        previousOrderTableNumber
                    );
            }
            else
            {
                return name;
            }
        }
    }
}
