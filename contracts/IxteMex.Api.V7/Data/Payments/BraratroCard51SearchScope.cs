namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        Customer,
        Organization,
        Network,
        Chain,
        Branch,
    }
}
