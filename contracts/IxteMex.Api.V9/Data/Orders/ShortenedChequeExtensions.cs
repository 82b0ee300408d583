namespace IxteMex.Api.Data.Orders
{
    public static class ShortenedChequeExtensions
    {
    }
}
