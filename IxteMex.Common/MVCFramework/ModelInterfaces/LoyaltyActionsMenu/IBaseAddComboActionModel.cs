/*
 * Base node for actions that add a combo, identified by its loyalty program's ProgramId and its
 * ComboSpecification.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface IBaseAddComboActionModel : ILoyaltyActionTreeNodeModel
    {
        Guid ProgramId { get; }

        ComboSpecification ComboSpecification { get; }
    }
}
