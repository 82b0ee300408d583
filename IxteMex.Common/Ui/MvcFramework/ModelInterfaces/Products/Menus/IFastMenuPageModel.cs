/*
 * One fast menu page with a name, a settable selection flag and a settable grid position.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
    public interface IFastMenuPageModel
    {
        String Name { get; }
        Boolean IsSelected { get; set; }
        Int32 ColumnIndex { get; set; }
        Int32 RowIndex { get; set; }
    }
}
