namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        LocalHardcardOnly,
        LocalCardsOnly,
        Pharaon,
        Magnit,
        Perekrestok,
    }
}
