/*
 * Common base for one fast menu cell: a product tree node placed at a column and a row.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IFastMenuItemModelBase
    {
        IProductTreeNodeModel ProductTreeNode { get; }
        Int32 ColumnIndex { get; }
        Int32 RowIndex { get; }
    }
}
