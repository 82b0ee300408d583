/*
 * Abstract base for sub-menus shown in the dynamic region. It adds grid sizes and a read-only
 * drill-up flag on top of BaseSubMenuModel. ColumnsCount defaults to 3 and RowsCount to 9, and
 * both pass through ValidateRowsColumnsCount. CanDrillUp defaults to true, and its key is
 * protected, so only derived classes can change it.
 */
using System;
using System.Reactive;
using System.Windows;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.Products.Menus;
using Brarovo.Framework.Common;

namespace IxteMex.Model.DynamicRegion
{
internal abstract class BaseDynamicRegionMenuModel : BaseSubMenuModel, IBaseDynamicRegionMenuModel
{
	/// <summary>
	/// DynamicRegionModel watches this property on its menus to derive its own CanDrillUp.
	/// </summary>
	protected static readonly DependencyPropertyKey CanDrillUpPropertyKey = DependencyPropertyHelper<BaseDynamicRegionMenuModel>.RegisterReadOnly<bool>(o => o.CanDrillUp, true);

	public static readonly DependencyProperty CanDrillUpProperty = CanDrillUpPropertyKey.DependencyProperty;

	public static readonly DependencyProperty ColumnsCountProperty = DependencyPropertyHelper<BaseDynamicRegionMenuModel>.Register<int>(o => o.ColumnsCount, 3, ValidateRowsColumnsCount);

	public static readonly DependencyProperty RowsCountProperty = DependencyPropertyHelper<BaseDynamicRegionMenuModel>.Register<int>(o => o.RowsCount, 9, ValidateRowsColumnsCount);

	/// <summary>
	/// Validation callback for both grid sizes. The value must be an int, and 0 or any negative
	/// number is rejected by the property system.
	/// </summary>
	[Pure]
	private static bool ValidateRowsColumnsCount(object value)
	{
		return (int)value > 0;
	}

	protected BaseDynamicRegionMenuModel(IProductPriceProvider productPriceProvider, IObservable<Unit> allProductsUpdateCompletedNotifications, IDisposable expirationInfoSubscription)
		: base(productPriceProvider, allProductsUpdateCompletedNotifications, expirationInfoSubscription)
	{
	}

	public bool CanDrillUp => (bool)GetValue(CanDrillUpProperty);

	public int ColumnsCount
	{
		get
		{
			return (int)GetValue(ColumnsCountProperty);
		}
		set
		{
			SetValue(ColumnsCountProperty, value);
		}
	}

	public int RowsCount
	{
		get
		{
			return (int)GetValue(RowsCountProperty);
		}
		set
		{
			SetValue(RowsCountProperty, value);
		}
	}
}
}
