/*
 * Describes a group modifier as a fixed group choice binding plus the child modifier models
 * offered under it as an enumerable.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAvailableGroupModifierModel : IAvailableModifierModelBase
    {
        IFixedGroupChoiceBinding ChoiceBinding { get; }

        IEnumerable<IAvailableChildModifierModel> AvailableModifiers { get; }
    }
}
