/*
 * Keeps a per-order cache of loyalty results for new orders and turns them into card discount
 * items. Updates are queued per order on a TaskCollection; UpdateOrderAction calls the external
 * service, stores the result, and publishes it on LoyaltyChanges. Combos are cached separately by
 * program id and reattached to a clone on each read. Init must run first: it subscribes to
 * settings changes and enables the service once the underlying service reports IsEnabled, and only
 * then are order changes followed. serviceLock guards enabled, disposed and taskStack, while
 * completionSourcesLock guards the pending task sources.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.BraratroCard51.Exceptions;

using Brarovo.Framework.Data.Interfaces;


namespace Brarovo.CashServer.Services.BraratroCard51
{
    internal sealed class BraratroCard51DiscountsCachingService : ServiceBase, IBraratroCard51DiscountsCachingService, IInitable, IDisposable
    {
        private IBraratroCard51Service braratroCard51Service;
        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Guards enabled, disposed, taskStack and the subscriptions; UpdateOrder and OrdersChanged
        /// hold it while queuing work.
        /// </summary>
        private readonly object serviceLock;
        private readonly Subject<Pair<Guid, LoyaltyResult>> loyaltyChanges;
        /// <summary>
        /// Cached results are stored with their combos cleared; the combos live in combosCache,
        /// keyed by program id and shared by all orders, so the latest update for a program sets
        /// them for every order.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, LoyaltyResult> discountsCache;
        private readonly ConcurrentDictionary<Guid, IEnumerable<ComboSpecification>> combosCache;
        private readonly object completionSourcesLock;
        /// <summary>
        /// Holds the pending source per order id, which is the one most recently handed out by
        /// UpdateOrder; entries are removed by TryRemoveCompletionSource once their update
        /// finishes.
        /// </summary>
        private readonly Dictionary<Guid, TaskCompletionSource<LoyaltyResult>> completionSources;

        private IDisposable settingsChangedSubscription;
        private IDisposable orderChangedSubscription;
        private bool disposed;
        private bool enabled;
        private TaskCollection taskStack;
        /// <summary>
        /// A single completed task with a null result, created on first use and handed to every
        /// caller whose update is skipped.
        /// </summary>
        private Task<LoyaltyResult> completedTask;

        public BraratroCard51DiscountsCachingService(IBraratroCard51Service braratroCard51Service, IEntitiesManager entitiesManager,
                                                 IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.braratroCard51Service = braratroCard51Service;
            this.entitiesManager = entitiesManager;

            this.serviceLock = new object();
            this.loyaltyChanges = new Subject<Pair<Guid, LoyaltyResult>>();
            this.discountsCache = new ConcurrentDictionary<Guid, LoyaltyResult>();
            this.combosCache = new ConcurrentDictionary<Guid, IEnumerable<ComboSpecification>>();
            this.completionSourcesLock = new object();
            this.completionSources = new Dictionary<Guid, TaskCompletionSource<LoyaltyResult>>();
        }

        public IObservable<Pair<Guid, LoyaltyResult>> LoyaltyChanges => loyaltyChanges;

        public void Init()
        {
            settingsChangedSubscription = entitiesManager.ServerEntities
                .GetObserverableFor<IBraratroCard51Settings>()
                .Subscribe(_ => BraratroCard51SettingsChanged());

            EnableServiceIfNeeded();
            Log.Info("braratroCard (old) DiscountsService initialized.");
        }

        #region IBraratroCard51DiscountsService Members

        public LoyaltyResult TryGetOrderLoyalty(Guid orderId)
        {
            LoyaltyResult curLoyalty;
            if (!discountsCache.TryGetValue(orderId, out curLoyalty))
                return null;

            // Combos are attached to the clone rather than to the cached instance, so the cached
            // result keeps its cleared combos; a program with no combosCache entry is logged and
            // left without combos.
            var result = (LoyaltyResult)curLoyalty.Clone();
            foreach (LoyaltyProgram program in result.Programs)
            {
                IEnumerable<ComboSpecification> combos = null;
                combosCache.TryGetValue(program.ProgramId, out combos);

                if (combos == null)
                {
                    Log.Error($"Loyalty program with id: {program.ProgramId} has been deleted from the external source.");
                    continue;
                }

                program.UpdateCombos(combos);
            }

            return result;
        }

        public IObservable<LoyaltyResult> GetObservableForOrderLoyaltyChanges(Guid orderId)
        {
            // Fires on each published change for this order and re-reads the cache, so after a
            // failed update that removed the entry the value is null.
            return loyaltyChanges.Where(p => p.First == orderId).Select(p => TryGetOrderLoyalty(p.First));
        }

        public IEnumerable<IBraratroCardDiscountItem> GetDiscountsFor(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            // Read under the lock because EnableServiceIfNeeded and Dispose change these flags
            // under the same lock.
            lock (serviceLock)
            {
                if (!enabled || disposed)
                    return Array.Empty<IBraratroCardDiscountItem>();
            }

            if (order.Status != OrderStatus.NEW)
                return Array.Empty<IBraratroCardDiscountItem>();

            LoyaltyResult loyaltyResult;
            // Empty when nothing is cached for the order yet, for example before its first update
            // has finished.
            return !discountsCache.TryGetValue(order.Id, out loyaltyResult)
                       ? Array.Empty<IBraratroCardDiscountItem>()
                       : CreateNewDiscountItemsFor(order, loyaltyResult);
        }

        public void ClearDiscountCache()
        {
            discountsCache.Clear();
        }

        public async Task UnbindAllCouponsFromOrderAsync(IBaseOrderBuilder order)
        {
            if (order == null) throw new ArgumentNullException("order");
            try
            {
                // On failure the coupons stay on the builder and the exception is rethrown after
                // logging; the list is cleared only after a successful unbind.
                await braratroCard51Service.UnbindAllCouponsFromOrder(order);
            }
            catch (Exception e)
            {
                Log.Warn($"Can't unbind coupons from order {order.ToLogString()}", e);
                throw;
            }
            order.BraratroCard51Info.Coupons.Clear();
        }

        public Task<LoyaltyResult> UpdateOrder(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            lock (serviceLock)
            {
                // Disabled, disposed, or not NEW or NewByGuest: no update is queued and the caller
                // gets the shared null result.
                if (!enabled || disposed || order.Status.NotIn(OrderStatus.NEW, OrderStatus.NewByGuest))
                    return completedTask ?? (completedTask = Task.FromResult<LoyaltyResult>(null));

                // Guest orders skip the cache entirely; the returned task completes with null once
                // UpdateFixedOrder finishes.
                if (order.Status == OrderStatus.NewByGuest)
                    return braratroCard51Service.UpdateFixedOrder(order, true).ContinueWith(_ => (LoyaltyResult)null);

                TaskCompletionSource<LoyaltyResult> completionSource;
                lock (completionSourcesLock)
                {
                    completionSource = new TaskCompletionSource<LoyaltyResult>();

                    TaskCompletionSource<LoyaltyResult> existingCompletionSource;

                    // A second request for an order that still has a pending source chains to it.
                    // For example, calls A then B for the same order: B's source replaces A's in
                    // the dictionary, and when B completes, A is completed with B's result or
                    // exception. TrySet is used because A's own update may already have completed
                    // it.
                    if (completionSources.TryGetValue(order.Id, out existingCompletionSource))
                        completionSource.Task.ContinueWith(t =>
                                                           {
                                                               if (t.Exception != null)
                                                                   existingCompletionSource.TrySetException(t.Exception);
                                                               else
                                                                   existingCompletionSource.TrySetResult(t.Result);
                                                           });

                    completionSources[order.Id] = completionSource;
                }

                // Work is queued under the order id on a collection created with Stack behaviour;
                // the caller waits on the source, not on the queued action.
                taskStack.AddOrUpdate(order.Id, () => UpdateOrderAction(order, completionSource));
                return completionSource.Task;
            }
        }

        /// <summary> 
        /// Привязывает и валидирует купоны к заказу.
        /// Возвращает список объектов, представляющих результат валидации каждого выбранного купона.
        /// Неверные купоны в процессе валидации удаляются из переданного объекта orderBuilder.
        /// </summary> 
        public async Task<IReadOnlyCollection<CouponValidationStatusResult>> BindCouponsToOrderAsync(IBaseOrderBuilder orderBuilder, List<CouponValidationStatusResult> invalidCouponsResult = null)
        {
            // Validation runs on the coupons currently on the builder, and invalid ones are
            // removed before UpdateOrder, so only coupons that passed validation are sent.
            var validationResult = await braratroCard51Service.GetCouponsValidationStatusResults(orderBuilder.ToBaseOrder());
            if (invalidCouponsResult == null)
                invalidCouponsResult = new List<CouponValidationStatusResult>();
            var invalidCoupons = validationResult.Where(c => c.IsValid == false).ToList();
            if (invalidCoupons.Count > 0)
            {
                orderBuilder.BraratroCard51Info.Coupons.RemoveAll(c => invalidCoupons.Any(ic => ic.CouponNumber == c.Number));
            }
            // The same list is passed into each retry, so it gathers the invalid coupons from
            // every pass.
            invalidCouponsResult.AddRange(invalidCoupons);
            try
            {
                var loyaltyResult = await UpdateOrder(orderBuilder.ToBaseOrder());
                if (loyaltyResult == null)
                    return invalidCouponsResult;
                // Coupons still on the builder but missing from the result are reported as
                // invalid. For example, 3 coupons sent and 2 returned gives one extra
                // OtherInvalidReason entry.
                if (loyaltyResult.Coupons.Count != orderBuilder.BraratroCard51Info.Coupons.Count)
                {
                    var invalidCouponsNumberResult = orderBuilder.BraratroCard51Info.Coupons.Select(c => c.Number)
                        .Except(loyaltyResult.Coupons.Select(c => c.Number))
                        .Select(number => new CouponValidationStatusResult(number, false, CouponValidationFaultResult.OtherInvalidReason));
                    invalidCouponsResult.AddRange(invalidCouponsNumberResult);
                }
                // The builder's coupons are replaced by the ones the service returned, carrying
                // their series, number and applied flag.
                orderBuilder.BraratroCard51Info.Coupons.Clear();
                orderBuilder.BraratroCard51Info.Coupons.AddRange(loyaltyResult.Coupons.Select(c => new Card51CouponInfo(c.Series, c.Number, c.Applied)));
            }
            catch (BrarovoException exception) when (IsInvalidCouponException(exception))
            {
                // When the update fails with an invalid-coupon fault, validation runs again on the
                // current builder. Each pass removes the coupons the validator rejects, and the
                // retries continue until an update succeeds, returns null, or fails with another
                // fault.
                return await BindCouponsToOrderAsync(orderBuilder, invalidCouponsResult);
            }
            return invalidCouponsResult;
        }

        public bool IsInvalidCouponException(BrarovoException exception)
        {
            // A non-null exception is required; without an inner BraratroCard51CallerException the
            // answer is false.
            if (exception == null) throw new ArgumentNullException("exception");

            // Only the inner BraratroCard51CallerException with one of these three fault reasons
            // counts as an invalid coupon.
            var card51Exception = exception.InnerException as BraratroCard51CallerException;
            return card51Exception != null &&
                   card51Exception.FaultReason.In(
                            Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason.COUPON_ALREADY_APPLIED,
                            Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason.COUPON_NOT_FOUND,
                            Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason.COUPON_USE_LIMIT_REACHED);
        }

        public async Task<LoyaltyResult> UpdateOrderSilent(IBaseOrder order)
        {
            try
            {
                // Awaiting here turns faults of the queued update into catchable exceptions,
                // including the one forwarded to an older chained source.
                return await UpdateOrder(order);
            }
            catch (Exception exception)
            {
                // Any failure that wraps a BrarovoException gives null. Other exceptions are
                // rethrown.
                if (exception.GetException<BrarovoException>() != null)
                    return null;
                else
                    throw;
            }
        }
        #endregion

        /// <summary>
        /// Runs from taskStack, outside serviceLock; it reads the disposed flag without the lock
        /// and checks it once, before calling the service.
        /// </summary>
        private void UpdateOrderAction(IBaseOrder order, TaskCompletionSource<LoyaltyResult> completionSource)
        {
            if (disposed)
                return;

            LoyaltyResult updateResult;
            try
            {
                // A synchronous call to the external service; its result or failure decides what
                // is cached and published.
                updateResult = braratroCard51Service.UpdateOrder(order);
            }
            catch (Exception exception)
            {
                // The source is removed before it is completed, so the dictionary holds only
                // sources that are still pending.
                TryRemoveCompletionSource(order.Id, completionSource);

                var brarovo = exception as BrarovoException;
                // An invalid-coupon fault keeps the previous cached result so the order's
                // discounts stay as they were; any other failure drops the entry and publishes
                // null for the order.
                if (brarovo == null || !Services.BraratroCard51DiscountsCaching.IsInvalidCouponException(brarovo))
                {
                    LoyaltyResult oldValue;
                    discountsCache.TryRemove(order.Id, out oldValue);

                    loyaltyChanges.OnNext(new Pair<Guid, LoyaltyResult>(order.Id, null));
                }

                completionSource.SetException(exception);
                return;
            }

            // Combos are moved into combosCache before the result is cached and published, so a
            // subscriber that calls TryGetOrderLoyalty in response already finds them.
            foreach (var loyaltyProgram in updateResult.Programs)
            {
                combosCache[loyaltyProgram.ProgramId] = loyaltyProgram.Combos.ToCloneSafeList();
                loyaltyProgram.ClearCombos();
            }

            discountsCache[order.Id] = updateResult;
            loyaltyChanges.OnNext(new Pair<Guid, LoyaltyResult>(order.Id, updateResult));

            TryRemoveCompletionSource(order.Id, completionSource);
            // The caller gets a fresh clone with combos reattached rather than the cached
            // instance.
            completionSource.SetResult(TryGetOrderLoyalty(order.Id));
        }

        private void TryRemoveCompletionSource(Guid orderId, TaskCompletionSource<LoyaltyResult> completionSource)
        {
            lock (completionSourcesLock)
            {
                TaskCompletionSource<LoyaltyResult> existingCompletionSource;
                // Reference equality keeps a newer source, registered by a later UpdateOrder for
                // the same order, from being removed by an older update.
                if (completionSources.TryGetValue(orderId, out existingCompletionSource)
                    && ReferenceEquals(existingCompletionSource, completionSource))
                {
                    completionSources.Remove(orderId);
                }
            }
        }

        private IEnumerable<IBraratroCardDiscountItem> CreateNewDiscountItemsFor(IBaseOrder order, LoyaltyResult loyaltyResult)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (loyaltyResult == null) throw new ArgumentNullException("loyaltyResult");

            // Single throws unless exactly one card discount type is marked as the default, even
            // when every program has a mapping.
            var defaultDiscountType = entitiesManager.ServerEntities.GetAll<ICardDiscountType>(p => p.IsDefaultBraratroCard51()).Single();
            var settings = braratroCard51Service.Settings;
            // Programs with no entry in DiscountsMapping fall under the default type, so several
            // programs can produce one discount item.
            var groupedByDiscounts = loyaltyResult.Programs
                                                  .GroupBy(program => settings.DiscountsMapping.GetOrDefault(program.ProgramId, defaultDiscountType));

            var result = new List<IBraratroCardDiscountItem>();

            foreach (var discountForDisplay in groupedByDiscounts)
            {
                var loyaltyPrograms = discountForDisplay.ToList();

                // Operations from all programs in the group are summed per order item and joined
                // to the order's items including children. Operations for item ids not in the
                // order are dropped by the join. For example, two programs giving 10.004 and 5.003
                // on one item give 15.007 before currency-specific rounding.
                var discountSums = loyaltyPrograms
                    .SelectMany(p => p.OperationsByOrderItems)
                    .GroupBy(o => o.OrderItemId)
                    .Join(
                        order.Items.WithIncludedChildren(),
                        entryDiscounts => entryDiscounts.Key,
                        entry => entry.Id,
                        (entryDiscounts, entry) => new
                            {
                                Entry = entry,
                                Discount = CurrencyHelper.CurrencySpecificMoneyRound(entryDiscounts.Sum(i => i.DiscountSum), false),
                                DiscountAmount = entryDiscounts.Sum(i => i.Amount)
                            })
                    .ToList();

                // A group whose operations match no order item produces no discount item.
                if (discountSums.IsEmpty())
                    continue;

                var discountSumDictionary = discountSums.ToDictionary(x => x.Entry.Id, x => x.Discount);

                // Only items whose discounted amount differs from their own amount are listed. For
                // example, an item with amount 3 where the operations total 2 gives an entry of 2,
                // and an item whose operations total 3 is left out.
                var discountAmountDifferentFromOriginal = discountSums.Where(x => x.DiscountAmount != x.Entry.Amount)
                                                                      .ToDictionary(x => x.Entry.Id, x => x.DiscountAmount);

                var campaigns = new List<IAppliedBraratroCard5Campaign>();
                foreach (var loyaltyProgram in loyaltyPrograms)
                {
                    // Each program becomes one campaign that records the distinct order items it
                    // touched, even when another program in the same group touched the same items.
                    var discountItemIds = loyaltyProgram.OperationsByOrderItems.Select(o => o.OrderItemId).Distinct();
                    campaigns.Add(new AppliedBraratroCard5Campaign(loyaltyProgram.ProgramId, loyaltyProgram.Name, discountItemIds));
                }

                // When no service fee is found for the type, the service-charge argument is null.
                var serviceFee = Services.Discounts.TryGetServiceChargeServiceFee(discountForDisplay.Key, null);
                var newCardDiscount = new BraratroCardDiscountItem(discountForDisplay.Key, discountSumDictionary, discountAmountDifferentFromOriginal,
                                                               campaigns, serviceFee?.DiscountTypeToService[discountForDisplay.Key],
                                                               DiscountSource.Plugin);
                result.Add(newCardDiscount);
            }
            return result;
        }

        private void EnableServiceIfNeeded()
        {
            lock (serviceLock)
            {
                // Activation happens at most once: a later settings change that turns the
                // underlying service off does not disable this one.
                if (enabled || disposed)
                    return;
                if (!braratroCard51Service.IsEnabled)
                    return;

                Log.Info("Service activation.");

                enabled = true;
                // The subscription is made before taskStack exists, which is safe because
                // OrdersChanged takes serviceLock and waits until activation finishes. Only NEW
                // orders pass the filter, so guest orders are not followed here.
                orderChangedSubscription = entitiesManager.FrontEntities
                                                          .GetObserverableFor<IBaseOrderEntity>()
                                                          .Where(o => o.Entity.Status == OrderStatus.NEW)
                                                          .Subscribe(OrdersChanged);
                taskStack = new TaskCollection(GetType().Name, TaskCollectionBehaviour.Stack);

                // Orders that were already NEW before activation get an initial update, since the
                // subscription only reports later changes.
                var activeOrders = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(o => o.Status == OrderStatus.NEW);
                Log.InfoFormat("{0} new orders found.", activeOrders.Count);
                foreach (var order in activeOrders)
                {
                    // Updates are started without awaiting. Their failures that wrap a
                    // BrarovoException are swallowed by UpdateOrderSilent.
                    UpdateOrderSilent(order);
                }

                Log.Info("Service activation finished");
            }
        }

        private void OrdersChanged(EntityChangedEventArgs<IBaseOrderEntity> entityChangedEventArgs)
        {
            lock (serviceLock)
            {
                if (!enabled || disposed)
                    return;
                // Runs under serviceLock; UpdateOrderSilent takes the same lock again inside
                // UpdateOrder, which the reentrant lock allows on the same thread.
                UpdateOrderSilent(entityChangedEventArgs.Entity);
            }
        }

        private void BraratroCard51SettingsChanged()
        {
            // Each settings change retries activation, so the service starts once the underlying
            // service becomes enabled.
            EnableServiceIfNeeded();
        }

        public void Dispose()
        {
            lock (serviceLock)
            {
                // Repeated calls do nothing. The caches and the LoyaltyChanges subject are left as
                // they are; later UpdateOrder calls get the null result because disposed is set.
                if (disposed) return;

                disposed = true;

                if (settingsChangedSubscription != null)
                    settingsChangedSubscription.Dispose();
                if (orderChangedSubscription != null)
                    orderChangedSubscription.Dispose();
                if (taskStack != null)
                    taskStack.Dispose();
            }
        }
    }
}
