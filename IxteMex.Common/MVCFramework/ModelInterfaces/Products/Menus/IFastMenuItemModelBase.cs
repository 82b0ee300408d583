/*
 * Base of a fast-menu cell: its tree node and grid position.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IFastMenuItemModelBase
  {
    IProductTreeNodeModel ProductTreeNode { get; }

    int ColumnIndex { get; }
    int RowIndex { get; }
  }
}
