namespace IxteMex.Api.Data.Orders
{
    public interface ICourse
    {
    }
}
