/*
 * Members shared by available modifiers: the owning order item product, its product tree node,
 * integer amount bounds and a required flag.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAvailableModifierModelBase
    {
        IOrderItemProductModel Owner { get; }
        bool CanAddOne { get; }
        IProductTreeNodeModel ProductTreeNode { get; }

        int MaximumAmount { get; }
        int MinimumAmount { get; }
        bool IsRequired { get; }
    }
}
