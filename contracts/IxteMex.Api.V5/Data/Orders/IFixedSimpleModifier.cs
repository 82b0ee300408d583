using IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IFixedSimpleModifier of plug-in API V5 (implemented by FixedSimpleModifier).
    /// </summary>
    public interface IFixedSimpleModifier
    {
        IProduct Product { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
