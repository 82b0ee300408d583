/*
 * Defines the zero-amount modifier model for a modifier owned by an order component, adding only a
 * typed Parent to the shared base.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountComponentModifierModel : IOrderItemZeroAmountModifierModelBase, IOrderItemCompoundModifierViewModel
    {
        IOrderItemComponentModel Parent { get; }
    }
}
