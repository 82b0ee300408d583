namespace IxteMex.Api
{
    public enum FractionalProductAmountMode
    {
        DENIED,
        WEIGHT_ONLY,
        ALLOWED,
    }
}
