/*
 * Paged fast menu: pages and the current page's items are observable collections, and the grid has
 * a column count plus separate row counts for pages and items.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IFastMenuModel : IBaseSubMenuModel
  {
    IFastMenuPageModel CurrentPage { get; set; }

    int ColumnsCount { get; set; }
    int PageRowsCount { get; set; }
    int ItemRowsCount { get; set; }

    IReadOnlyObservableCollection<IFastMenuPageModel> Pages { get; }
    IReadOnlyObservableCollection<IFastMenuItemModelBase> CurrentPageItems { get; }
  }
}
