namespace IxteMex.Api.Data.Assortment
{
    public enum FractionalProductAmountMode
    {
        Allowed,
        Denied,
        WeightOnly,
    }
}
