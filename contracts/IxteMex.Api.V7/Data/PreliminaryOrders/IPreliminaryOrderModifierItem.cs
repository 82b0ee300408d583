using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrderModifierItem
    {
        int Amount { get; }
        IProduct Dish { get; }
        bool IsChildModifier { get; }
    }
}
