namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffType
    {
        AsSubstitution,
        OutOfAdditionalIngredients,
        OverCook,
        Unknown,
    }
}
