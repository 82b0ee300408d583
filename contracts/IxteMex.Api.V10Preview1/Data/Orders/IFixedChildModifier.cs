using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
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
