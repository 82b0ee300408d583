namespace IxteMex.Controllers
{
    /// <summary>
    /// Режим переподбора блюд.
    /// </summary>
    public enum ReselectMode
    {
        /// <summary>
        /// Values distinguish plus, minus, an explicit amount change and deletion of an item.
        /// </summary>
        OrderItemPlus,
        OrderItemMinus,
        OrderItemChangeAmount,
        OrderItemDelete
    }
}
