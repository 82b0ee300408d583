/*
 * Fetches product assembly charts from the server and shows them, with an optional picture, in a
 * chart view. Each public entry point checks server availability first. Every fetch runs under a
 * progress bar; any exception shows one error box and yields null, and missing charts may show an
 * info box instead. Single products go through GetAssemblyChartCore, which picks the chart active
 * now from all of the product's charts. Product lists go through GetAssemblyChartsForProductsCore,
 * which asks the server for current charts. Both load the chart's picture through one shared
 * DeserializationContext per fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.API.Products;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using IEntity = Brarovo.Framework.Data.IEntity;

// ReSharper disable ImplicitlyCapturedClosure

namespace IxteMex.Controllers.ProductAssemblyChart
{
    using ProductAssemblyChart = Brarovo.Data.AssemblyChart;

    internal sealed class ProductAssemblyChartOperationsController : OperationsController, IProductAssemblyChartOperationsController
    {
        /// <summary>
        /// Returns false when the server is unavailable, the fetch failed or no active chart
        /// exists; otherwise it returns the view's own result.
        /// </summary>
        public bool ShowAssemblyChartFor([NotNull] IProduct product, IProductSize size)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (!CheckServerAvailability())
            {
                return false;
            }
            var assemblyChart = GetAssemblyChartFor(product);
            return assemblyChart.HasValue &&
                ViewManager.ShowProductAssemblyChart(
                    ModelFactory.GetContainingProductAssemblyCharts(
                        new[]
                        {
                            ModelFactory.GetProductAssemblyChart(product, size, assemblyChart.Value.Item1, assemblyChart.Value.Item2)
                        }));
        }

        /// <summary>
        /// Both products are fetched in one server call and shown together; a null result means the
        /// user has already been told why.
        /// </summary>
        public bool ShowAssemblyChartForCompoundItem([NotNull] IProduct primaryProduct, [NotNull] IProduct secondaryProduct, IProductSize size)
        {
            if (primaryProduct == null)
            {
                throw new ArgumentNullException(nameof(primaryProduct));
            }

            if (secondaryProduct == null)
            {
                throw new ArgumentNullException(nameof(secondaryProduct));
            }

            if (!CheckServerAvailability())
            {
                return false;
            }

            IProduct[] products = {primaryProduct, secondaryProduct};
            var assemblyCharts = GetAssemblyChartForProducts(products);
            if (assemblyCharts == null)
            {
                return false;
            }

            // Each model pairs the product returned by the server with its chart and picture; the
            // same size is applied to both products.
            var assemblyChartModels =
                assemblyCharts.Select(
                    (assemblyChart, index) =>
                        ModelFactory.GetProductAssemblyChart(assemblyChart.Item1, size,
                                                             assemblyChart.Item2.Item1, assemblyChart.Item2.Item2));
            return ViewManager.ShowProductAssemblyChart(ModelFactory.GetContainingProductAssemblyCharts(assemblyChartModels));
        }

        /// <summary>
        /// The search popup's callback returns false for no selection; otherwise the base product
        /// is shown at its default or first available size.
        /// </summary>
        public void SelectProductAndShowAsemblyChart(IProductPriceProvider productPriceProvider)
        {
            if (productPriceProvider == null)
            {
                throw new ArgumentNullException(nameof(productPriceProvider));
            }

            if (!CheckServerAvailability())
            {
                return;
            }

            var filter = ModelFactory.GetAssemblyChartProductFilter();
            ViewManager.ShowProductSearchPopup(
                filter, productPriceProvider, showModifiers: true, needAdding: true, useProductPriceProviderModifierPrices: true,
                onProductSelected: product =>
                    product != null &&
                        ShowAssemblyChartFor(product.BaseProduct, ProductExtensions.GetDefaultOrFirstAvailableProductSize(product.BaseProduct)));
        }

        /// <summary>
        /// The server flag is read from the model factory's environment info; when unavailable, an
        /// info box is shown and callers stop.
        /// </summary>
        private static bool CheckServerAvailability()
        {
            if (ModelFactory.EnvironmentInfo.IsServerAvailable)
            {
                return true;
            }
            MessageBox.ShowInfo(ProductAssemblyChartLocalResources.ServerUnavailableMessage);
            return false;
        }

        /// <summary>
        /// Returns null after an error box when the fetch throws, or after an optional info box
        /// when no product has a chart.
        /// </summary>
        [CanBeNull]
        public (IProduct, (ProductAssemblyChart, string))[] GetAssemblyChartForProducts([NotNull] IProduct[] products, bool showInfoMessage = true)
        {
            (IProduct, (ProductAssemblyChart, string))[] assemblyChartForProducts;
            try
            {
                assemblyChartForProducts = ViewManager.ExecuteWithProgressBar(() => GetAssemblyChartsForProductsCore(products), ProductAssemblyChartLocalResources.RetrievingAssemblyChartFromServer);
            }
            catch (Exception)
            {
                MessageBox.ShowError(ProductAssemblyChartLocalResources.RetrievingAssemblyChartFromServerFailedMessage);
                return null;
            }

            // Entries with a null chart stay in the array; the whole array is returned as soon as
            // any one entry has a chart.
            if (assemblyChartForProducts.Any(tuple => tuple.Item2.Item1 != null))
            {
                return assemblyChartForProducts;
            }

            // Names are joined with ", ", preferring the kitchen name: a product with blank
            // kitchen name "Soup" and one with kitchen name "Grill B" give "Soup, Grill B".
            var productsString = new StringBuilder();
            for (var i = 0; i < products.Length; i++)
            {
                if (i > 0)
                {
                    productsString.Append(@", ");
                }
                var product = products[i];
                productsString.Append(string.IsNullOrWhiteSpace(product.KitchenName) ? product.Name : product.KitchenName);
            }

            if (showInfoMessage)
            {
                MessageBox.ShowInfo(string.Format(ProductAssemblyChartLocalResources.AssemblyChartForProductsNotExistsMessageFormat, productsString));
            }
            return null;
        }

        /// <summary>
        /// Null comes back both when the fetch fails and when no chart is active, so callers cannot
        /// tell the two apart.
        /// </summary>
        [CanBeNull]
        public (ProductAssemblyChart, string)? GetAssemblyChartFor([NotNull] IProduct product, bool showInfoMessage = true)
        {
            (ProductAssemblyChart, string)? assemblyChartForProduct;
            try
            {
                assemblyChartForProduct = ViewManager.ExecuteWithProgressBar(() => GetAssemblyChartCore(product.ConvertTo()), ProductAssemblyChartLocalResources.RetrievingAssemblyChartFromServer);
            }
            catch (Exception)
            {
                MessageBox.ShowError(ProductAssemblyChartLocalResources.RetrievingAssemblyChartFromServerFailedMessage);
                return null;
            }

            if (assemblyChartForProduct != null)
            {
                return assemblyChartForProduct;
            }

            if (showInfoMessage)
            {
                MessageBox.ShowInfo(
                    string.Format(
                        ProductAssemblyChartLocalResources.AssemblyChartForProductNotExistsMessageTemplate,
                        string.IsNullOrWhiteSpace(product.KitchenName) ? product.Name : product.KitchenName));
            }
            return null;
        }

        /// <summary>
        /// Each pair from the server is matched back to the caller's product by Id. A returned Id
        /// missing from the input makes First throw, which the caller reports as a failed fetch.
        /// </summary>
        private (IProduct, (ProductAssemblyChart, string))[] GetAssemblyChartsForProductsCore([NotNull] IReadOnlyCollection<IProduct> products)
        {
            // One context is used for both the chart call and every picture load of this fetch.
            var cache = new DeserializationContext(Services.EntitiesManager);

            ICollection<KeyValuePair<Product, ProductAssemblyChart>> productAndActiveAssemblyChartPairs;
            try
            {
                productAndActiveAssemblyChartPairs = ServiceClientFactory.ProductsAssemblyChartService
                    .GetCurrentAssemblyChartForProducts(new System.Collections.Generic.HashSet<Product>(products.Select(product => product.ConvertTo())))
                    .CallSync(cache);
            }
            catch (Exception e)
            {
                Log.Error(@"Getting assembly charts for products failed", e);
                throw;
            }

            return productAndActiveAssemblyChartPairs
                .Select(
                    pair => new ValueTuple<IProduct, ValueTuple<ProductAssemblyChart, string>>(
                        products.First(product => product.Id == pair.Key.Id),
                        GetAssemblyCharWithImage(pair.Key, cache, pair.Value)))
                .ToArray();
        }

        /// <summary>
        /// All of the product's charts are requested, and only the keys of the result are used; the
        /// active one is picked locally.
        /// </summary>
        [CanBeNull]
        private (ProductAssemblyChart, string)? GetAssemblyChartCore([NotNull] Brarovo.Data.Product product)
        {
            var cache = new DeserializationContext(Services.EntitiesManager);
            ICollection<ProductAssemblyChart> assemblyCharts;
            try
            {
                assemblyCharts = ServiceClientFactory.ProductsAssemblyChartService
                                    .GetAllAssemblyChartsForProduct(product)
                                    .CallSync(cache)
                                    .Keys;
            }
            catch (Exception e)
            {
                Log.Error($@"Getting assembly chart for product '{product.Id}' failed", e);
                throw;
            }

            return GetActiveAssemblyChartWithImage(product, assemblyCharts, cache);
        }

        [CanBeNull]
        private (ProductAssemblyChart, string)? GetActiveAssemblyChartWithImage([NotNull] IEntity product, [NotNull] IEnumerable<ProductAssemblyChart> assemblyCharts, [NotNull] IDeserializationContext cache)
        {
            var now = DateTime.Now;
            // A chart is active when DateFrom is set and not after now, and DateTo is either unset
            // or not before now. Both bounds are inclusive and use local time. For example, from
            // yesterday with no end is active, while an unset DateFrom never is. With several
            // matches, the first in enumeration order wins.
            var activeAssemblyChart = assemblyCharts.FirstOrDefault(ac => ac.DateFrom != null && ac.DateFrom <= now && (ac.DateTo == null || ac.DateTo >= now));
            return activeAssemblyChart != null ? GetAssemblyCharWithImage(product, cache, activeAssemblyChart) : null;
        }

        /// <summary>
        /// Returns the chart with a null picture when it has no image id, so no image request is
        /// made then.
        /// </summary>
        private (ProductAssemblyChart, string) GetAssemblyCharWithImage([NotNull] IEntity product, [NotNull] IDeserializationContext cache, [NotNull] ProductAssemblyChart activeAssemblyChart)
        {
            var imageId = activeAssemblyChart?.Picture?.ImageId ?? Guid.Empty;
            if (imageId == Guid.Empty)
            {
                return (activeAssemblyChart, null);
            }

            string picture;
            try
            {
                // The picture comes back as a string from the image service.
                picture = ServiceClientFactory.ImageService
                    .TryLoadImageByIdRevisionCheckSum(imageId, -1, null)
                    .CallSync(cache);
            }
            catch (Exception e)
            {
                // The error is logged here and rethrown, so the outer progress-bar caller shows
                // the failure box.
                Log.Error($@"Getting picture of product '{product.Id}' from assembly chart '{activeAssemblyChart.Id}' failed", e);
                throw;
            }

            return (activeAssemblyChart, picture);
        }
    }
}
