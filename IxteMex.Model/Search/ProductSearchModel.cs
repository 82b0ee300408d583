/*
 * Filters a fixed product list by the digits typed into a numpad input and exposes the hits, a
 * search status and a selected hit as dependency properties. Each change to the typed value or to
 * one of the three scope flags runs UpdateSearch. UpdateSearch stores the current scope in
 * Services.Config, calls PerformSearch and then recomputes CanChangeNumpad. PerformSearch runs a
 * cached, frozen SearchAlgorithm for the active scopes over Products and picks a status from the
 * number of hits. SetFoundProducts turns the hits into item models priced through the price
 * provider. The visibility flag is read from config at construction and written back in
 * DisposeCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Model.Search
{
    internal sealed class ProductSearchModel : DisposableModelBase<ProductSearchModel>, IProductSearchModel
    {
        /// <summary>
        /// Сколько найденных товаров показывать, если не требуется показывать весь список
        /// </summary>
        private const int FewProductsCount = 3;

        /// <summary>
        /// Backing list for FoundProducts; outside code only sees its ReadOnlyView, and
        /// SetFoundProducts replaces its contents inside a transaction.
        /// </summary>
        private readonly ObservableCollectionEx<IProductItemSearchModel> foundProducts;
        private readonly IProductPriceProvider productPriceProvider;
        private readonly bool showWholeList;

        /// <summary>
        /// Rebuilt from the three flags on every read, so it always matches their current values;
        /// for example, barcode and number on with fast code off gives Barcode | Number.
        /// </summary>
        private ProductSearchScopes SearchScope
        {
            get
            {
                var result = ProductSearchScopes.None;

                if (NeedSearchByBarcode)
                {
                    result |= ProductSearchScopes.Barcode;
                }

                if (NeedSearchByFastCode)
                {
                    result |= ProductSearchScopes.FastCode;
                }

                if (NeedSearchByNumber)
                {
                    result |= ProductSearchScopes.Number;
                }

                return result;
            }
        }

        /// <summary>
        /// Starts from config and follows IsProductSearchVisible changes; DisposeCore writes the
        /// last value back to config.
        /// </summary>
        bool showProductSearchView;

        /// <summary>
        /// Инициализирует новый экземпляр класса ProductSearchModel типа 'поиск товара по товарам и штрихкодам'
        /// </summary>
        /// <param name="products">
        /// Список товаров в котором осуществляется поиск
        /// </param>
        /// <param name="productPriceProvider"> Провайдер прайса </param>
        /// <param name="showWholeList">Высвечивать ли всегда весь список найденных товаров, или его часть, согласно логике сервера. False по умолчанию</param>
        /// <param name="selectProductFunc">Функция определения, нужно ли выбирать найдонный товар и закрывать поиск</param>
        public ProductSearchModel(
            IReadOnlyCollection<IProductModel> products,
            IProductPriceProvider productPriceProvider,
            bool showWholeList = false,
            Func<IProductModel, bool> selectProductFunc = null)
        {
            showProductSearchView = Services.Config.ShowProductSearchView;
            BarcodeNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(20, true));
            // From here on, every change of the typed value runs UpdateSearch.
            BarcodeNumpadState.ValueChanged += BarcodeNumpadState_ValueChanged;

            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }

            if (productPriceProvider == null)
            {
                throw new ArgumentNullException(nameof(productPriceProvider));
            }

            foundProducts = new ObservableCollectionEx<IProductItemSearchModel>();
            Products = products;
            this.productPriceProvider = productPriceProvider;
            this.showWholeList = showWholeList;

            var searchScopes = Services.Config.ProductSearchFilter;
            // A stored filter of None is treated as every scope, so a fresh config still searches.
            if (searchScopes == ProductSearchScopes.None)
            {
                searchScopes = ProductSearchScopes.All;
            }

            // These flags are set last because a flag that changes value runs
            // SearchScopeChangedCallback, which searches Products with the price provider, so both
            // must already be assigned.
            NeedSearchByBarcode = (searchScopes & ProductSearchScopes.Barcode) == ProductSearchScopes.Barcode;
            NeedSearchByFastCode = (searchScopes & ProductSearchScopes.FastCode) == ProductSearchScopes.FastCode;
            NeedSearchByNumber = (searchScopes & ProductSearchScopes.Number) == ProductSearchScopes.Number;

            SelectProductFunc = selectProductFunc;
        }

        /// <summary>
        /// Сбрасывает поиск
        /// </summary>
        public void ResetSearch()
        {
            BarcodeNumpadState.Reset();
            foundProducts.Clear();
        }

        /// <summary>
        /// Обновляет поисковую модель товаров, при корректном изменении видимости поиска.
        /// </summary>
        /// <param name="arg">аргументы изменения DP</param>
        private void OnProductSearchVisibleChanged(DpChangedEventArgs<bool> arg)
        {
            showProductSearchView = arg.NewValue;
            ResetSearch();
        }

        private IProductItemSearchModel CreateFromProduct(SearchMatches<IProductModel> matchedProduct)
        {
            // Only the first match is used as the barcode candidate; this indexes Matches[0], so
            // each result is expected to carry at least one match.
            var matchedText = matchedProduct.Matches[0];
            var product = matchedProduct.Object;
            IContainer productContainer = null;
            BarcodeContainer container = null;
            decimal amount;
            decimal price;
            string formattedView;

            // The barcode path is taken only when barcode search is on and the product has
            // barcodes; otherwise the library's own formatted view is shown with amount 1.
            if (NeedSearchByBarcode && product.BaseProduct.Barcodes.Count > 0)
            {
                string matchedBarcode = matchedText.MatchedValue.ToString();
                // Finds the container whose barcode equals the matched value; SingleOrDefault
                // gives null when none matches (for example, when the first match came from the
                // fast code) and throws if two pairs share that barcode.
                productContainer =
                    product.BaseProduct.Barcodes.Where(pair => pair.First == matchedBarcode)
                        .Select(pair => pair.Second).SingleOrDefault();

                if (productContainer != null)
                {
                    container = new BarcodeContainer(productContainer, matchedBarcode);
                }
                // Uses GetMatchedText instead of FormattedMatchesStringView so the text stops at
                // the barcode match.
                formattedView = GetMatchedText(matchedProduct.Matches);
            }
            else
            {
                formattedView = matchedProduct.FormattedMatchesStringView;
            }

            if (productContainer != null)
            {
                amount = productContainer.Amount;
                // The line price is the unit price times the container amount; for example, a unit
                // price of 50 and a container of 6 gives amount 6 and price 300.
                price = productPriceProvider.GetPrice(product.BaseProduct) * productContainer.Amount;
            }
            else
            {
                amount = 1M;
                price = productPriceProvider.GetPrice(product.BaseProduct);
            }

            return new ProductItemSearchModel(product, formattedView, amount, container, price);
        }

        private static string GetMatchedText(IEnumerable<SearchMatch<IProductModel>> matches)
        {
            if (matches == null)
            {
                return string.Empty;
            }

            var sb = new System.Text.StringBuilder();
            var arrayMatches = matches.ToArray();
            // The key "Barcode" is the property key given to the barcode property in
            // GetSearcherAlgorithm. Without a barcode match, all formatted values are joined with
            // ", ".
            if (!arrayMatches.Any(m => m.SearchPropertyKey == "Barcode"))
            {
                return arrayMatches.Select(m => m.FormattedValue).Join(", ");
            }

            // Appends formatted values in order up to and including the first barcode match, then
            // stops; for matches [fast code, barcode, number] the result is "fast code text,
            // barcode text" and the number text is dropped.
            for (int i = 0; i < arrayMatches.Length; i++)
            {
                if (arrayMatches[i].SearchPropertyKey == "Barcode")
                {
                    sb.Append(arrayMatches[i].FormattedValue);
                    break;
                }

                sb.Append(arrayMatches[i].FormattedValue + ", ");
            }

            return sb.ToString();
        }

        private void SetFoundProducts(IEnumerable<SearchMatches<IProductModel>> matchedProducts, string prefix)
        {
            // With no hits, the list is cleared and the selection dropped; the empty-input and
            // nothing-found paths of PerformSearch rely on this.
            if (!matchedProducts.Any())
            {
                SelectedProduct = null;
                foundProducts.Clear();
                return;
            }

            // The sort key is false when any match value equals the typed prefix exactly and true
            // otherwise, so exact hits and partial hits are separated.
            var matchedProductsColl =
                matchedProducts
                    .BinaryOrderBy(
                    m =>
                    {
                        for (int i = 0; i < m.Matches.Count; i++)
                        {
                            if (Equals(m.Matches[i].MatchedValue, prefix))
                            {
                                return false;
                            }
                        }
                        return true;
                    })
                    .ToList();

            using (foundProducts.InTransaction())
            {
                // The count covers every hit even when the list is cut; for example, 7 hits with
                // showWholeList false gives FoundProductsCount 7 but only 3 items.
                FoundProductsCount = matchedProductsColl.Count;
                foundProducts.Set(showWholeList
                   ? matchedProductsColl.Select(CreateFromProduct)
                   : matchedProductsColl.Take(FewProductsCount).Select(CreateFromProduct));
            }

            // An item is auto-selected only when exactly one is shown; because the cut keeps at
            // least two of two or more hits, this means exactly one hit.
            SelectedProduct = foundProducts.Count == 1 ? foundProducts[0] : null;
        }

        /// <summary>
        /// Выполняет поиск по введённым значениям
        /// </summary>
        /// <param name="prefix">Введенное значение</param>
        internal void PerformSearch(string prefix)
        {
            // The selection is dropped before every search, so a selection from the previous input
            // never survives.
            SelectedProduct = null;
            if (string.IsNullOrEmpty(prefix))
            {
                SearchStatus = ProductSearchStatus.NothingFound;
                // Этот путь выполняется когда очистили поиск. Важно: при этом может быть выделен товар в списке foundProducts
                // Поэтому ожидается что этот сеттер(он обновляет полностью список foundProducts) сбрасывает селекцию
                SetFoundProducts(Enumerable.Empty<SearchMatches<IProductModel>>(), prefix);
                // CanChangeNumpad is set here because this path returns before any hits are
                // listed; UpdateSearch sets it again afterwards from the status.
                CanChangeNumpad = true;
                return;
            }

            // The results are materialized once, so the count checks and the Matches index below
            // don't run the search again.
            var matchedProducts = Search(prefix).ToList();

            if (matchedProducts.Count == 0)
            {
                SearchStatus = ProductSearchStatus.NothingFound;
                // Этот путь выполняется только если в фильтре товаров используются другие данные, чем поиск.
                // В штатном варианте интерфейса товаров этот путь не срабатывает.
                // Так что опираемся что при этих условиях селекция сбрасывается в SetFoundProducts
                SetFoundProducts(Enumerable.Empty<SearchMatches<IProductModel>>(), prefix);
                return;
            }

            // OneProductFound needs one product matched by exactly one property. One product
            // matched by, for example, both fast code and barcode falls through to FewProductsFound.
            if (matchedProducts.Count == 1 && matchedProducts[0].Matches.Count == 1)
            {
                SearchStatus = ProductSearchStatus.OneProductFound;
                SetFoundProducts(matchedProducts, prefix);
                return;
            }

            SetFoundProducts(matchedProducts, prefix);
            // For example, 2 hits gives FewProductsFound and 4 hits gives ManyProductsFound.
            SearchStatus = matchedProducts.Count > FewProductsCount
                ? ProductSearchStatus.ManyProductsFound
                : ProductSearchStatus.FewProductsFound;
        }

        private void BarcodeNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            UpdateSearch();
        }

        private void UpdateSearch()
        {
            // Обновляем конфиг поиска в кэше
            if (SearchScope != Services.Config.ProductSearchFilter)
            {
                // The config is written only when the scope differs. While the constructor sets
                // the flags one by one, each step can store an intermediate scope before the final
                // one.
                Services.Config.ProductSearchFilter = SearchScope;
            }

            // PerformSearch sets SearchStatus, which the next statement reads, so the order
            // matters.
            PerformSearch(BarcodeNumpadState.StringValue);

            // Можем сменить раскладку, только если ничего не нашли или нашли не слишком много товаров и единичные(не сгруппированные)
            CanChangeNumpad = SearchStatus == ProductSearchStatus.FewProductsFound
                              || SearchStatus == ProductSearchStatus.NothingFound;
        }

        private void SearchScopeChangedCallback(DpChangedEventArgs<bool> dependencyPropertyChangedEventArgs)
        {
            // At least one scope must stay on. If this change switched off the last one, it is
            // switched back on later through the dispatcher instead of searching with an empty
            // scope.
            if (!NeedSearchByBarcode && !NeedSearchByFastCode && !NeedSearchByNumber)
            {
                // BeginInvoke queues the write, so the property is not set again while its own
                // change callback is still running; that later write runs this callback again and
                // then searches.
                Dispatcher.BeginInvoke(new Action(() => SetValue(dependencyPropertyChangedEventArgs.Property, true)), Array.Empty<object>());
                return;
            }

            UpdateSearch();
        }

        protected override void DisposeCore()
        {
            // Stores the visibility flag for the next instance and detaches the value handler so
            // that the input model no longer calls into this instance.
            Services.Config.ShowProductSearchView = showProductSearchView;
            BarcodeNumpadState.ValueChanged -= BarcodeNumpadState_ValueChanged;
            base.DisposeCore();
        }

        private SearchAlgorithm<IProductModel> GetSearcherAlgorithm(ProductSearchScopes searchScopes)
        {
            SearchAlgorithm<IProductModel> searcherAlgorithm;
            // One algorithm is built per scope combination and reused; at most the combinations of
            // the three flags get an entry.
            if (searcherAlgorithmsCache.TryGetValue(searchScopes, out searcherAlgorithm))
            {
                return searcherAlgorithm;
            }

            var searchOptions = new SearchAlgorithm<IProductModel>();

            // Fast codes match by prefix, numbers only precisely, and barcodes precisely over
            // digits only; the properties are added in that order.
            if ((searchScopes & ProductSearchScopes.FastCode) > 0)
            {
                searchOptions.AddProperty(
                    o => o.BaseProduct.FastCode,
                    PropertySearchMode.Prefix,
                    Resources.ProductSearchResources.FoundByFastCodeTemplate);
            }

            if ((searchScopes & ProductSearchScopes.Number) > 0)
            {
                searchOptions.AddProperty(
                    o => o.BaseProduct.Num,
                    PropertySearchMode.Precise,
                    Resources.ProductSearchResources.FoundByNumberTemplate);
            }

            if ((searchScopes & ProductSearchScopes.Barcode) > 0)
            {
                // Barcodes are a collection of pairs searched by their First value under the key
                // "Barcode", which GetMatchedText looks for; CreateFromProduct takes the container
                // from Second.
                searchOptions.AddProperty(
                    o => o.BaseProduct.Barcodes,
                    pair => pair.First,
                    "Barcode",
                    PropertySearchMode.Precise | PropertySearchMode.OnlyDigits,
                    Resources.ProductSearchResources.FoundByBarCodeTemplate);
            }

            // Frozen before it is cached, so a shared cached instance is not changed by later
            // callers.
            searchOptions.Freeze();
            
            searcherAlgorithmsCache[searchScopes] = searchOptions;

            return searchOptions;
        }

        /// <summary>
        /// Keyed by the combined scope flags; filled only in GetSearcherAlgorithm.
        /// </summary>
        private readonly Dictionary<ProductSearchScopes, SearchAlgorithm<IProductModel>> searcherAlgorithmsCache =
            new Dictionary<ProductSearchScopes, SearchAlgorithm<IProductModel>>();

        private IEnumerable<SearchMatches<IProductModel>> Search(string value)
        {
            // A new Searcher is created for every call, but the algorithm comes from the cache for
            // the scope as it is now.
            var result = new Searcher<IProductModel>().FilterMatch(Products, GetSearcherAlgorithm(SearchScope), value);
            return result;
        }

        /// <summary>
        /// Искать ли по штрихкоду
        /// </summary>
        public bool NeedSearchByBarcode
        {
            get { return (bool)GetValue(NeedSearchByBarcodeProperty); }
            set { SetValue(NeedSearchByBarcodeProperty, value); }
        }

        /// <summary>
        /// Default false. The constructor sets the real value from config, and every change goes
        /// through SearchScopeChangedCallback.
        /// </summary>
        public static readonly DependencyProperty NeedSearchByBarcodeProperty =
            Register(mo => mo.NeedSearchByBarcode, false, NeedSearchByBarcodeChanged_UpdateCache);

        private static void NeedSearchByBarcodeChanged_UpdateCache(
            ProductSearchModel self,
            DpChangedEventArgs<bool> e)
        {
            self.SearchScopeChangedCallback(e);
        }

        /// <summary>
        /// Искать ли по номеру товара
        /// </summary>
        public bool NeedSearchByNumber
        {
            get { return (bool)GetValue(NeedSearchByNumberProperty); }
            set { SetValue(NeedSearchByNumberProperty, value); }
        }

        /// <summary>
        /// Same change handling as NeedSearchByBarcodeProperty.
        /// </summary>
        public static readonly DependencyProperty NeedSearchByNumberProperty =
            Register(mo => mo.NeedSearchByNumber, false, NeedSearchByNumberChanged_UpdateCache);

        private static void NeedSearchByNumberChanged_UpdateCache(
                    ProductSearchModel self,
                    DpChangedEventArgs<bool> e)
        {
            self.SearchScopeChangedCallback(e);
        }

        /// <summary>
        /// Искать ли по быстрому коду
        /// </summary>
        public bool NeedSearchByFastCode
        {
            get { return (bool)GetValue(NeedSearchByFastCodeProperty); }
            set { SetValue(NeedSearchByFastCodeProperty, value); }
        }

        /// <summary>
        /// Same change handling as NeedSearchByBarcodeProperty.
        /// </summary>
        public static readonly DependencyProperty NeedSearchByFastCodeProperty =
            Register(mo => mo.NeedSearchByFastCode, false, NeedSearchByFastCodeChanged_UpdateCache);

        private static void NeedSearchByFastCodeChanged_UpdateCache(
                    ProductSearchModel self,
                    DpChangedEventArgs<bool> e)
        {
            self.SearchScopeChangedCallback(e);
        }

        /// <summary>
        /// Модель ввода числа с клавиатуры
        /// </summary>
        public IDigitStringValueInputModel BarcodeNumpadState
        {
            get { return (IDigitStringValueInputModel)GetValue(BarcodeNumpadStateProperty); }
            private set { SetValue(BarcodeNumpadStatePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey BarcodeNumpadStatePropertyKey =
            RegisterReadOnly(mo => mo.BarcodeNumpadState);

        /// <summary>
        /// Public read-only view of the input model; only this class sets it, once, in the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty BarcodeNumpadStateProperty = BarcodeNumpadStatePropertyKey.DependencyProperty;

        /// <summary>
        /// Статус поиска
        /// </summary>
        public ProductSearchStatus SearchStatus
        {
            get { return (ProductSearchStatus)GetValue(SearchStatusProperty); }
            private set { SetValue(SearchStatusPropertyKey, value); }
        }

        /// <summary>
        /// NothingFound until the first search.
        /// </summary>
        private static readonly DependencyPropertyKey SearchStatusPropertyKey =
            RegisterReadOnly(mo => mo.SearchStatus, ProductSearchStatus.NothingFound);

        public static readonly DependencyProperty SearchStatusProperty = SearchStatusPropertyKey.DependencyProperty;

        /// <summary>
        /// True when the status is NothingFound or FewProductsFound, false when one or many
        /// products are found.
        /// </summary>
        public bool CanChangeNumpad
        {
            get { return (bool)GetValue(CanChangeNumpadProperty); }
            private set { SetValue(CanChangeNumpadPropertyKey, value); }
        }

        /// <summary>
        /// True by default, so the layout can change before any input.
        /// </summary>
        private static readonly DependencyPropertyKey CanChangeNumpadPropertyKey =
            RegisterReadOnly(mo => mo.CanChangeNumpad, true);

        public static readonly DependencyProperty CanChangeNumpadProperty = CanChangeNumpadPropertyKey.DependencyProperty;

        /// <summary>
        /// Список найденных по коду товаров.
        /// </summary>
        public IReadOnlyObservableCollection<IProductItemSearchModel> FoundProducts
        {
            // Always the read-only view of the same backing list, which searches fill in place.
            get { return foundProducts.ReadOnlyView; }
        }

        public IScrollProxyList ScrollProxyFoundProducts
        {
            get
            {
                // Each read builds a new proxy and registers it for disposal with this model, so
                // every access adds one more.
                return AddDisposable(
                    ScrollProxyList<IProductItemSearchModel>.Create(foundProducts.ReadOnlyView, true));
            }
        }

        /// <summary>
        /// Список отображаемых товаров
        /// </summary>
        public IReadOnlyCollection<IProductModel> Products { get; }

        /// <summary>
        /// Функция определения, нужно ли выбирать найдонный товар и закрывать поиск
        /// </summary>
        public Func<IProductModel, bool> SelectProductFunc { get; }

        /// <summary>
        /// Total number of hits from the last non-empty result, which can be larger than the number
        /// of shown items.
        /// </summary>
        public int FoundProductsCount
        {
            get { return (int)GetValue(FoundProductsCountProperty); }
            private set { SetValue(FoundProductsCountPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey FoundProductsCountPropertyKey =
            RegisterReadOnly(mo => mo.FoundProductsCount);

        public static readonly DependencyProperty FoundProductsCountProperty =
            FoundProductsCountPropertyKey.DependencyProperty;

        public IProductItemSearchModel SelectedProduct
        {
            get { return (IProductItemSearchModel)GetValue(SelectedProductProperty); }
            set { SetValue(SelectedProductProperty, value); }
        }

        /// <summary>
        /// Settable from outside, but every search first clears it and may then set it to the only
        /// hit.
        /// </summary>
        public static readonly DependencyProperty SelectedProductProperty =
            Register(mo => mo.SelectedProduct);

        public bool IsProductSearchVisible
        {
            get { return (bool)GetValue(IsProductSearchVisibleProperty); }
            set { SetValue(IsProductSearchVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsProductSearchVisibleProperty =
            Register(mo => mo.IsProductSearchVisible, false, IsProductSearchVisibleChanged_UpdateCache);

        private static void IsProductSearchVisibleChanged_UpdateCache(
            ProductSearchModel self,
            DpChangedEventArgs<bool> e)
        {
            // A visibility change stores the new value and resets both the typed value and the
            // found list.
            self.OnProductSearchVisibleChanged(e);
        }
    }
}
