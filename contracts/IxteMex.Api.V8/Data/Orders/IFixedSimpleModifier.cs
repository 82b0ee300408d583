using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IFixedSimpleModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int MaximumAmount { get; }
        int MenuIndex { get; }
        int MinimumAmount { get; }
        IProduct Product { get; }
    }
}
