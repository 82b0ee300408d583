/*
 * Keeps a flat dictionary from entity id to product and product group models, with root as the
 * parent of top-level entries. Nodes are created lazily on lookup or in bulk by Update, and
 * missing parent groups are always created before the node itself. Stop-list amounts, stock batch
 * expiration text and allergen flags are projected onto these nodes. The model remembers which ids
 * it last flagged so that it can reset them when they drop out. Update transactions gather one
 * children-update scope per touched group, ending them together. The menu factory methods compose
 * fast, hierarchical, loyalty and quick payment models, and pass each menu
 * productUpdatedObservable plus its own expiration tracking handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IxteMex.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;
using IxteMex.Localization.Resources;
using IxteMex.Model.DynamicRegion;
using IxteMex.Model.LoyaltyActionsMenu;
using IxteMex.Model.Products.Menus;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using IxteMex.Model.Products.Menus.SectionProviders;
using IxteMex.Model.QuickPayment;

namespace IxteMex.Model.Products
{
    internal sealed partial class AllProductsModel : DisposableModelBase<AllProductsModel>, IAllProductsModel
    {
        /// <summary>
        /// Quiet period before a burst of image changes triggers one image refresh of every node.
        /// </summary>
        private static readonly TimeSpan ImagesUpdateDelay = TimeSpan.FromSeconds(1);

        private readonly ProductGroupModel root;
        /// <summary>
        /// Holds both groups and products keyed by entity id. Existing nodes are never removed
        /// here, so deleted entities can remain with Deleted set.
        /// </summary>
        private readonly Dictionary<Guid, ProductTreeNodeModel> flattenTree;
        /// <summary>
        /// Merged signal of tree updates, price-list changes and auto-addition settings changes,
        /// shared by every menu this model creates.
        /// </summary>
        private readonly IObservable<Unit> productUpdatedObservable;

        /// <summary>
        /// Products currently flagged IsInStopList by SetStopListProperties; the next call resets
        /// those that are no longer listed.
        /// </summary>
        private HashSet<Guid> lastStopListProductIds;

        /// <summary>
        /// Products that last received expiration text; SetBatchesExpirationInfo clears those
        /// missing from the next result.
        /// </summary>
        private HashSet<Guid> lastStockProductIds;

        /// <summary>
        /// Returns null both for unknown ids and for nodes marked Deleted.
        /// </summary>
        public IProductTreeNodeModel GetNotDeletedProductTreeNode(Guid productTreeNodeId)
        {
            ProductTreeNodeModel node;
            return
                flattenTree.TryGetValue(productTreeNodeId, out node) && !node.Deleted
                    ? node
                    : null;
        }

        /// <summary>
        /// Builds the group model, with any missing ancestors, when it is not known yet. If the id
        /// belongs to a product node, the cast throws InvalidCastException.
        /// </summary>
        public IProductGroupModel GetProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            ProductTreeNodeModel result;
            if (flattenTree.TryGetValue(productGroup.Id, out result))
                return (IProductGroupModel)result;

            CreateProductGroupModel(productGroup);
            return (IProductGroupModel)flattenTree[productGroup.Id];
        }

        /// <summary>
        /// Returns null when the id is unknown or deleted. It throws only when the id is known but
        /// belongs to a group.
        /// </summary>
        public IProductModel GetNotDeletedProduct(Guid productId)
        {
            var node = GetNotDeletedProductTreeNode(productId);
            if (node == null)
                return null;

            var product = node as ProductModel;
            if (product == null)
                throw new ArgumentOutOfRangeException("productId", productId, "productId not a valid product identifier");

            return product.Deleted ? null : product;
        }

        /// <summary>
        /// Unlike GetNotDeletedProduct, this builds the model on demand from the server entity
        /// without checking Deleted. It rejects outer products and group ids.
        /// </summary>
        public IProductModel GetProduct(Guid productId)
        {
            ProductTreeNodeModel result;
            if (flattenTree.TryGetValue(productId, out result))
            {
                var product = result as ProductModel;
                return product ?? throw new ArgumentOutOfRangeException("productId", productId, "productId not a valid product identifier");
            }

            var serverProduct = Services.ServerEntities.Get<IProduct>(productId);
            if (serverProduct.IsOuter())
                throw new ArgumentException($"Cannot create product model for product with id '{productId}' because this product is outer", "productId");
            CreateProductModel(serverProduct);
            return (IProductModel)flattenTree[productId];
        }

        /// <summary>
        /// Includes deleted product models that are still in the dictionary.
        /// </summary>
        public IEnumerable<IProductModel> GetAllProducts()
        {
            return flattenTree.Values.OfType<IProductModel>();
        }

        /// <summary>
        /// Each call adds one reference to the shared expiration pipeline, and the caller must
        /// dispose the result to release it.
        /// </summary>
        public IDisposable TrackProductBatchesExpirationInfo()
        {
            return ProductBatchesExpirationInfoProvider.Start(this);
        }

        /// <summary>
        /// Must run on the main thread. Group models are created only when missing, but every
        /// non-outer product gets a fresh ProductModel that replaces any existing one in
        /// flattenTree. Stop-list cleanup and reapplication run after the transaction has closed.
        /// </summary>
        public void Update()
        {
            var dispatcher = DiHelper.Container.Resolve<IMainThreadDispatcher>();
            dispatcher.VerifyAccess();

            using (InUpdateTransaction())
            {
                Services.ServerEntities.GetAllNotDeleted<IProductGroup>().ToList().ForEach(EnsureProductGroup);
                Services.ServerEntities.GetAllNotDeleted<IProduct>().Where(product => !product.IsOuter()).ToList().ForEach(CreateProductModel);
            }
            RemoveDeletedItemsFromStopList();
            SetStopListProperties(Services.StopList.GetStopList());
        }

        private void RemoveDeletedItemsFromStopList()
        {
            // Collects product and size pairs for stop-list entries whose product is deleted, so
            // they can be removed in one call.
            var deletedProductsInStopList = (from pair in Services.StopList.GetStopList()
                                             where pair.Key.Product.Deleted
                                             select (pair.Key.Product, pair.Key.ProductSize)).ToArray();
            if (deletedProductsInStopList.Any())
            {
                Log.Info($"Removing {deletedProductsInStopList.Length} deleted product(s) from stop list on products update.");
                Services.StopList.RemoveProductsFromStopList(deletedProductsInStopList);
            }
        }

        private void EnsureProductGroup(IProductGroup productGroup)
        {
            // A null parent means the entity sits directly under root, so nothing has to be
            // created.
            if (productGroup == null || flattenTree.ContainsKey(productGroup.Id))
                return;

            CreateProductGroupModel(productGroup);
        }

        private void CreateProductModel(IProduct product)
        {
            // The parent chain is created first, then the node is registered in flattenTree before
            // its own Update runs.
            EnsureProductGroup(product.Parent);
            var productModel = new ProductModel(product);
            flattenTree[product.Id] = productModel;
            productModel.Update(this);
        }

        private void CreateProductGroupModel(IProductGroup productGroup)
        {
            EnsureProductGroup(productGroup.Parent);
            var productGroupModel = new ProductGroupModel(productGroup);
            flattenTree[productGroup.Id] = productGroupModel;
            productGroupModel.Update(this);
        }

        /// <summary>
        /// A Removed event throws InvalidOperationException. For a known node, the parent is
        /// ensured and the node re-reads its entity, which also covers an entity marked deleted. An
        /// unknown node is created only when its entity is not deleted.
        /// </summary>
        private void CreateOrUpdateProductTreeNodeModel<T>(T productTreeNode, EntityEventType eventType, Action<T> createViewModelAction) where T : class, IProductTreeEntity
        {
            if (eventType == EntityEventType.Removed)
                throw new InvalidOperationException();

            ProductTreeNodeModel productTreeNodeModel;
            if (flattenTree.TryGetValue(productTreeNode.Id, out productTreeNodeModel))
            {
                EnsureProductGroup(productTreeNode.Parent);
                productTreeNodeModel.Update(this);
            }
            else
            {
                if (!productTreeNode.Deleted)
                    createViewModelAction(productTreeNode);
            }
        }

        /// <summary>
        /// Top-level entities resolve to root. Otherwise the parent group model is created if
        /// missing and returned from flattenTree.
        /// </summary>
        [NotNull] internal ProductGroupModel GetParentProductGroup([NotNull] IProductTreeEntity productTreeEntry)
        {
            var parent = productTreeEntry.Parent;
            if (parent == null)
                return root;
            EnsureProductGroup(parent);
            return (ProductGroupModel)flattenTree[parent.Id];
        }

        /// <summary>
        /// Negative stop-list amounts are clamped to 0. Entries without a size flag the product
        /// directly, and ids not found in flattenTree are dropped from the new set. Sized entries
        /// flag a product only when it has no whole-product entry and every available, non-disabled
        /// size is listed; the shown amount is the largest of those sizes. For example, with sizes
        /// S, M and L available, entries S=0 and M=2 leave the product unflagged. Adding L=1 flags
        /// it with amount 2.
        /// </summary>
        private void SetStopListProperties(IReadOnlyDictionary<FrontBalancesKey, StopListItem> stopList)
        {
            var productStopLists = new Dictionary<Guid, decimal>();
            var productSizeStopLists = new Dictionary<Guid, Dictionary<IProductSize, decimal>>();
            foreach (var pair in stopList)
            {
                var productId = pair.Key.Product.Id;
                var amount = Math.Max(0, pair.Value.Amount);
                if (pair.Key.ProductSize == null)
                {
                    productStopLists[productId] = amount;
                }
                else
                {
                    Dictionary<IProductSize, decimal> productSizesRemainders;
                    if (!productSizeStopLists.TryGetValue(productId, out productSizesRemainders))
                        productSizeStopLists[productId] = productSizesRemainders = new Dictionary<IProductSize, decimal>();
                    productSizesRemainders[pair.Key.ProductSize] = amount;
                }
            }
            var newStopListProductIds = new HashSet<Guid>(productStopLists.Keys);
            // Only products that were flagged last time and have no whole-product entry now are
            // reset. A product still fully stopped by sizes is re-flagged further down in this
            // method.
            var productIdsToResetStopListState = lastStopListProductIds.Except(newStopListProductIds).ToList();
            GetProductsByIds(productIdsToResetStopListState).ForEach(p => p.IsInStopList = false);
            foreach (var pair in productStopLists)
            {
                var productId = pair.Key;
                var amount = pair.Value;
                ProductTreeNodeModel productTreeNodeModel;
                if (flattenTree.TryGetValue(productId, out productTreeNodeModel))
                {
                    ((ProductModel)productTreeNodeModel).UpdateStopList(true, amount);
                }
                else
                {
                    newStopListProductIds.Remove(productId); // Сервер прислал некорректную информацию
                }
            }
            foreach (var pair in productSizeStopLists)
            {
                var productId = pair.Key;
                var sizes = pair.Value;
                ProductTreeNodeModel productTreeNodeModel;
                if (!newStopListProductIds.Contains(productId) &&
                    flattenTree.TryGetValue(productId, out productTreeNodeModel))
                {
                    var product = (ProductModel)productTreeNodeModel;
                    var scale = ServiceFactory.Instance.Products.GetProductScale(product.BaseProduct);
                    var availableSizes = scale?.GetAvailableSizes(product.BaseProduct.DisabledSizes) ?? Array.Empty<IProductSize>();

                    if (availableSizes.Count > 0 && availableSizes.All(sizes.ContainsKey))
                    {
                        product.UpdateStopList(true, sizes.Max(pair2 => pair2.Value));
                        newStopListProductIds.Add(productId);
                    }
                }
            }
            lastStopListProductIds = newStopListProductIds;
        }

        /// <summary>
        /// Called on the UI dispatcher by the expiration pipeline, including with an empty
        /// collection when it stops.
        /// </summary>
        private void SetBatchesExpirationInfo(IReadOnlyCollection<(IProduct product, string text, TimeSpan? timeToExpire)> info)
        {
            var newStockProductIds = new HashSet<Guid>(from productWithInfo in info
                                                       select productWithInfo.product.Id);
            // lastStockProductIds is narrowed in place to the ids that dropped out, whose text is
            // then cleared before the set is replaced.
            lastStockProductIds.ExceptWith(newStockProductIds);
            GetProductsByIds(lastStockProductIds).ForEach(product => product.StockBatchesExpirationInfo = null);
            foreach (var (product, text, timeToExpire) in info)
            {
                if (flattenTree.TryGetValue(product.Id, out var productTreeNodeModel))
                {
                    var productModel = (ProductModel)productTreeNodeModel;
                    productModel.StockBatchesExpirationInfo = text;
                    productModel.StockBatchesExpirationTime = timeToExpire;
                }
                else
                {
                    // Products without a node are not remembered, so they are not cleared later.
                    newStockProductIds.Remove(product.Id); // Сервер прислал некорректную информацию
                }
            }
            lastStockProductIds = newStockProductIds;
        }

        private IEnumerable<ProductModel> GetProductsByIds(IEnumerable<Guid> ids)
        {
            // Ids without a node are skipped. An id that maps to a group node makes the cast
            // throw.
            return ids.Select(key => flattenTree.GetOrDefault(key))
                      .Where(m => m != null)
                      .Cast<ProductModel>();
        }

        /// <summary>
        /// Only the listed ids change; unknown ids are ignored and other products keep their flag.
        /// </summary>
        private void SetProductAllergenGroupProperties(IDictionary<Guid, bool> productAllergenGroups)
        {
            foreach (var productAllergenGroup in productAllergenGroups)
            {
                if (flattenTree.TryGetValue(productAllergenGroup.Key, out var productTreeNodeModel))
                    ((ProductModel)productTreeNodeModel).HasAllergenGroups = productAllergenGroup.Value;
            }
        }

        /// <summary>
        /// Gathers one BeginChildrenUpdate scope per group touched while the transaction is open.
        /// Disposing the transaction ends all of those scopes.
        /// </summary>
        private sealed class Transaction : IDisposable
        {
            private Transaction()
            {
            }

            public static Transaction Create()
            {
                return new Transaction();
            }

            internal void Register(ProductGroupModel productGroup)
            {
                // Registering the same group again keeps its first scope, so each group's children
                // update ends exactly once.
                if (!productGroupsTransactions.ContainsKey(productGroup))
                    productGroupsTransactions.Add(productGroup, productGroup.BeginChildrenUpdate());
            }

            public void Dispose()
            {
                productGroupsTransactions.Values.ForEach(transaction => transaction.Dispose());
            }

            private readonly Dictionary<ProductGroupModel, IDisposable> productGroupsTransactions = new Dictionary<ProductGroupModel, IDisposable>();
        }

        private Transaction currentTransaction;

        /// <summary>
        /// Disposing the returned handle ends every registered group scope and clears the field.
        /// Child changes made after that are no longer gathered.
        /// </summary>
        private IDisposable InUpdateTransaction()
        {
            currentTransaction = Transaction.Create();
            return Disposable.Create(
                () =>
                {
                    currentTransaction.Dispose();
                    currentTransaction = null;
                });
        }

        /// <summary>
        /// Group models call this before changing their children. Outside a transaction it does
        /// nothing, so those changes are not batched.
        /// </summary>
        internal void BeforeChildrenChange([NotNull] ProductGroupModel productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            if (currentTransaction == null)
                return;

            currentTransaction.Register(productGroup);
        }

        internal IDynamicRegionModel CreateDynamicRegionModel(
            [NotNull] IProductTreeFilter filter,
            [NotNull] IProductPriceProvider productPriceProvider,
            ILoyaltyModel loyaltyModel = null)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");
            if (productPriceProvider == null)
                throw new ArgumentNullException("productPriceProvider");

            return new DynamicRegionModel(
                CreateHierarchicalMenu(filter, productPriceProvider),
                filter,
                loyaltyModel);
        }

        /// <summary>
        /// The menu receives its own tracking handle, which holds one reference to the shared
        /// expiration pipeline.
        /// </summary>
        private HierarchicalMenuModel CreateHierarchicalMenu(
            [NotNull] IProductTreeFilter filter,
            [NotNull] IProductPriceProvider productPriceProvider)
        {
            return new HierarchicalMenuModel(root, filter, productPriceProvider, productUpdatedObservable, TrackProductBatchesExpirationInfo());
        }

        /// <summary>
        /// Delivery orders get no quick payment panel.
        /// </summary>
        private IQuickPaymentModel CreateQuickPaymentPanel(IOrderModel order)
        {
            return order.IsDeliveryOrder ? null : new QuickPaymentModel(order);
        }

        private static ILoyaltyModel CreateLoyalty(IProductPriceProvider productPriceProvider, IOrderModel order)
        {
            return new LoyaltyModel(productPriceProvider, order);
        }

        public ILoyaltyActionsMenuModel CreateLoyaltyActionsMenu(IProductPriceProvider productPriceProvider, IClientPriceCategory priceCategory = null)
        {
            return new LoyaltyActionsMenuModel(productPriceProvider, productUpdatedObservable, TrackProductBatchesExpirationInfo(), priceCategory);
        }

        public IComboMenuModel CreateLoyaltyActionsComboMenu(IProductPriceProvider productPriceProvider, IClientPriceCategory priceCategory = null)
        {
            return new ComboMenuModel(productPriceProvider, productUpdatedObservable, TrackProductBatchesExpirationInfo(), priceCategory);
        }

        private FastMenuModel CreateFastMenu(
            [NotNull] ISectionProvider sectionProvider,
            [NotNull] IProductTreeFilter filter,
            [NotNull] IProductPriceProvider productPriceProvider)
        {
            return new FastMenuModel(sectionProvider, filter, productPriceProvider, productUpdatedObservable, TrackProductBatchesExpirationInfo());
        }

        internal IMenuModel CreateMenuForOrderEdit([NotNull] IOrderModel order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return CreateMenuForOrderEditCommon(order, ModelFactory.GetProductPriceProvider(order), new OrderProductTreeFilter(order));
        }

        internal IMenuModel CreateMenuForDeliveryOrderEdit([NotNull] IDeliveryModel delivery)
        {
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (delivery.Order == null)
                throw new ArgumentNullException("Order");

            return CreateMenuForOrderEditCommon(delivery.Order, ModelFactory.GetDeliveryOrderProductPriceProvider(delivery), new DeliveryOrderProductTreeFilter(delivery));
        }


        private IMenuModel CreateMenuForOrderEditCommon(
            [NotNull] IOrderModel order,
            [NotNull] IProductPriceProvider productPriceProvider,
            [NotNull] BaseProductTreeFilter productTreeFilter)
        {
            var fastMenu = CreateFastMenu(
                new OrderSectionProvider(order),
                productTreeFilter,
                productPriceProvider);
            // A loyalty model is built only when the card service is active for this order or some
            // non-deleted combo definition exists. Otherwise the dynamic region gets null.
            var loyalty = Services.BraratroCard51.IsActiveForOrder(order.Builder) ||
                          Services.ServerEntities.GetAllNotDeleted<IComboDefinition>().Any()
                ? CreateLoyalty(productPriceProvider, order)
                : null;
            var dynamicRegion = CreateDynamicRegionModel(productTreeFilter, productPriceProvider, loyalty);
            var quickPayment = CreateQuickPaymentPanel(order);

            return new MenuModel(fastMenu, dynamicRegion, quickPayment);
        }

        /// <summary>
        /// The barcode, document and return menus use a plain price provider, hide stop-list info
        /// in the hierarchical menu, and have no quick payment panel. They differ only in their
        /// filter and section provider.
        /// </summary>
        internal IMenuModel CreateMenuForBarcodeEditor([NotNull] IBarcodeModel barcodeModel)
        {
            if (barcodeModel == null)
                throw new ArgumentNullException("barcodeModel");

            var productTreeFilter = new BarcodeProductTreeFilter(barcodeModel);
            var productPriceProvider = ModelFactory.GetProductPriceProvider();
            var dynamicRegionModel = CreateDynamicRegionModel(
                productTreeFilter, productPriceProvider);
            dynamicRegionModel.HierarchicalMenu.ShowStopListInfo = false;
            return new MenuModel(
                CreateFastMenu(new BarcodeSectionProvider(barcodeModel), productTreeFilter, productPriceProvider),
                dynamicRegionModel,
                null);
        }

        internal IMenuModel CreateMenuForDocumentEditor([NotNull]IDocumentEditModel documentEdit)
        {
            if (documentEdit == null)
                throw new ArgumentNullException(nameof(documentEdit));

            var productTreeFilter = new DocumentProductTreeFilter(documentEdit);
            var productPriceProvider = ModelFactory.GetProductPriceProvider();
            var dynamicRegionModel = CreateDynamicRegionModel(
                productTreeFilter, productPriceProvider);
            dynamicRegionModel.HierarchicalMenu.ShowStopListInfo = false;
            return new MenuModel(
                CreateFastMenu(new DocumentSectionProvider(documentEdit.Document), productTreeFilter, productPriceProvider),
                dynamicRegionModel,
                null);
        }

        /// <summary>
        /// Same layout as the barcode and document editors, built on the return-products filter and
        /// section provider.
        /// </summary>
        internal IMenuModel CreateMenuReturnProducts(IReturnProductsModel model)
        {
            var productTreeFilter = new ReturnProductsTreeFilter(model);
            var productPriceProvider = ModelFactory.GetProductPriceProvider();
            var dynamicRegionModel = CreateDynamicRegionModel(
                productTreeFilter, productPriceProvider);
            dynamicRegionModel.HierarchicalMenu.ShowStopListInfo = false;
            return new MenuModel(
                CreateFastMenu(new ReturnProductsSectionProvider(model), productTreeFilter, productPriceProvider),
                dynamicRegionModel,
                null);
        }

        private void OnProductGroupEntityChanged(EntityChangedEventArgs<IProductGroup> e)
        {
            CreateOrUpdateProductTreeNodeModel(e.Entity, e.EventType, CreateProductGroupModel);
        }

        private void OnProductEntityChanged(EntityChangedEventArgs<IProduct> e)
        {
            CreateOrUpdateProductTreeNodeModel(e.Entity, e.EventType, CreateProductModel);
        }

        /// <summary>
        /// The NotDisposed overloads match each stream's element type, so they can be passed as
        /// method groups to TakeWhile. Each ends its subscription on the first notification after
        /// disposal.
        /// </summary>
        private bool NotDisposed(IReadOnlyDictionary<FrontBalancesKey, StopListItem> stopList) => !IsDisposed;

        private bool NotDisposed(IReadOnlyCollection<PriceListItemKey> products) => !IsDisposed;

        /// <summary>
        /// The price list content is not used; any price-list change simply reapplies the current
        /// stop list.
        /// </summary>
        private void RefreshProductsOnStopList(IReadOnlyCollection<PriceListItemKey> products)
        {
            SetStopListProperties(Services.StopList.GetStopList());
        }

        private bool NotDisposed(Guid imageId) => !IsDisposed;

        /// <summary>
        /// The image id is ignored, and every node in flattenTree refreshes its image.
        /// </summary>
        private void ForceUpdateProductsImages(Guid imageId)
        {
            flattenTree.Values.ForEach(x => x.UpdateImage());
        }

        private bool NotDisposed(IDictionary<Guid, bool> productAllergenGroups) => !IsDisposed;
    }
}
