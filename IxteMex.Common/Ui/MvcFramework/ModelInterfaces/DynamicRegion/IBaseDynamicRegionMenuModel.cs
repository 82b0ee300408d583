/*
 * Base model for dynamic-region menus, with a settable column and row grid and a drill-up flag.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion
{
    public enum DynamicRegionViewType
    {
        HierarchicalMenu,
        LoyaltyActionsMenu,
        ComboMenu
    }

    public interface IBaseDynamicRegionMenuModel : IDisposable
    {
        Boolean CanDrillUp { get; }

        Int32 ColumnsCount { get; set; }

        Int32 RowsCount { get; set; }
    }
}
