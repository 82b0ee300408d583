/*
 * Paged fast menu with a settable column count, page row count and item row count. It exposes
 * observable pages and the items of the settable current page, on top of the sub-menu price
 * provider.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IFastMenuModel : IBaseSubMenuModel
    {
        Int32 ColumnsCount { get; set; }
        Int32 PageRowsCount { get; set; }
        Int32 ItemRowsCount { get; set; }

        IReadOnlyObservableCollection<IFastMenuPageModel> Pages { get; }

        IReadOnlyObservableCollection<IFastMenuItemModelBase> CurrentPageItems { get; }

        IFastMenuPageModel CurrentPage { get; set; }
    }
}
