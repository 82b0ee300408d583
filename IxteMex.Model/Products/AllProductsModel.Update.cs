/*
 * The constructor connects the model to server and front-side change streams. Product group and
 * product changes are buffered between update-finished signals and paired batch by batch. Each
 * pair is applied in one update transaction, then stop-list state is recomputed and a
 * tree-completed signal is raised. That signal, price-list changes and auto-addition settings
 * changes are merged into productUpdatedObservable, which the menus receive. Other subscriptions
 * refresh stop-list flags, images and allergen flags, and each ends at its first notification
 * after the model is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common;

namespace IxteMex.Model.Products
{
    partial class AllProductsModel
    {
        public AllProductsModel()
        {
            // Raised after every applied batch, so menus learn about a changed tree only once all
            // of its nodes are updated.
            var productTreeUpdateCompletedObservable = new Subject<Unit>();
            // Each Buffer closes whenever ServerEntitiesUpdateFinished fires. Zip pairs the n-th
            // group buffer with the n-th product buffer, and outer products never enter the
            // product buffers. Empty pairs are skipped, and TakeWhile ends the subscription on the
            // first non-empty pair arriving after disposal.
            ServerEntityChanged<IProductGroup>.Observable.Buffer(() => ServerEntitiesUpdateFinished.Observable)
                .Zip(ServerEntityChanged<IProduct>.Observable.Where(e => !e.Entity.IsOuter()).Buffer(() => ServerEntitiesUpdateFinished.Observable),
                     (productGroups, products) => new { ProductGroups = productGroups, Products = products })
                .Where(groupsAndProducts => groupsAndProducts.ProductGroups.Count > 0 || groupsAndProducts.Products.Count > 0)
                .TakeWhile(groupsAndProducts => !IsDisposed)
                .Subscribe(groupsAndProducts =>
                {
                    // Groups are applied before products, all inside one transaction. Each touched
                    // group gets a single children-update scope, which ends when the using block
                    // closes.
                    using (InUpdateTransaction())
                    {
                        groupsAndProducts.ProductGroups.ForEach(OnProductGroupEntityChanged);
                        groupsAndProducts.Products.ForEach(OnProductEntityChanged);
                    }
                    // Runs after the transaction closes, so stop-list flags land on the nodes
                    // created or updated by this batch.
                    SetStopListProperties(Services.StopList.GetStopList());
                    productTreeUpdateCompletedObservable.OnNext(Unit.Default);
                });

            productUpdatedObservable = Observable.Merge(
                productTreeUpdateCompletedObservable,
                from _ in PriceListChanged.GetObservable()
                select Unit.Default,
                from _ in ServerEntityChanged<IAutoAdditionSettings>.Observable
                select Unit.Default);

            root = new ProductGroupModel();
            flattenTree = new Dictionary<Guid, ProductTreeNodeModel>();
            lastStopListProductIds = new HashSet<Guid>();
            lastStockProductIds = new HashSet<Guid>();

            PriceListChanged.GetObservable().TakeWhile(NotDisposed).Subscribe(RefreshProductsOnStopList);
            StopListChanged.GetObservable().TakeWhile(NotDisposed).Subscribe(SetStopListProperties);

            // Throttle collapses a burst of image changes within one second into a single refresh,
            // delivered on the UI dispatcher.
            ProductsImageIdManager.OnImageChanged
                .Throttle(ImagesUpdateDelay, UiDispatcher.DispatcherScheduler)
                .TakeWhile(NotDisposed)
                .Subscribe(ForceUpdateProductsImages);

            ProductAllergenGroupsChanged.GetObservable()
                .TakeWhile(NotDisposed)
                .Subscribe(SetProductAllergenGroupProperties);
        }
    }
}
