/*
 * Defines the zero-amount modifier model on a plain product, linking it both to its product Parent
 * and to the group modifier that owns it.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountModifierModel : IOrderItemZeroAmountModifierModelBase, IOrderItemCompoundModifierViewModel
    {
        IOrderItemGroupModifierModel GroupModifier { get; }
        IOrderItemProductModel Parent { get; }
    }
}
