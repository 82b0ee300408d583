/*
 * A leaf modifier picked as a single choice. Next to the leaf contract it exposes a fixed simple
 * choice binding.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemSimpleModifierModel
        : IOrderItemLeafModifierModel
        , IOrderItemModifierModel
        , IOrderItemChildWithDishModelBase
        , IHasAllergenGroups
    {
        IFixedSimpleChoiceBinding ChoiceBinding { get; }
    }
}
