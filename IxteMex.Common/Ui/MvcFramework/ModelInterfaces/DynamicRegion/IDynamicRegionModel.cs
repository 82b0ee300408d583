/*
 * Contract for a disposable region model that exposes a hierarchical menu, a product tree filter
 * and loyalty data, and moves between DynamicRegionViewType views through ChangeCurrentView.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion
{
    using System;

    using Products.Menus;
    using LoyaltyActionsMenu;

    public interface IDynamicRegionModel : IDisposable
    {
        IHierarchicalMenuModel HierarchicalMenu { get; }

        IProductTreeFilter Filter { get; }

        void ChangeCurrentView(DynamicRegionViewType view);

        ILoyaltyModel Loyalty { get; }

        DynamicRegionViewType CurrentView { get; }

        bool IsVisible { get; set; }

        bool CanDrillUp { get; }
    }
}
