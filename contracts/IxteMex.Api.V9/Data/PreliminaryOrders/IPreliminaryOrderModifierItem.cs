namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrderModifierItem
    {
    }
}
