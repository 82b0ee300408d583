namespace IxteMex.Api.Data.Assortment
{
    public enum FractionalProductAmountMode
    {
        FractionalPermitted,
        IntergerOnly,
        WeightOnly,
        ALLOWED,
        DENIED,
        WEIGHT_ONLY
    }
}
