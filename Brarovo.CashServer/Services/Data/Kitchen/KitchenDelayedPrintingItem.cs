/*
 * Holds one kitchen item whose printing is postponed, with its order, its cooking status and the
 * amount to print. When a modifier is set, that modifier is the item the record stands for.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public class KitchenDelayedPrintingItem
    {
        public KitchenDelayedPrintingItem(IKitchenOrder order, IKitchenOrderModifierItem modifier, IKitchenOrderCookingItem orderItem, KitchenProductCookingStatus cookingStatus, decimal amountForPrint)
        {
            Order = order;
            Modifier = modifier;
            OrderItem = orderItem;
            CookingStatus = cookingStatus;
            AmountForPrint = amountForPrint;
        }

        #region public properties

        public IKitchenOrderModifierItem Modifier { get; set; }

        public IKitchenOrderCookingItem OrderItem { get; set; }

        public IKitchenOrder Order { get; set; }

        public KitchenProductCookingStatus CookingStatus { get; set; }

        public decimal AmountForPrint { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Modifier takes precedence: when both are set, the modifier is returned, and OrderItem is
        /// returned only when Modifier is null.
        /// </summary>
        public IKitchenOrderItem ActiveItem => Modifier == null ? OrderItem : Modifier;

        #endregion
    }
}
