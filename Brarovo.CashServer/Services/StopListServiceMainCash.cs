/*
 * Keeps the main cash server's stop list as an in-memory map of product and size keys to amounts,
 * backed by persisted front balance records. Each edit runs under the shared Sync lock and changes
 * the map. It then saves or soft-deletes front balances, optionally raises front events, queues
 * setter commands through the update tasks queue manager and signals StopListChangedSubject.
 * Incoming updates go through Update, which lets the first applicable strategy apply them, records
 * the new revision and rebuilds the map. A background task started in the constructor purges front
 * balances soft-deleted more than a day ago, and Dispose stops it before completing the change
 * stream.
 */
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Exceptions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.OutputData;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontEvents;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using OperationInfo = Brarovo.CashServer.Data.OperationInfo;
using StopListItem = Brarovo.CashServer.Services.Data.StopListItem;
using FrontBalancesKey = Brarovo.CashServer.Services.Data.FrontBalancesKey;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Every public edit takes Sync and checks disposal before touching the map, the front entities
    /// or the update queue.
    /// </summary>
    internal sealed class StopListServiceMainCash : StopListServiceBase, IStopListServiceMainCash
    {
        #region constants

        /// <summary>
        /// Pause between cleanup passes; the first pass runs at once because the delay comes after
        /// it.
        /// </summary>
        private readonly TimeSpan cleanupDelay = TimeSpan.FromHours(1);

        /// <summary>
        /// How long a soft-deleted front balance is kept before a cleanup pass removes it; with an
        /// hour between passes a record can survive up to about 25 hours after deletion.
        /// </summary>
        private readonly TimeSpan deletedItemsStalePeriod = TimeSpan.FromDays(1);

        #endregion

        #region Fields
        /// <summary>
        /// Cancelled by Dispose to end the cleanup loop, and disposed only after cleanupTask has
        /// finished.
        /// </summary>
        private readonly CancellationTokenSource cleanupCts;
        /// <summary>
        /// The running cleanup loop; Dispose waits on it outside the lock.
        /// </summary>
        private readonly Task cleanupTask;

        /// <summary>
        /// Storage behind the entities manager, used to read and persist the stop list revision.
        /// </summary>
        private readonly EntitiesStorage storage;

        /// <summary>
        /// Checked in enumeration order by Update; only the first whose IsApplicable returns true
        /// is executed.
        /// </summary>
        private readonly IEnumerable<IStopListUpdateStrategy> stopListUpdateStrategies;
        #endregion

        #region Properties

        protected override string ServiceName { get { return typeof(StopListServiceMainCash).Name; } }

        /// <summary>
        /// Last applied revision, or -1 when the storage holds no entities version; Update
        /// overwrites it with each DTO's RevisionTo.
        /// </summary>
        public int StopListRevision { get; private set; }

        /// <summary>
        /// Supplies the stop list group whose id is attached to every queued setter; when GetGroup
        /// returns null, a null group id is sent.
        /// </summary>
        private readonly IStopListCommonService stopListCommonService;

        #endregion

        #region Constructors

        public StopListServiceMainCash(
            ILogFactory logFactory,
            IServiceFactory serviceFactory,
            IEnumerable<IStopListUpdateStrategy> stopListUpdateStrategies,
            IStopListCommonService stopListCommonService)
            : base(logFactory, serviceFactory)
        {
            // The cast requires the factory's entities manager to be an EntitiesManager; any other
            // implementation throws InvalidCastException here.
            storage = ((EntitiesManager)ServiceFactory.EntitiesManager).Storage;

            var entitiesVersion = storage.GetEntitiesVersion();
            StopListRevision = entitiesVersion?.StopListRevision ?? -1;

            cleanupCts = new CancellationTokenSource();
            // Started before the remaining fields are assigned; the loop uses only Sync, the front
            // entities and the log.
            cleanupTask = Task.Run(() => CleanupDeletedItems(cleanupCts.Token));

            this.stopListUpdateStrategies = stopListUpdateStrategies;
            this.stopListCommonService = stopListCommonService;

            // Logs both shift-related clear settings at startup; nothing else in this class reads
            // them.
            Log.Info(
                $"{nameof(serviceFactory.Config.CashServerConfig.ClearStopListOnOpeningCashRegisterShifts)} state: " +
                $"{serviceFactory.Config.CashServerConfig.ClearStopListOnOpeningCashRegisterShifts}");
            Log.Info(
                $"{nameof(serviceFactory.Config.CashServerConfig.ClearStopListOnClosingCashRegisterShifts)} state: " +
                $"{serviceFactory.Config.CashServerConfig.ClearStopListOnClosingCashRegisterShifts}");
        }

        #endregion

        #region Maintenance

        /// <summary>
        /// Runs until cancelled: each pass holds Sync so it cannot interleave with edits,
        /// physically deletes balances marked deleted before now minus a day, then waits an hour.
        /// </summary>
        private async Task CleanupDeletedItems(CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    lock (Sync)
                    {
                        // Local time; a pass at 12:00 removes only records whose DeletionDateTime
                        // is before 12:00 of the previous day.
                        var maxAliveDateTime = DateTime.Now - deletedItemsStalePeriod;
                        var deletedItems = ServiceFactory.FrontEntities.GetAll<IFrontBalance>(
                            f => f.Deleted && f.DeletionDateTime < maxAliveDateTime);

                        // Skips the delete call when nothing is stale.
                        if (deletedItems.Count > 0)
                        {
                            ServiceFactory.FrontEntities.Delete(deletedItems);
                        }
                    }
                    // Awaited outside the lock so edits can run during the wait; cancellation
                    // makes it throw OperationCanceledException, which ends the loop quietly.
                    await Task.Delay(cleanupDelay, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Any other failure is logged and the loop is not restarted, so no further cleanup
                // runs for the life of this instance.
                Log.Error(e);
            }
        }

        #endregion

        #region Public methods

        #region Stop List editing

        /// <inheritdoc />
        public override void ClearStopList(Boolean generateFrontEvents)
        {
            lock (Sync)
            {
                EnsureNotDisposed();

                // An empty map means nothing is touched, even if persisted balances still exist.
                if (CalculatedStopListItems.Count == 0)
                {
                    return;
                }

                // Soft-deletes every live balance; the records stay for the stale period until a
                // cleanup pass removes them.
                var deletedItems = ServiceFactory.FrontEntities.GetAll<IFrontBalance>(f => !f.Deleted);
                // With no live balances the in-memory items are left as they are and no command is
                // queued.
                if (deletedItems.Count == 0)
                {
                    return;
                }

                deletedItems.ForEach(f => f.MarkAsDeleted());
                ServiceFactory.FrontEntities.Save(deletedItems);

                if (generateFrontEvents)
                {
                    // Raised before Clear because the keys are read from the map.
                    FrontEventsHelper.StopListItemsRemoved(CalculatedStopListItems.Keys);
                }

                // The count is logged before the map is emptied.
                Log.Info($"Stop list cleared. Items removed: {CalculatedStopListItems.Count}");
                CalculatedStopListItems.Clear();

                // A single delete-by-group command replaces per-item commands.
                AddToUpdateQueue(new StopListSetterDeleteByGroup(Guid.NewGuid(),
                    stopListCommonService.GetGroup()?.Id));
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public override void RemoveProductFromStopList(IProduct product, IProductSize productSize, Boolean generateFrontEvents)
        {
            lock (Sync)
            {
                EnsureNotDisposed();

                var key = new FrontBalancesKey(product, productSize);

                // A key absent from the map ends the call with no persistence, event or command,
                // so a second call for the same key does nothing.
                if (!CalculatedStopListItems.Remove(key))
                {
                    return;
                }

                // Equality on ProductSize means a null size matches only balances without a size,
                // not those of sized variants.
                var balances = ServiceFactory.FrontEntities.GetAll<IFrontBalance>(f => f.Product == product && f.ProductSize == productSize);
                balances.ForEach(f => f.MarkAsDeleted());
                ServiceFactory.FrontEntities.Save(balances);

                // productSize may be null, in which case its name and id are logged empty.
                Log.Info($"Product removed from stop list. Product: '{product.Name}' ({product.Id}), Size: '{productSize?.Name}' ({productSize?.Id})");

                if (generateFrontEvents)
                {
                    FrontEventsHelper.StopListItemRemoved(key);
                }

                AddToUpdateQueue(new StopListSetterDeleteByKey(Guid.NewGuid(), product.Id, productSize?.Id,
                    stopListCommonService.GetGroup()?.Id));
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public override void RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> productsWithSizes, Boolean generateFrontEvents)
        {
            lock (Sync)
            {
                EnsureNotDisposed();

                var removeCommands = new List<StopListSetterDeleteByKey>();
                var stopListGroup = stopListCommonService.GetGroup();
                // All balances are loaded once and filtered per key in memory instead of queried
                // per product.
                var balances = ServiceFactory.FrontEntities.GetAll<IFrontBalance>();
                var dispatchedBalances = new List<IFrontBalance>();
                var validKeys = new List<FrontBalancesKey>();
                foreach (var pws in productsWithSizes)
                {
                    var key = new FrontBalancesKey(pws.Item1, pws.Item2);
                    // Remove both checks membership and drops the key, so a repeated pair in the
                    // input is handled once and keys not on the list are ignored.
                    if (CalculatedStopListItems.Remove(key))
                    {
                        validKeys.Add(key);

                        dispatchedBalances.AddRange(
                            balances.Where(f => f.Product == pws.Item1 && f.ProductSize == pws.Item2));

                        removeCommands.Add(new StopListSetterDeleteByKey(
                            Guid.NewGuid(),
                            pws.Item1.Id,
                            pws.Item2?.Id,
                            stopListGroup?.Id));
                    }
                }

                // Nothing matched: nothing is logged, saved or queued.
                if (removeCommands.IsEmpty())
                {
                    return;
                }

                Log.Info(
                    $"Products removed from stop list. Count: {validKeys.Count}, " +
                    "Products: [" +
                    string.Join(", ", validKeys.Select(k =>
                        $"'{k.Product.Name}' ({k.Product.Id}), " +
                        $"Size: '{k.ProductSize?.Name}' ({k.ProductSize?.Id})")) +
                    "]");

                if (generateFrontEvents)
                {
                    FrontEventsHelper.StopListItemsRemoved(validKeys);
                }

                // All matched balances are soft-deleted in one save after the loop.
                dispatchedBalances.ForEach(f => f.MarkAsDeleted());
                ServiceFactory.FrontEntities.Save(dispatchedBalances);

                this.AddToUpdateQueue(removeCommands);
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public override void SetProductAmount(IProduct product, IProductSize productSize, Decimal amount, IUser user,
            Boolean generateFrontEvents)
        {
            // Stamped before the lock is taken, so the time is that of the call, not of lock
            // acquisition.
            var operationInfo = new OperationInfo(DateTime.Now, user);

            lock (Sync)
            {
                EnsureNotDisposed();

                var key = new FrontBalancesKey(product, productSize);
                decimal balanceAmount;

                if (CalculatedStopListItems.TryGetValue(key, out var stopListItem))
                {
                    // The front balance records only the change: with 5 on the list and amount 8
                    // the delta is 3; with amount 5 it is 0 and the call returns without writing
                    // anything.
                    balanceAmount = amount - stopListItem.Amount;
                    if (balanceAmount == decimal.Zero)
                    {
                        return;
                    }
                }
                else
                {
                    balanceAmount = amount;
                }

                // The map keeps the absolute amount, 8 in that example, with the new operation
                // info.
                CalculatedStopListItems[key] = new StopListItem(amount, operationInfo);

                var frontBalance = new FrontBalance(Guid.NewGuid(), product, productSize, balanceAmount, operationInfo);
                // Saved on its own, unlike the batch methods that save a list.
                frontBalance.Save();

                if (generateFrontEvents)
                {
                    // The added event carries only the product, not its size.
                    FrontEventsHelper.StopListItemAdded(product);
                }

                // The queued item reuses the front balance id and carries the delta, not the
                // absolute amount.
                AddToUpdateQueue(new StopListSetterByItem(
                    Guid.NewGuid(),
                    new Brarovo.Data.StopListItem(
                        frontBalance.Id,
                        product.Id,
                        productSize?.Id,
                        stopListCommonService.GetGroup()?.Id,
                        balanceAmount,
                        0)
                    {
                        ModifiedInfo = operationInfo.NullSafeConvertTo<Brarovo.Data.OperationInfo>()
                    }, default(StopListSetterByItemMode)));
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public override void SetProductsAmounts(IReadOnlyList<(IProduct, IProductSize, Decimal)> stopListItems, IUser user, bool generateFrontEvents)
        {
            var operationInfo = new OperationInfo(DateTime.Now, user);

            lock (Sync)
            {
                EnsureNotDisposed();

                var setCommands = new List<StopListSetterByItem>();
                var frontBalances = new List<IFrontBalance>();
                // Same delta rule as SetProductAmount for each item; when a key repeats, the later
                // entry's delta is taken against the amount the earlier entry just wrote to the
                // map.
                foreach (var (product, productSize, productAmount) in stopListItems)
                {
                    var key = new FrontBalancesKey(product, productSize);

                    decimal balanceAmount;
                    if (CalculatedStopListItems.TryGetValue(key, out var stopListItem))
                    {
                        balanceAmount = productAmount - stopListItem.Amount;
                        if (balanceAmount == decimal.Zero)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        balanceAmount = productAmount;
                    }

                    CalculatedStopListItems[key] = new StopListItem(productAmount, operationInfo);

                    var frontBalance = new FrontBalance(Guid.NewGuid(), product, productSize, balanceAmount, operationInfo);
                    frontBalances.Add(frontBalance);

                    // Events are raised inside the loop, before the balances are saved.
                    if (generateFrontEvents)
                    {
                        FrontEventsHelper.StopListItemAdded(product);
                    }

                    setCommands.Add(new StopListSetterByItem(
                        Guid.NewGuid(),
                        new Brarovo.Data.StopListItem(
                            frontBalance.Id,
                            product.Id,
                            productSize?.Id,
                            stopListCommonService.GetGroup()?.Id,
                            balanceAmount,
                            0)
                        {
                            ModifiedInfo = operationInfo.NullSafeConvertTo<Brarovo.Data.OperationInfo>()
                        }, default(StopListSetterByItemMode)));
                }

                // When every item was unchanged, nothing is saved or queued.
                if (frontBalances.Count == 0)
                {
                    return;
                }
                ServiceFactory.FrontEntities.Save(frontBalances);

                this.AddToUpdateQueue(setCommands);
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public override void ChangeProductsAmount(
            IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal AmountDifference)> productAndAmountDifferences)
        {
            // Collects one front balance per changed map entry, each carrying the difference
            // rather than a new total.
            var changedFrontBalances = new List<IFrontBalance>();
            lock (Sync)
            {
                EnsureNotDisposed();

                foreach (var product in productAndAmountDifferences)
                {
                    // Изменение стоп-листа для продукта без размера
                    if (product.ProductSize == null)
                    {
                        var key = new FrontBalancesKey(product.Product, null);

                        // A product not on the stop list is ignored; the existing OperationInfo is
                        // kept, so the change is not stamped with a new time or user.
                        if (CalculatedStopListItems.TryGetValue(key, out var value))
                        {
                            CalculatedStopListItems[key] = new StopListItem(value.Amount + product.AmountDifference,
                                value.OperationInfo);

                            changedFrontBalances.Add(new FrontBalance(Guid.NewGuid(), product.Product, null,
                                product.AmountDifference, value.OperationInfo));
                        }
                    }
                    else
                    {
                        // Изменение стоп-листа стоп-листа для продукта всех размерностей
                        var keyWithSize = new FrontBalancesKey(product.Product, product.ProductSize);
                        // The size-less entry covers the product whatever its size, so a sized
                        // change also adjusts it.
                        var unlimitedSizeKey = new FrontBalancesKey(product.Product, null);

                        CalculatedStopListItems.TryGetValue(keyWithSize, out var stopListValueWithSize);
                        CalculatedStopListItems.TryGetValue(unlimitedSizeKey, out var stopListValueWithoutSize);

                        // A sized product with neither a sized nor a size-less entry is skipped.
                        if (stopListValueWithSize == null && stopListValueWithoutSize == null)
                        {
                            continue;
                        }

                        // With a sized entry of 10, a size-less entry of 4 and a difference of -2,
                        // they become 8 and 2, and two balances of -2 are recorded.
                        if (stopListValueWithSize != null)
                        {
                            CalculatedStopListItems[keyWithSize] = new StopListItem(
                                stopListValueWithSize.Amount + product.AmountDifference,
                                stopListValueWithSize.OperationInfo);

                            changedFrontBalances.Add(new FrontBalance(Guid.NewGuid(),
                                product.Product,
                                product.ProductSize,
                                product.AmountDifference,
                                stopListValueWithSize.OperationInfo));
                        }

                        if (stopListValueWithoutSize != null)
                        {
                            CalculatedStopListItems[unlimitedSizeKey] = new StopListItem(
                                stopListValueWithoutSize.Amount + product.AmountDifference,
                                stopListValueWithoutSize.OperationInfo);
                            changedFrontBalances.Add(new FrontBalance(Guid.NewGuid(),
                                product.Product,
                                null,
                                product.AmountDifference,
                                stopListValueWithoutSize.OperationInfo));
                        }
                    }
                }

                // No entry changed: nothing is saved, queued or signalled.
                if (changedFrontBalances.Count == 0)
                {
                    return;
                }

                ServiceFactory.FrontEntities.Save(changedFrontBalances);

                AddToUpdateQueue(changedFrontBalances.Select(f =>
                {
                    // GetGroup is called once per balance; ModifiedInfo is null when the stored
                    // OperationInfo is not this namespace's OperationInfo type.
                    return new StopListSetterByItem(Guid.NewGuid(), new Brarovo.Data.StopListItem(f.Id, f.Product.Id,
                        f.ProductSize?.Id, stopListCommonService.GetGroup()?.Id, f.Amount, 0)
                    {
                        ModifiedInfo = (f.OperationInfo as OperationInfo)?.NullSafeConvertTo<Brarovo.Data.OperationInfo>()
                    }, default(StopListSetterByItemMode));
                }));
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <inheritdoc />
        public void Update(StopListUpdateDto stopListUpdateDto)
        {
            lock (Sync)
            {
                // Unlike the edit methods, a disposed service ignores the update instead of
                // calling EnsureNotDisposed.
                if (Disposed)
                {
                    return;
                }

                var updated = false;
                foreach (var strategy in stopListUpdateStrategies)
                {
                    if (strategy.IsApplicable(stopListUpdateDto))
                    {
                        updated = strategy.Execute(stopListUpdateDto);
                        break;
                    }
                }

                // The revision is persisted and advanced even when no strategy applied or the
                // strategy reported no change.
                storage.SetStopListRevision(stopListUpdateDto.RevisionTo);
                StopListRevision = stopListUpdateDto.RevisionTo;

                if (!updated)
                {
                    return;
                }

                // The map is rebuilt from GetCalculatedStopListItems rather than patched, and only
                // when a strategy reported a change.
                CalculatedStopListItems.Set(GetCalculatedStopListItems());
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }
        #endregion

        /// <summary>
        /// Hands the setter to the cash server's update tasks queue manager, which does the
        /// sending.
        /// </summary>
        private void AddToUpdateQueue(CachedEntity frontBalanceSetter)
        {
            ServiceFactory.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(frontBalanceSetter);
        }

        /// <summary>
        /// Batch form, used where one call produces several setters.
        /// </summary>
        private void AddToUpdateQueue(IEnumerable<CachedEntity> frontBalanceSetters)
        {
            ServiceFactory.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(frontBalanceSetters);
        }

        public override void Dispose()
        {
            lock (Sync)
            {
                if (Disposed)
                {
                    return;
                }

                // Cancelled under the lock so a Dispose that finds Disposed already set returns at
                // once.
                cleanupCts.Cancel();
            }

            // Waited outside the lock because a cleanup pass takes Sync itself; holding it here
            // would block both sides, and the cancelled delay ends the loop normally.
            cleanupTask.Wait();

            lock (Sync)
            {
                // Checked again because another Dispose may have finished while this one waited.
                if (Disposed)
                {
                    return;
                }

                cleanupCts.Dispose();
                cleanupTask.Dispose();

                // Completes the change stream for subscribers before the service is marked
                // disposed.
                StopListChangedSubject.OnCompleted();
                Disposed = true;
            }
        }
        #endregion
    }
}
