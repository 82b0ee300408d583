using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrderItemModifier of plug-in API V4 (implemented by PreliminaryOrderItemModifier).
    /// </summary>
    public interface IPreliminaryOrderItemModifier
    {
        IProduct Dish { get; }
        int Amount { get; }
        bool IsChildModifier { get; }
    }
}
