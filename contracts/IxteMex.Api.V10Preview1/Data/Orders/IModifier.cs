namespace IxteMex.Api.Data.Orders
{
    public interface IModifier
    {
    }
}
