/*
 * Holds the dynamic region's hierarchical product menu, its product filter and an optional loyalty
 * model, and records which of three views is current. CanDrillUp is a read-only value derived by a
 * static DependenciesTracker. The static constructor registers CalculateCanDrillUp to rerun when
 * CurrentView changes or when the CanDrillUp of the hierarchical, loyalty-actions or combo menu
 * changes. ChangeCurrentView is the only way to switch views. The menu and the loyalty model are
 * registered for disposal with this model.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using IxteMex.Common.Core.VisualConfig;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.LoyaltyActionsMenu;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.DynamicRegion
{
internal sealed class DynamicRegionModel : DisposableModelBase<DynamicRegionModel>, IDynamicRegionModel, IDisposable
{
	/// <summary>
	/// Shared by all instances; its dependencies are registered once, in the static constructor.
	/// </summary>
	private static readonly DependenciesTracker<DynamicRegionModel> Tracker = new DependenciesTracker<DynamicRegionModel>();

	private static readonly DependencyPropertyKey LoyaltyPropertyKey = DependencyPropertyHelper<DynamicRegionModel>.RegisterReadOnly<ILoyaltyModel>(o => o.Loyalty);

	public static readonly DependencyProperty LoyaltyProperty = LoyaltyPropertyKey.DependencyProperty;

	/// <summary>
	/// The region opens on the hierarchical menu view.
	/// </summary>
	private static readonly DependencyPropertyKey CurrentViewPropertyKey = DependencyPropertyHelper<DynamicRegionModel>.RegisterReadOnly<DynamicRegionViewType>(o => o.CurrentView, DynamicRegionViewType.HierarchicalMenu);

	public static readonly DependencyProperty CurrentViewProperty = CurrentViewPropertyKey.DependencyProperty;

	public static readonly DependencyProperty IsVisibleProperty = DependencyPropertyHelper<DynamicRegionModel>.Register<bool>(o => o.IsVisible);

	private static readonly DependencyPropertyKey CanDrillUpPropertyKey = DependencyPropertyHelper<DynamicRegionModel>.RegisterReadOnly<bool>(o => o.CanDrillUp, true);

	public static readonly DependencyProperty CanDrillUpProperty = CanDrillUpPropertyKey.DependencyProperty;

	public IHierarchicalMenuModel HierarchicalMenu
	{
		get;
	}

	public IProductTreeFilter Filter
	{
		get;
	}

	static DynamicRegionModel()
	{
		// Four sources trigger recalculation: CurrentView, HierarchicalMenu→CanDrillUp,
		// Loyalty→LoyaltyActionsMenu→CanDrillUp and Loyalty→ComboMenu→CanDrillUp. A change along
		// any of them rewrites CanDrillUp through its private key.
		Tracker.AddDependency<bool>(CanDrillUpPropertyKey, CalculateCanDrillUp, CurrentViewProperty, ObjectPath.Create<DynamicRegionModel>(m => m.HierarchicalMenu).Combine(BaseDynamicRegionMenuModel.CanDrillUpProperty), ObjectPath.CreatePath(LoyaltyProperty).Combine(IxteMex.Model.LoyaltyActionsMenu.LoyaltyModel.LoyaltyActionsMenuProperty).Combine(BaseDynamicRegionMenuModel.CanDrillUpProperty), ObjectPath.CreatePath(LoyaltyProperty).Combine(IxteMex.Model.LoyaltyActionsMenu.LoyaltyModel.ComboMenuProperty).Combine(BaseDynamicRegionMenuModel.CanDrillUpProperty));
	}

	public DynamicRegionModel(IHierarchicalMenuModel hierarchicalMenu, IProductTreeFilter filter, ILoyaltyModel loyalty = null)
	{
		if (hierarchicalMenu == null)
		{
			throw new ArgumentNullException("hierarchicalMenu");
		}
		if (filter == null)
		{
			throw new ArgumentNullException("filter");
		}
		HierarchicalMenu = AddDisposable(hierarchicalMenu);
		Filter = filter;
		// Loyalty is optional and stays unset when null. The loyalty-actions and combo views read
		// through Loyalty in CalculateCanDrillUp, so they expect it to be set.
		if (loyalty != null)
		{
			Loyalty = AddDisposable(loyalty);
		}
		// The initial visibility comes from the visual configuration; the property stays writable
		// afterwards.
		IsVisible = VisualConfiguration.IsHierarchicalMenuVisible;
		// Tracking starts only after every tracked property has been assigned, so the first
		// calculation sees the final menu and loyalty model.
		StartTracking(Tracker);
	}

	public void ChangeCurrentView(DynamicRegionViewType view)
	{
		// Writing only on a real change avoids a redundant property update.
		if (CurrentView != view)
		{
			CurrentView = view;
		}
	}

	/// <summary>
	/// Returns the CanDrillUp of the menu behind the current view. For example, the ComboMenu view
	/// gives Loyalty.ComboMenu.CanDrillUp.
	/// </summary>
	[Pure]
	private static bool CalculateCanDrillUp(IDynamicRegionModel model)
	{
		switch (model.CurrentView)
		{
		case DynamicRegionViewType.HierarchicalMenu:
			return model.HierarchicalMenu.CanDrillUp;
		case DynamicRegionViewType.LoyaltyActionsMenu:
			return model.Loyalty.LoyaltyActionsMenu.CanDrillUp;
		case DynamicRegionViewType.ComboMenu:
			return model.Loyalty.ComboMenu.CanDrillUp;
		default:
			throw new InvalidOperationException($"Unknown type {model.CurrentView.GetType()}");
		}
	}

	public ILoyaltyModel Loyalty
	{
		get
		{
			return (ILoyaltyModel)GetValue(LoyaltyProperty);
		}
		private set
		{
			SetValue(LoyaltyPropertyKey, value);
		}
	}

	public DynamicRegionViewType CurrentView
	{
		get
		{
			return (DynamicRegionViewType)GetValue(CurrentViewProperty);
		}
		private set
		{
			SetValue(CurrentViewPropertyKey, value);
		}
	}

	public bool IsVisible
	{
		get
		{
			return (bool)GetValue(IsVisibleProperty);
		}
		set
		{
			SetValue(IsVisibleProperty, value);
		}
	}

	public bool CanDrillUp => (bool)GetValue(CanDrillUpProperty);
}
}
