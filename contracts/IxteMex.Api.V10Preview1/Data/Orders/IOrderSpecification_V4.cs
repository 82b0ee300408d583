namespace IxteMex.Api.Data.Orders
{
    public interface IOrderSpecification_V4
    {
    }
}
