namespace IxteMex.Api.Data.Orders
{
    public class IdentifierCode
    {
        public string Value { get; set; }
    }
}
