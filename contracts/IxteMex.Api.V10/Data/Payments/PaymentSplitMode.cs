namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        ByGuest,
        ByGuestEqual,
        CuisineType,
        Default,
        Guest,
        Unknown,
        ByProducts,
        ByGuests,
        None,
        Equal,
    }
}
