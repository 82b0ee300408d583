/*
 * Shared base that the product, component and compound zero-amount modifier models extend: the
 * amount as display text, a fixed child choice binding and the product state.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountModifierModelBase : IOrderItemCompoundModifierViewModel
    {
        string AmountString { get; }

        IFixedChildChoiceBinding ChoiceBinding { get; }
        OrderProductState State { get; }
    }
}
