using System;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// ISimpleModifier of plug-in API V5 (implemented by SimpleModifier).
    /// </summary>
    public interface ISimpleModifier
    {
        Boolean AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        Int32 MinimumAmount { get; }
        Int32 MaximumAmount { get; }
        Int32 DefaultAmount { get; }
        Int32 FreeOfChargeAmount { get; }
    }
}
