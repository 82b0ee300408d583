/*
 * Base for the loyalty action tree nodes; Parent points to the enclosing group node.
 */
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyActionTreeNodeModel : IBaseMenuTreeNodeModel
    {
        ILoyaltyActionGroupModel Parent { get; }
    }
}
