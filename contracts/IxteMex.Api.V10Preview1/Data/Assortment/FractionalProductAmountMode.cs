namespace IxteMex.Api.Data.Assortment
{
    public enum FractionalProductAmountMode
    {
        DENIED,
        WEIGHT_ONLY,
        Allowed,
        Denied,
        WeightOnly,
        ALLOWED,
    }
}
