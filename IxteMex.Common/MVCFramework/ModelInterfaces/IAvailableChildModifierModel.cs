/*
 * A child modifier inside a group: a fixed child choice binding, its own amount bounds and a
 * hide-at-default-amount flag.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAvailableChildModifierModel : IAvailableLeafModifierModel
    {
        IFixedChildChoiceBinding ChoiceBinding { get; }

        int MaximumAmount { get; }
        int MinimumAmount { get; }
        bool HideIfDefaultAmount { get; }
    }
}
