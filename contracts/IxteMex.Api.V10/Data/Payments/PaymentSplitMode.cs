namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        ByGuest,
        ByGuestEqual,
        Unknown,
        ByProducts,
        ByGuests,
        None,
        Equal,
    }
}
