namespace IxteMex.Api.Data.Orders
{
    public class IdentifierCode
    {
        public decimal Value { get; set; }
    }
}
