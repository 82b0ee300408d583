namespace IxteMex.Api.Extensions
{
    public enum AddDonation
    {
    }
}
