/*
 * Filters the menu down to products relevant to the stop list. The constructor snapshots all
 * products and client price categories and builds two caches: which dish, service, prepared and
 * modifier products are in the stop-list menu, and which modifiers those products use.
 * CheckProduct checks non-modifiers live against the product service and looks modifiers up in the
 * usage cache. That cache is never rebuilt, since no refilter is signalled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
    /// <summary>
    /// Фильтр для отображения блюд, включённых в стоп-лист.
    /// </summary>
    internal sealed class StopListProductTreeFilter : BaseProductTreeFilter
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="StopListProductTreeFilter"/>.
        /// </summary>
        internal StopListProductTreeFilter()
        {
            AllProducts = ModelFactoryBase.Instance.AllProducts.GetAllProducts();
            ClientPriceCategories = ModelFactoryBase.Instance.AllPriceCategories.PriceCategories
                .Select(p => p.ClientPriceCategory)
                .ToArray();
            // Must run after both properties are set, because it reads them.
            BuildFullCache();
        }

        public override IObservable<Unit> RefilterNotifications => Observable.Empty<Unit>();

        protected override bool CheckProduct(IProductModel product)
        {
            var baseProduct = product.BaseProduct;

            if (baseProduct.Type == ProductType.PETROL)
                return false;

            // A product without a cooking place still passes if it is cooked with its main dish.
            if (product.CookingPlaceType == null && !baseProduct.CookWithMainDish)
                return false;

            // Modifiers are answered from the usage cache built at construction.
            if (baseProduct.Type == ProductType.MODIFIER)
                return IsModifierInUse(product);

            // Non-modifiers are queried with the current price categories on each call rather than
            // read from stopListCache.
            return ServiceFactory.Instance.Products
                .IsIncludedInStopListMenu(baseProduct, ModelFactoryBase.Instance.AllPriceCategories.PriceCategories.Select(p => p.ClientPriceCategory));
        }

        private bool IsModifierInUse(IProductModel product)
        {
            // The cache holds only true entries, so a missing id means the modifier is unused.
            return modifierUsageCache.TryGetValue(product.Id, out var isModifierInUse) && isModifierInUse;
        }

        private void BuildFullCache()
        {
            // Deleted products and other product types are left out of both caches.
            var relevantProducts = AllProducts
                .Where(p => !p.Deleted && p.BaseProduct.Type.In(
                    ProductType.DISH,
                    ProductType.SERVICE,
                    ProductType.PREPARED,
                    ProductType.MODIFIER))
                .ToArray();

            // Keys are base product ids; ToDictionary throws if two products share one.
            stopListCache = relevantProducts.ToDictionary(
                p => p.BaseProduct.Id,
                p => ServiceFactory.Instance.Products.IsIncludedInStopListMenu(
                    p.BaseProduct,
                    ClientPriceCategories),
                GuidComparer.Default);

            modifierUsageCache = new Dictionary<Guid, bool>(GuidComparer.Default);

            // Only stop-listed products contribute to the modifier usage cache.
            var productsUsedInStopList = relevantProducts.Where(product => stopListCache[product.BaseProduct.Id]);
            foreach (var product in productsUsedInStopList)
            {
                // A stop-listed modifier that is in the menu by default counts as used by itself;
                // any other stop-listed product marks its simple modifiers and every child product
                // of its modifier groups.
                if (product.BaseProduct.Type == ProductType.MODIFIER && product.BaseProduct.IsIncludedInMenuDefault)
                {
                    modifierUsageCache[product.BaseProduct.Id] = true;
                }
                else
                {
                    var (simpleModifiers, groupModifiers) = GetModifiers(product.BaseProduct);
                    foreach (var modifier in simpleModifiers)
                    {
                        modifierUsageCache[modifier.Product.Id] = true;
                    }

                    foreach (var modifierGroup in groupModifiers)
                    {
                        ServiceFactory.Instance.Products.GetChildProducts(modifierGroup.ProductGroup).ForEach(child => modifierUsageCache[child.Id] = true);
                    }
                }
            }
        }

        private (IEnumerable<ISimpleChoiceBinding>, IEnumerable<IGroupChoiceBinding>) GetModifiers(IProduct baseProduct)
        {
            // A modifier schema, when set, replaces the product's own simple and group modifiers.
            var (simpleModifiers, groupModifiers) = baseProduct.ModifierSchema != null
                ? (baseProduct.ModifierSchema.SimpleModifiers, baseProduct.ModifierSchema.GroupModifiers)
                : (baseProduct.SimpleModifiers, baseProduct.GroupModifiers);

            return (simpleModifiers, groupModifiers);
        }

        /// <summary>
        /// Все товары в системе.
        /// </summary>
        private IEnumerable<IProductModel> AllProducts { get; }

        
        /// <summary>
        /// Все ценовые категории.
        /// </summary>
        private IClientPriceCategory[] ClientPriceCategories { get; }

        /// <summary>
        /// КЭШ блюд из стоп-листа.
        /// Ключ - ID продукта, значение - признак того, что продукт включен в стоп-лист.
        /// </summary>
        private Dictionary<Guid, bool> stopListCache;

        /// <summary>
        /// КЭШ модификаторов из стоп-листа.
        /// Ключ - ID продукта, значение - признак того, что модификатор используется для любого блюда из стоп-листа.
        /// </summary>
        private Dictionary<Guid, bool> modifierUsageCache;
    }
}
