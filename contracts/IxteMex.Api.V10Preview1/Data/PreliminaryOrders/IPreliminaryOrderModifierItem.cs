using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    public interface IPreliminaryOrderModifierItem
    {
        IProduct Dish { get; }
        int Amount { get; }
        bool IsChildModifier { get; }
    }
}
