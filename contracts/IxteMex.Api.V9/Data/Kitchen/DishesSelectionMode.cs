namespace IxteMex.Api.Data.Kitchen
{
    public enum DishesSelectionMode
    {
        All,
        Hot,
        Daily
    }
}
