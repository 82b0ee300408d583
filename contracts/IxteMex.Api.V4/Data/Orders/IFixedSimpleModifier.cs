using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IFixedSimpleModifier of plug-in API V4 (implemented by FixedSimpleModifier).
    /// </summary>
    public interface IFixedSimpleModifier
    {
        IProduct Product { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int DefaultAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
