namespace IxteMex.Api.Data.Kitchen
{
    public enum DishesSelectionMode
    {
        LongCooking,
        Substitute,
        Simultaneously,
    }
}
