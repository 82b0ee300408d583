/*
 * Read-only contract for a modifier offered on an order item product: its owning product, its
 * product tree node, amount bounds, and the required, add-one and show-price flags.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAvailableModifierModelBase
    {
        IOrderItemProductModel Owner { get; }

        bool CanAddOne { get; }

        IProductTreeNodeModel ProductTreeNode { get; }

        int MaximumAmount { get; }

        int MinimumAmount { get; }

        bool IsRequired { get; }

        bool ShowPrice { get; }
    }
}
