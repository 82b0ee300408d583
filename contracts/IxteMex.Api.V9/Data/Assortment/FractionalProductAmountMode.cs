namespace IxteMex.Api.Data.Assortment
{
    public enum FractionalProductAmountMode
    {
        FractionalPermitted,
        IntergerOnly,
        WeightOnly
    }
}
