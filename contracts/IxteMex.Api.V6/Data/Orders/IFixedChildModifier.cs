using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// FixedChildModifier as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IFixedChildModifier
    {
        IProduct Product { get; }
        int DefaultAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int FreeOfChargeAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
