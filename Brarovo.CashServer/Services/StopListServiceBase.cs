/*
 * Keeps an in-memory stop list of amounts per product and size. The list is built at construction
 * by summing the non-deleted front balances for each key, and the class serves lookups, snapshots
 * and revision-based change sets from it. Reads and the product-event handler lock on Sync, and
 * derived classes that implement the mutating operations share the same cache. Emitting on
 * StopListChangedSubject pushes a fresh copy of the list to StopListChanged subscribers. Product
 * removal or creation events drop that product's entries through the derived
 * RemoveProductsFromStopList.
 */
using log4net;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Brarovo.CashServer.Services
{
    internal abstract class StopListServiceBase : IStopListServiceInstance, IDisposable
    {
        protected readonly IServiceFactory ServiceFactory;
        protected readonly ILog Log;
        /// <summary>
        /// Cache keyed by product and size that all lookups read. Derived classes keep it current,
        /// and any access must hold Sync.
        /// </summary>
        protected readonly Dictionary<FrontBalancesKey, StopListItem> CalculatedStopListItems;
        protected readonly object Sync = new object();
        /// <summary>
        /// Each value pushed here makes StopListChanged take a GetStopList snapshot, so derived
        /// classes emit after changing the cache.
        /// </summary>
        protected readonly Subject<System.Reactive.Unit> StopListChangedSubject = new Subject<System.Reactive.Unit>();

        protected bool Disposed;

        private readonly IDisposable _productDeletedSubscription;

        public IObservable<IReadOnlyDictionary<FrontBalancesKey, StopListItem>> StopListChanged { get; }
        protected abstract string ServiceName { get; }

        protected StopListServiceBase(ILogFactory logFactory, IServiceFactory serviceFactory)
        {
            ServiceFactory = serviceFactory;

            Log = logFactory.GetLogger(GetType());

            // Publish().RefCount() shares one subscription to the subject among all subscribers.
            // GetStopList therefore runs once per emission, and only while at least one subscriber
            // is attached.
            StopListChanged =
                StopListChangedSubject
                    .Select(_ => GetStopList())
                    .Publish()
                    .RefCount();

            // Needs ServiceFactory assigned first. It is filled before the product subscription
            // starts, so the handler never sees an unset dictionary.
            CalculatedStopListItems = GetCalculatedStopListItems();

            // Created events pass the filter as well as removals of deleted products. Either way,
            // any cached entries with that product id are removed.
            _productDeletedSubscription =
                ServerEntityChanged<IProduct>.Observable
                    .Where(
                        eventArgs =>
                            eventArgs.EventType == EntityEventType.Removed && eventArgs.Entity?.Deleted == true ||
                            eventArgs.EventType == EntityEventType.Created)
                    .Subscribe(OnProductDeleted);
        }

        private void OnProductDeleted(EntityChangedEventArgs<IProduct> entityProduct)
        {
            lock (Sync)
            {
                // Events that arrive after disposal are ignored rather than touching the cache.
                if (Disposed)
                {
                    return;
                }

                // Collects every size entry of the product. For example, keys (P,S) and (P,M) give
                // two tuples, and other products' keys are left untouched.
                var productsToRemove = CalculatedStopListItems
                    .Where(p => p.Key.Product.Id == entityProduct.Entity.Id)
                    .Select(p => (p.Key.Product, p.Key.ProductSize))
                    .ToArray();
                if (productsToRemove.Length == 0)
                {
                    return;
                }

                Log.Info($"Removing {productsToRemove.Length} item(s) from stop list due to product deletion. " +
                         $"Product: '{entityProduct.Entity.Name}' ({entityProduct.Entity.Id})");
                // Runs the derived removal while Sync is still held. Because Monitor locks are
                // reentrant, the derived method may lock Sync again.
                RemoveProductsFromStopList(productsToRemove, true);
            }
        }
        public abstract void ClearStopList(bool generateFrontEvents);
        public abstract void RemoveProductFromStopList(IProduct product, IProductSize productSize, bool generateFrontEvents);
        public abstract void RemoveProductsFromStopList(IReadOnlyList<(IProduct Product, IProductSize ProductSize)> productsWithSizes, bool generateFrontEvents);
        public abstract void SetProductAmount(IProduct product, IProductSize productSize, decimal amount, IUser user, bool generateFrontEvents);
        public abstract void SetProductsAmounts(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal amount)> stopListItems, IUser user, bool generateFrontEvents);
        public abstract void ChangeProductsAmount(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal AmountDifference)> productAndAmountDifferences);
        public abstract void Dispose();

        /// <summary>
        /// Sums Amount per product and size, for example balances 5 and -2 give 3. It keeps the
        /// first OperationInfo among those with the latest Date.
        /// </summary>
        protected Dictionary<FrontBalancesKey, StopListItem> GetCalculatedStopListItems()
        {
            return ServiceFactory.FrontEntities.GetAll<IFrontBalance>()
                .Where(f => !f.Deleted)
                .GroupBy(fb => new FrontBalancesKey(fb.Product, fb.ProductSize))
                .ToDictionary(g => g.Key, g => new StopListItem(
                    g.Sum(fb => fb.Amount),
                    g.Select(fb => fb.OperationInfo).MaxBy(oi => oi?.Date).First()
                ));
        }

        /// <inheritdoc/>
        public ChangedStopListItems GetChangedStopListItems(int revisionFrom)
        {
            // A revisionFrom of zero or less asks for a full state, so deleted balances are
            // reported only for patches.
            var isPatch = revisionFrom > 0;

            // Read outside the lock; only the cache lookups below are synchronized.
            var changedFrontBalances = ServiceFactory.FrontEntities.GetAll<IFrontBalance>(f => f.LocalRevision > revisionFrom);
            // Highest changed revision, or revisionFrom when nothing changed. From 10, changes at
            // 12 and 15 give 15, and no changes give 10.
            var revisionTo = changedFrontBalances.Select(f => f.LocalRevision).DefaultIfEmpty(revisionFrom).Max();

            // Current items are ones that differ from current state
            var changedCurrentItems = new Dictionary<FrontBalancesKey, ChangedStopListItem>();

            // Deleted items are ones that differ from base and become no longer exists in current state
            var changedDeletedItems = new Dictionary<FrontBalancesKey, ChangedStopListItem>();

            lock (Sync)
            {
                foreach (var frontBalance in changedFrontBalances)
                {
                    var key = new FrontBalancesKey(frontBalance.Product, frontBalance.ProductSize);
                    if (frontBalance.Deleted)
                    {
                        // Per key, only the deletion with the highest LocalRevision is kept.
                        if (isPatch &&
                            (!changedDeletedItems.TryGetValue(key, out var item) ||
                             item.Revision < frontBalance.LocalRevision))
                        {
                            changedDeletedItems[key] = new ChangedStopListItem(0, frontBalance.OperationInfo, frontBalance.LocalRevision);
                        }

                        continue;
                    }

                    // The amount comes from the cached total, not from this balance. It is paired
                    // with the newest changed balance's revision, and a key may appear in both
                    // dictionaries.
                    if (CalculatedStopListItems.TryGetValue(key, out var stopListItem))
                    {
                        if (!changedCurrentItems.TryGetValue(key, out var item) ||
                             item.Revision < frontBalance.LocalRevision)
                        {
                            changedCurrentItems[key] = new ChangedStopListItem(
                                stopListItem.Amount,
                                stopListItem.OperationInfo,
                                frontBalance.LocalRevision);
                        }
                    }
                    else
                    {
                        // A changed balance with no cached key is skipped and not reported.
                        Log.Warn($"Uncalculated front balance has been found: {frontBalance.Id}");
                    }
                }
            }
            return new ChangedStopListItems
            {
                CurrentStopListItems = changedCurrentItems,
                DeletedStopListItems = changedDeletedItems,
                RevisionTo = revisionTo,
            };
        }

        /// <summary>
        /// Returns true when the stocked amount is below the requested amount. Keys with no entry
        /// count as not stopped. With a size, the product-wide (product, null) total is checked
        /// before the size entry. For example, a total of 2 with a request of 3 gives true.
        /// </summary>
        public bool IsInStopList(IProduct product, IProductSize productSize, decimal amount)
        {
            lock (Sync)
            {
                if (productSize == null)
                {
                    return CalculatedStopListItems.TryGetValue(new FrontBalancesKey(product, null), out var total)
                        && total.Amount < amount;
                }

                CalculatedStopListItems.TryGetValue(new FrontBalancesKey(product, null), out var productTotalInStock);
                if (productTotalInStock != null && productTotalInStock.Amount < amount)
                {
                    return true;
                }

                CalculatedStopListItems.TryGetValue(new FrontBalancesKey(product, productSize), out var sizeTotalInStock);
                return sizeTotalInStock != null && sizeTotalInStock.Amount < amount;
            }
        }

        /// <inheritdoc />
        /// <remarks>The method totally ignores product sizes.</remarks>
        bool IStopListServiceInstance.IsInStopList(IProduct product)
        {
            lock (Sync)
            {
                // Any cached key with this product id counts, whatever its amount or size.
                return CalculatedStopListItems.Any(pair => pair.Key.Product.Id == product.Id);
            }
        }

        public decimal? GetAmount(IProduct product, IProductSize productSize)
        {
            lock (Sync)
            {
                // Null means no entry, which differs from a stored amount of zero.
                return CalculatedStopListItems.TryGetValue(new FrontBalancesKey(product, productSize), out var productInfo)
                    ? productInfo.Amount
                    : null;
            }
        }

        public Dictionary<FrontBalancesKey, StopListItem> GetStopList()
        {
            lock (Sync)
            {
                // Returns a new dictionary so callers can read it after the lock is released.
                return CalculatedStopListItems
                    .ToDictionary(k => k.Key, k => k.Value);
            }
        }

        public decimal GetItemsCount()
        {
            lock (Sync)
            {
                // The integer count is returned as a decimal.
                return CalculatedStopListItems.Count;
            }
        }

        /// <summary>
        /// Takes no lock of its own, so callers that need consistency with Dispose should hold
        /// Sync.
        /// </summary>
        protected void EnsureNotDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(ServiceName);
            }
        }
    }
}
