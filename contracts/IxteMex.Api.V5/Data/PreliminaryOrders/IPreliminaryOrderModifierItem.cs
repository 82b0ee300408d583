using System;
using IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    /// <summary>
    /// IPreliminaryOrderModifierItem of plug-in API V5 (implemented by PreliminaryOrderModifierItem).
    /// </summary>
    public interface IPreliminaryOrderModifierItem
    {
        IProduct Dish { get; }
        Int32 Amount { get; }
        Boolean IsChildModifier { get; }
    }
}
