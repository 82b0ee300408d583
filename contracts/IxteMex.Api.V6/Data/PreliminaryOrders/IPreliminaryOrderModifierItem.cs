using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.PreliminaryOrders
{
    /// <summary>
    /// PreliminaryOrderModifierItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IPreliminaryOrderModifierItem
    {
        IProduct Dish { get; }
        int Amount { get; }
        bool IsChildModifier { get; }
    }
}
