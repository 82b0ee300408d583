using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary>
    /// A cell of the fast menu grid: the product or group of a quick label, at the label's column
    /// and row. The fast menu rebuilds its cells when the labels change, so a cell never changes.
    /// </summary>
    internal abstract class FastMenuItemModelBase : IFastMenuItemModelBase
    {
        protected FastMenuItemModelBase(IProductTreeNodeModel productTreeNode, int columnIndex, int rowIndex)
        {
            if (productTreeNode == null)
                throw new ArgumentNullException(nameof(productTreeNode));

            ProductTreeNode = productTreeNode;
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
        }

        public IProductTreeNodeModel ProductTreeNode { get; }

        public int ColumnIndex { get; }

        public int RowIndex { get; }
    }
}
