namespace Brarovo.CashServer.Services.Kitchen
{
    /// <summary>
    /// Kitchen state applied to order items, at once or later (delayed).
    /// </summary>
    public enum KitchenStateToSet
    {
        StartCooking,
        Cooked,
        NotCooked,
        Served,
        NotServed,
        Packed,
        NotPacked,
        ServeItem,
        PackDeliveryItem
    }
}
