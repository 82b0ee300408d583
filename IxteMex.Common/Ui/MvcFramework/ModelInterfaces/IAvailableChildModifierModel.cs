/*
 * Extends the leaf modifier model with a fixed child choice binding and integer amount limits and
 * a flag for hiding default amounts.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAvailableChildModifierModel : IAvailableLeafModifierModel
    {
        IFixedChildChoiceBinding ChoiceBinding { get; }

        int MaximumAmount { get; }

        int MinimumAmount { get; }

        bool HideIfDefaultAmount { get; }
    }
}
