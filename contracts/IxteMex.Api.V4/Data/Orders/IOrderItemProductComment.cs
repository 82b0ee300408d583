namespace IxteMex.Api.V4.Data.Orders
{
    public interface IOrderItemProductComment
    {

    }
}
