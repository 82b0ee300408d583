/*
 * A group modifier option: its fixed group choice binding and the child modifiers that can be
 * chosen within the group.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAvailableGroupModifierModel : IAvailableModifierModelBase
    {
        IFixedGroupChoiceBinding ChoiceBinding { get; }

        IEnumerable<IAvailableChildModifierModel> AvailableModifiers { get; }
    }
}
