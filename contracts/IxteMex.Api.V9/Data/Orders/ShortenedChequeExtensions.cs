namespace IxteMex.Api.Data.Orders
{
    public class ShortenedChequeExtensions
    {
    }
}
