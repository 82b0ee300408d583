/*
 * Defines the zero-amount modifier model for a compound item, exposing its compound Parent and
 * whether the modifier can be split.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountCompoundModifierModel : IOrderItemZeroAmountModifierModelBase, IOrderItemCompoundModifierViewModel
    {
        IOrderItemCompoundModel Parent { get; }

        bool IsSplittable { get; }

    }
}
