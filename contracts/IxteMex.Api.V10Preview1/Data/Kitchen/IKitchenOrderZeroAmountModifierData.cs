using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderZeroAmountModifierData
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
    }
}
