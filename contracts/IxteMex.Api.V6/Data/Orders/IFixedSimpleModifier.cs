using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// FixedSimpleModifier as plug-in API V6 shows it (filled by the V6 projector).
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
