using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IFixedChildModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MaximumAmount { get; }
        int MinimumAmount { get; }
        IProduct Product { get; }
    }
}
