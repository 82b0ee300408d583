namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        Default,
        CuisineType,
        Guest,
    }
}
