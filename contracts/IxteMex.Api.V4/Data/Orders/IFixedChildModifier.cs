using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IFixedChildModifier of plug-in API V4 (implemented by FixedChildModifier).
    /// </summary>
    public interface IFixedChildModifier
    {
        IProduct Product { get; }
        int DefaultAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
