namespace IxteMex.Api.Data.Orders
{
    public interface ISaleItem
    {
    }
}
