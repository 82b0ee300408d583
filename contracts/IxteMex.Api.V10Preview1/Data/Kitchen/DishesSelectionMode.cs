namespace IxteMex.Api.Data.Kitchen
{
    public enum DishesSelectionMode
    {
        Default,
        Group,
        Personal,
    }
}
