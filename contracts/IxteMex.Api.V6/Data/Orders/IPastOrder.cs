namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IPastOrder: interface of plug-in API V6.
    /// </summary>
    public interface IPastOrder
    {

    }
}
