/*
 * Page tab of a fast menu with selection flag, grid position and name.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IFastMenuPageModel
  {
    bool IsSelected { get; set; }

    int ColumnIndex { get; set; }
    int RowIndex { get; set; }

    string Name { get; }
  }
}
