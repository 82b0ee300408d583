/*
 * Opens product assembly charts in response to two UI events, going through the operations object
 * from Controllers. For ShowProductAssemblyChart, the sender is either a Button whose DataContext
 * is a kitchen product action model, or a kitchen order item model itself. The handler resolves
 * one or two products and a size from the sender, then shows either a single chart or a compound
 * chart. SelectProductAndShowAsemblyChart passes on the price provider injected at construction.
 */
using System;
using JetBrains.Annotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using Events = IxteMex.Common.Ui.MvcFramework.Events;
using JetBrains.Annotations;

namespace IxteMex.Controllers.ProductAssemblyChart
{
	[UsedImplicitly]
	internal sealed class ProductAssemblyChartController : Core.Controller
	{
		private readonly IProductPriceProvider productPriceProvider;

		internal ProductAssemblyChartController(IProductPriceProvider productPriceProvider)
		{
			if (productPriceProvider == null)
			{
				throw new ArgumentNullException("productPriceProvider");
			}

			this.productPriceProvider = productPriceProvider;

			// Both handlers are attached as soon as the controller is built.
			Events.SelectProductAndShowAsemblyChart += SelectProductAndShowAsemblyChart;
			Events.ShowProductAssemblyChart += ShowSelectedProductAssemblyChart;
		}

		private void ShowSelectedProductAssemblyChart(object sender, RoutedEventArgs routedEventArgs)
		{
			// Each as-cast yields null when the sender has the other shape, so at most one of
			// these two variables comes from the sender.
			var kitchenProductActionModel = (sender as Button)?.DataContext as IKitchenProductActionModel;
			var kitchenOrderItemModel = sender as IKitchenOrderItemModel;
			// The action model takes precedence. It supplies its first product model only when
			// CanShowProductAssemblyChart is true, which requires ProductModels to be non-empty,
			// and otherwise yields null so nothing is shown. Without an action model, the sender
			// itself is used as the order item.
			var itemInKitchen = kitchenProductActionModel != null
				? kitchenProductActionModel.CanShowProductAssemblyChart
					? kitchenProductActionModel.ProductModels.First()
					: null
				: kitchenOrderItemModel;

			IProductModel itemProductModel = null;
			IProductModel secondaryItemProductModel = null;

			// Product and modifier items give one product. A compound item gives its primary
			// product and, if present, its secondary one. Null or any other item type leaves both
			// products null.
			switch (itemInKitchen)
			{
				case IKitchenOrderItemProductModel productModel:
					itemProductModel = productModel.Product;
					break;

				case IKitchenOrderItemModifierModel modifierModel:
					itemProductModel = modifierModel.Product;
					break;

				case IKitchenOrderItemCompoundModel compoundModel:
					itemProductModel = compoundModel.PrimaryComponent.Product;
					secondaryItemProductModel = compoundModel.SecondaryComponent?.Product;
					break;
			}

			if (itemProductModel == null)
			{
				return;
			}

			// A compound item whose secondary component is missing falls through to the single
			// chart for its primary product. In both branches the size comes from the kitchen
			// item, not from the products.
			if (secondaryItemProductModel != null)
			{
				Controllers.GetProductAssemblyChartOperations().ShowAssemblyChartForCompoundItem(
					itemProductModel.BaseProduct,
					secondaryItemProductModel.BaseProduct,
					itemInKitchen.ProductSize
				);
			}
			else
			{
				Controllers.GetProductAssemblyChartOperations().ShowAssemblyChartFor(
					itemProductModel.BaseProduct,
					itemInKitchen.ProductSize
				);
			}
		}

		private void SelectProductAndShowAsemblyChart(object sender, RoutedEventArgs routedEventArgs)
		{
			Controllers.GetProductAssemblyChartOperations().SelectProductAndShowAsemblyChart(productPriceProvider);
		}
	}
}
