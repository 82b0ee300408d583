/*
 * Builds the data for a product details view: name, description, allergens, weight text, photo,
 * assembly chart, available sizes and food value per 100. The order-item constructor fills only
 * the name, allergens and placeholder texts, and never starts dependency tracking. The product
 * constructor also fills sizes, the selected size and the chart, then starts the tracker. The
 * tracker recomputes weight and food value whenever SelectedProductSize changes. The weight step
 * refreshes the per-size chart model, allergens, photo and currentWeight, and the food value reads
 * that currentWeight, so it needs the weight for the same size to be computed first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.Extensions;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Localization.Resources;
using IxteMex.Model.Products;

using FoodValueComponentModel = IxteMex.Model.Products.FoodValueComponentModel;
using ProductFoodValueModel = IxteMex.Model.Products.ProductFoodValueModel;

namespace IxteMex.Model
{
internal sealed class ProductFullInfoModel : DisposableModelBase<ProductFullInfoModel>, IProductFullInfoModel
{
	/// <summary>
	/// Read from the cafe setup on every access, so a changed setting affects the next constructor
	/// call.
	/// </summary>
	private static bool IsUseForeignNameForMenuAndBills => ServiceFactory.Instance.Config.CafeSetup.Instance.UseForeignNameForMenuAndBills;

	/// <summary>
	/// Read-only properties are registered through keys, so only this class can set them, through
	/// the private setters.
	/// </summary>
	static ProductFullInfoModel()
	{
		ProductNameProperty = Register((ProductFullInfoModel o) => o.ProductName);
		ProductDescriptionPropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.ProductDescription);
		ProductDescriptionProperty = ProductDescriptionPropertyKey.DependencyProperty;
		AllergensPropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.Allergens);
		AllergensProperty = AllergensPropertyKey.DependencyProperty;
		WeightInfoPropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.WeightInfo);
		WeightInfoProperty = WeightInfoPropertyKey.DependencyProperty;
		PhotoProperty = Register((ProductFullInfoModel o) => o.Photo);
		AssemblyChartDataPropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.AssemblyChartData);
		AssemblyChartDataProperty = AssemblyChartDataPropertyKey.DependencyProperty;
		FoodValue100PropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.FoodValue100);
		FoodValue100Property = FoodValue100PropertyKey.DependencyProperty;
		DishSizesPropertyKey = RegisterReadOnly((ProductFullInfoModel o) => o.DishSizes);
		DishSizesProperty = DishSizesPropertyKey.DependencyProperty;
		SelectedProductSizeProperty = Register((ProductFullInfoModel o) => o.SelectedProductSize);

		// The weight lambda refreshes the chart model before computing weight, because
		// CalculateProductWeight reads currentAssemblyChartModelPerSize.
		Tracker = new DependenciesTracker<ProductFullInfoModel>()
			.AddDependency(WeightInfoPropertyKey, o =>
			{
				o.CalculateCurrentAssemblyChartModelPerSize();
				return o.CalculateProductWeight();
			}, SelectedProductSizeProperty)
			.AddDependency(FoodValue100PropertyKey, o => o.CalculateFoodValuePer100(), SelectedProductSizeProperty);
	}


	private static readonly DependenciesTracker<ProductFullInfoModel> Tracker;

	public static readonly DependencyProperty ProductNameProperty;
	private static readonly DependencyPropertyKey ProductDescriptionPropertyKey;
	public static readonly DependencyProperty ProductDescriptionProperty;
	private static readonly DependencyPropertyKey AllergensPropertyKey;
	public static readonly DependencyProperty AllergensProperty;
	private static readonly DependencyPropertyKey WeightInfoPropertyKey;
	public static readonly DependencyProperty WeightInfoProperty;
	public static readonly DependencyProperty PhotoProperty;
	private static readonly DependencyPropertyKey AssemblyChartDataPropertyKey;
	public static readonly DependencyProperty AssemblyChartDataProperty;
	private static readonly DependencyPropertyKey FoodValue100PropertyKey;
	public static readonly DependencyProperty FoodValue100Property;
	private static readonly DependencyPropertyKey DishSizesPropertyKey;
	public static readonly DependencyProperty DishSizesProperty;
	public static readonly DependencyProperty SelectedProductSizeProperty;

	/// <summary>
	/// Stays null when built from an order item; tracking is not started then, so the calculations
	/// that dereference it do not run through the tracker.
	/// </summary>
	private readonly IProduct currentProduct;
	/// <summary>
	/// Set by CalculateProductWeight and passed into the food value model; it is zero until the
	/// first weight calculation.
	/// </summary>
	private decimal currentWeight;
	/// <summary>
	/// Replaced only when AssemblyChartData is not null; otherwise it keeps its previous value,
	/// null at first.
	/// </summary>
	private IProductAssemblyChartModel currentAssemblyChartModelPerSize;
	private readonly IOrderItemModel orderItemModel;

	public string ProductName
	{
		get => (string)GetValue(ProductNameProperty);
		set => SetValue(ProductNameProperty, value);
	}

	public string ProductDescription
	{
		get => (string)GetValue(ProductDescriptionProperty);
		private set => SetValue(ProductDescriptionPropertyKey, value);
	}

	public IReadOnlyCollection<string> Allergens
	{
		get => (IReadOnlyCollection<string>)GetValue(AllergensProperty);
		private set => SetValue(AllergensPropertyKey, value);
	}

	public string WeightInfo
	{
		get => (string)GetValue(WeightInfoProperty);
		private set => SetValue(WeightInfoPropertyKey, value);
	}

	public BitmapImage Photo
	{
		get => (BitmapImage)GetValue(PhotoProperty);
		set => SetValue(PhotoProperty, value);
	}

	/// <summary>
	/// Null means no assembly chart, and the weight then falls back to the product unit weight.
	/// </summary>
	public (AssemblyChart assemblyChart, string imageUrl)? AssemblyChartData
	{
		get => ((AssemblyChart assemblyChart, string imageUrl)?)GetValue(AssemblyChartDataProperty);
		private set => SetValue(AssemblyChartDataPropertyKey, value);
	}

	public IProductFoodValueModel FoodValue100
	{
		get => (IProductFoodValueModel)GetValue(FoodValue100Property);
		private set => SetValue(FoodValue100PropertyKey, value);
	}

	public IReadOnlyCollection<IProductSizeModel> DishSizes
	{
		get => (IReadOnlyCollection<IProductSizeModel>)GetValue(DishSizesProperty);
		private set => SetValue(DishSizesPropertyKey, value);
	}

	public IProductSizeModel SelectedProductSize
	{
		get => (IProductSizeModel)GetValue(SelectedProductSizeProperty);
		set => SetValue(SelectedProductSizeProperty, value);
	}

	public ProductFullInfoModel(IOrderItemModel orderItemModel)
	{
		this.orderItemModel = orderItemModel;
		ProductName = orderItemModel.Name;
		WeightInfo = "-";
		DishSizes = new List<IProductSizeModel>();
		FillAllergens();
		ProductDescription = CommonUILocalResources.InformationNotFound;
	}

	public ProductFullInfoModel(IProduct product, (AssemblyChart assemblyChart, string imageUrl)? assemblyChart, IProductSize selectedProductSize = null)
	{
		currentProduct = product;
		Log.InfoFormat("Show product full info for: '" + product.Name + "'");
		// The English description is taken whenever the setting is on and the English full name is
		// non-empty. Otherwise the local description is used, or the not-found text if that is
		// empty.
		ProductDescription = IsUseForeignNameForMenuAndBills && !string.IsNullOrEmpty(currentProduct.FullNameEnglish)
			? currentProduct.DescriptionEnglish
			: !string.IsNullOrEmpty(currentProduct.Description)
				? currentProduct.Description
				: CommonUILocalResources.InformationNotFound;
		ProductName = currentProduct.Name;
		// Sizes are ordered by their base size index, so FirstOrDefault below picks the lowest
		// index.
		DishSizes = currentProduct
			.GetAvailableProductSizes()
			.Select((productSize) => new ProductSizeModel(productSize))
			.OrderBy(model => model.BaseSize.Index)
			.ToArray();
		// With no sizes, allergens come from the product-level lookup. With sizes, they are set by
		// the size-driven chart calculation.
		if (!DishSizes.Any())
			FillAllergens();
		// With a requested size whose id matches no available size, this yields null, and food
		// value falls back to the product default.
		SelectedProductSize = selectedProductSize == null
			? DishSizes.FirstOrDefault()
			: DishSizes.FirstOrDefault(model => model.BaseSize.Id == selectedProductSize.Id);
		AssemblyChartData = assemblyChart;
		// Started only after SelectedProductSize and AssemblyChartData, which the tracked
		// calculations read, have been set.
		StartTracking(Tracker);
	}

	/// <summary>
	/// Per-instance cache of allergen names keyed by base size id, so switching back to a size
	/// skips the service query.
	/// </summary>
	private readonly Dictionary<Guid, string[]> allergensCache = new Dictionary<Guid, string[]>();

	private void FillAllergens()
	{
		// Allergen groups from the order item take priority over the product lookup. When neither
		// gives a result, Allergens becomes an empty array.
		var allergenGroups = (orderItemModel as IHasAllergenGroups)?.GetAllergenGroups().ToArray() ??
			(currentProduct == null ? null : Services.AllergenGroup.GetAllergenGroupsForProduct(currentProduct.Id));

		Allergens = allergenGroups?.Select(group => group.Name).ToArray() ?? Array.Empty<string>();
	}

	private void CalculateCurrentAssemblyChartModelPerSize()
	{
		// The chart model is rebuilt for the currently selected size each time the selection
		// changes.
		if (AssemblyChartData != null)
		{
			currentAssemblyChartModelPerSize = ModelFactory.GetProductAssemblyChart(
				currentProduct,
				SelectedProductSize?.BaseSize,
				AssemblyChartData.Value.assemblyChart,
				AssemblyChartData.Value.imageUrl);
		}

		if(currentAssemblyChartModelPerSize != null)
		{
			if(SelectedProductSize != null)
			{
				var currentSelectedId = SelectedProductSize?.BaseSize?.Id;
				// Example: selecting size A, then B, then A again serves A's allergens from the
				// cache on the third call.
				if(currentSelectedId != null && allergensCache.TryGetValue(currentSelectedId.Value, out string[] allergens))
				{
					Allergens = allergens;
				}
				else
				{
					// Allergens are gathered for the product ids of every item in the size's
					// chart, not for the dish itself.
					var allergenGroups = Services.AllergenGroup
						.GetAllergenGroupsForProducts(currentAssemblyChartModelPerSize.Items
							.Select(item => item.ProductId)
							.ToArray());
					Allergens = allergenGroups.Select(group => group.Name).ToArray();
					if (currentSelectedId != null)
					{
						// A copy is stored, so later assignments to Allergens do not alter the
						// cached array.
						allergensCache[currentSelectedId.Value] = Allergens.ToArray();
					}
				}
			}
			// This can set Photo to null when the chart has no photo, and the fallback below then
			// applies.
			Photo = currentAssemblyChartModelPerSize.Photo;
		}
		// Falls back to the product's saved image when the chart gave no photo.
		if (Photo == null && currentProduct.ImageId != null)
			Photo = ServiceFactory.Instance.SavedImages.TryGetImage(currentProduct.ImageId.Value)?.ToBitmapImage();
	}

	private string CalculateProductWeight()
	{
		currentWeight = currentProduct.UnitWeight;
		// Example: a UnitWeight of 0.25 becomes "0.25" plus the short kilogram unit, formatted in
		// the current culture. A zero weight becomes "-".
		var weight = !currentWeight.Equals(decimal.Zero) ? currentWeight.ToString("N2", CultureInfo.CurrentCulture) + " " + OrderScreenLocalResources.UnitNameKilogramShort : "-";

		if (AssemblyChartData == null)
		{
			Log.DebugFormat("AssemblyChartData is null. Weight info taken from product units for product: '" + currentProduct.Name + "'");
			return weight;
		}

		//то есть текущая порция имеет аналог в карте сборки
		if (!currentAssemblyChartModelPerSize.OutputWeight.Equals(decimal.Zero))
		{
			// A non-zero chart output weight overrides the unit weight. Example: a unit weight of
			// 0.3 and an output of 0.25 give 0.25. The chart model is set here, because
			// AssemblyChartData is not null.
			currentWeight = currentAssemblyChartModelPerSize.OutputWeight;
			weight = currentWeight.ToString("N2", CultureInfo.CurrentCulture) + " " + OrderScreenLocalResources.UnitNameKilogramShort;
		}

		return weight;
	}

	private ProductFoodValueModel CalculateFoodValuePer100()
	{
		if (SelectedProductSize != null)
		{
			// Size-specific food value is tried first, then the product default, then Empty.
			var fv = currentProduct.TryGetFoodValue(SelectedProductSize.BaseSize);
			if (fv != null)
				return new ProductFoodValueModel(fv.Size, fv.Caloricity, currentProduct.MeasuringUnit.Kind, currentWeight,
					fv.Components.Select(x => new FoodValueComponentModel(x.Amount, x.NutritionComponentId, x.Name)));
		}

		if (!currentProduct.DefaultFoodValue.IsEmpty)
			return new ProductFoodValueModel(currentProduct.DefaultFoodValue.Size, currentProduct.DefaultFoodValue.Caloricity, currentProduct.MeasuringUnit.Kind, currentWeight,
				currentProduct.DefaultFoodValue.Components.Select(x => new FoodValueComponentModel(x.Amount, x.NutritionComponentId, x.Name)));

		// No size-specific or default food value was found, so the empty model is returned.
		Log.DebugFormat("No available food value for product: '" + currentProduct.Name + "'");
		return ProductFoodValueModel.Empty;

	}
}
}
