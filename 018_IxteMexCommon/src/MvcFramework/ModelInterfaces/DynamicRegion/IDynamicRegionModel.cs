/*
 * Declares a disposable region whose view is switched through ChangeCurrentView and read back as
 * CurrentView. It also carries a hierarchical menu with its product filter, a loyalty model, a
 * visibility switch and CanDrillUp.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion
{
	public interface IDynamicRegionModel : IDisposable
	{
		IHierarchicalMenuModel HierarchicalMenu { get; }

        IProductTreeFilter Filter { get; }

		void ChangeCurrentView(DynamicRegionViewType view);

		ILoyaltyModel Loyalty { get; }

		/// <summary>
		/// Текущее отображение плиток.
		/// </summary>
		DynamicRegionViewType CurrentView { get; }

		/// <summary>
		/// Показать/скрыть вьюшку.
		/// </summary>
		bool IsVisible { get; set; }

		bool CanDrillUp { get; }
	}
}
