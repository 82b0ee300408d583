/*
 * Keeps the terminal's stop list in the in-memory CalculatedStopListItems dictionary inherited
 * from the base class and forwards each local edit to a remote stop-list service. Every public
 * edit runs under the Sync lock: it changes the dictionary, raises front events, enqueues a remote
 * call on sendQueue and signals StopListChangedSubject. Queued calls run one at a time off the
 * caller's thread, where the nested State class holds them until the main cash connection is up
 * and drives retries after connection failures. Throttled front balance changes recompute the
 * dictionary and signal only when its contents actually differ. Dispose completes the queue and
 * waits for it to drain before releasing resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Src;
using ThreadState = System.Threading.ThreadState;

namespace Brarovo.CashServer.Services {
    internal sealed class StopListServiceTerminal : StopListServiceBase, IStopListServiceTerminal {
        private IRemoteStopListService remoteService;
        /// <summary>
        /// Resolved from the container on first use; only InvokeRemoteMethod reads it, and that
        /// runs only inside queued actions, which execute one at a time.
        /// </summary>
        private IRemoteStopListService RemoteService => remoteService ?? (remoteService = DiHelper.Container.Resolve<IRemoteStopListService>());
        protected override string ServiceName {
            get { return "StopListServiceTerminal"; }
        }

        /// <summary>
        /// Throttled subscription to front balance change notifications; Dispose releases it first
        /// so no recomputation starts during teardown.
        /// </summary>
        private readonly IDisposable frontBalancesChangedSubscription;
        /// <summary>
        /// Queue of remote calls, observed on NewThreadScheduler: actions run in enqueue order, one
        /// at a time, off the caller's thread, so callers holding Sync never wait on the network.
        /// </summary>
        private readonly Subject<Action> sendQueue = new Subject<Action>();
        /// <summary>
        /// Set by the queue's completion callback once every action enqueued before OnCompleted has
        /// run; Dispose waits on it.
        /// </summary>
        private readonly ManualResetEvent sendQueueDrained = new ManualResetEvent(false);
        /// <summary>
        /// A burst of balance changes spaced less than 250 ms apart yields a single recomputation,
        /// 250 ms after the last one.
        /// </summary>
        private readonly TimeSpan throttleFrontBalancesTimeSpan = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// Connection gate shared by every queued remote call.
        /// </summary>
        private readonly State state;

        public StopListServiceTerminal(ILogFactory logFactory, IServiceFactory serviceFactory)
            : base(logFactory, serviceFactory) {

            state = new State(serviceFactory.MainCash);
            // Must be subscribed here, before any edit method can enqueue, because a Subject does
            // not replay items pushed before a subscription.
            sendQueue.ObserveOn(NewThreadScheduler.Default).Subscribe(action => action(), () => sendQueueDrained.Set());

            // Throttle passes on only the latest change after the quiet period, and the handler
            // recomputes the whole list rather than applying that one change.
            frontBalancesChangedSubscription =
                FrontEntityChanged<IFrontBalance>.Observable
                .Throttle(throttleFrontBalancesTimeSpan)
                .Subscribe(OnFrontBalanceChanged);
        }

        /// <summary>
        /// Runs on the throttle's timer thread, so it takes Sync and checks Disposed itself; a
        /// callback already in flight can still arrive after Dispose has finished.
        /// </summary>
        private void OnFrontBalanceChanged(EntityChangedEventArgs<IFrontBalance> changedEntity) {
            lock (Sync) {
                if (Disposed) {
                    return;
                }

                var newCalculatedStopListItems = GetCalculatedStopListItems();
                // Compares key sets, amounts, operation users and dates within a millisecond; when
                // nothing differs no change signal is raised, and in neither case is a remote call
                // queued.
                if (IsStopListsEquals(CalculatedStopListItems, newCalculatedStopListItems))
                {
                    return;
                }
                DictionaryHelper.Set(CalculatedStopListItems, newCalculatedStopListItems);
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void ClearStopList(bool generateFrontEvents) {
            lock (Sync) {
                EnsureNotDisposed();

                // An empty list returns before logging, front events, the remote call and the
                // change signal.
                if (CalculatedStopListItems.Count == 0) {
                    return; // nothing to do
                }

                Log.Info($"Stop list cleared. Items removed: {CalculatedStopListItems.Count}.");

                // Has to come before Clear: Keys is a live view of the same dictionary and would
                // be empty afterwards.
                FrontEventsHelper.StopListItemsRemoved(CalculatedStopListItems.Keys);
                CalculatedStopListItems.Clear();
                // The remote clear is queued after local state is already cleared, so callers see
                // the change immediately even while the send thread waits for a connection.
                sendQueue.OnNext(() => {
                    InvokeRemoteMethod(service => service.RemotelyClearStopList(), "Failed to clear stop list");
                });
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void RemoveProductFromStopList(IProduct product, IProductSize productSize, bool generateFrontEvents) {
            lock (Sync) {
                EnsureNotDisposed();

                var key = new FrontBalancesKey(product, productSize);
                // Remove returns false for a key not on the list, and then nothing is logged, sent
                // or signalled.
                if (!CalculatedStopListItems.Remove(key)) {
                    return; // nothing to do
                }

                Log.Info($"Product removed from stop list. Product: '{product.Name}' ({product.Id}), Size: '{productSize?.Name}' ({productSize?.Id})");

                FrontEventsHelper.StopListItemRemoved(key);
                sendQueue.OnNext(() => {
                    // product and productSize are captured, so their ids are read when the send
                    // thread runs the action.
                    InvokeRemoteMethod(service => service.RemotelyRemoveProductFromStopList(product.Id, productSize?.Id), "Failed to remove product from stop list");
                });
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void RemoveProductsFromStopList(IReadOnlyList<(IProduct Product, IProductSize ProductSize)> productsWithSizes, bool generateFrontEvents) {
            lock (Sync) {
                EnsureNotDisposed();

                var removeStopListItemDtos = new List<RemoveStopListItemDto>();
                var keysToLog = new List<FrontBalancesKey>();

                // Duplicate pairs are removed once: the second Remove of the same key returns
                // false, so no second event or DTO. Example: input [(A,S),(A,S),(B,null)] with
                // only (A,S) on the list produces one DTO.
                foreach (var productWithSize in productsWithSizes) {
                    var key = new FrontBalancesKey(productWithSize.Item1, productWithSize.ProductSize);
                    if (CalculatedStopListItems.Remove(key)) {
                        keysToLog.Add(key);
                        FrontEventsHelper.StopListItemRemoved(key);
                        removeStopListItemDtos.Add(new RemoveStopListItemDto(productWithSize.Item1, productWithSize.ProductSize));
                    }
                }

                // If no input pair was on the list, nothing is sent and no change signal fires.
                if (removeStopListItemDtos.Count == 0) {
                    return; // nothing to do
                }

                Log.Info($"Products removed from stop list. Count: {keysToLog.Count}, " +
                    $"Products: [{ string.Join(", ", keysToLog.Select(k => $"'{k.Product.Name}' ({k.Product.Id}), " + $"Size: '{k.ProductSize?.Name}' ({k.ProductSize?.Id})")) }]");

                sendQueue.OnNext(() => {
                    InvokeRemoteMethod(service => service.RemotelyRemoveProductsFromStopList(removeStopListItemDtos.ToArray()), "Failed to remove products from stop list");
                });
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void SetProductAmount(IProduct product, IProductSize productSize, decimal amount, IUser user, bool generateFrontEvents) {
            // Taken before waiting on Sync, so it records when the call was made rather than when
            // the lock was obtained.
            var operationInfo = new OperationInfo(DateTime.Now, user);

            lock (Sync) {
                EnsureNotDisposed();

                // Adds the entry or overwrites it, replacing its OperationInfo as well as its
                // amount; the remote call is queued whether or not the amount changed.
                CalculatedStopListItems[new FrontBalancesKey(product, productSize)] = new StopListItem(amount, operationInfo);
                FrontEventsHelper.StopListItemAdded(product);

                sendQueue.OnNext(
                    () => {
                        // user.Id is read when the action runs on the send thread, not at enqueue
                        // time.
                        InvokeRemoteMethod(
                            service => service.RemotelySetProductAmount(
                                                product.Id,
                                                productSize?.Id,
                                                amount,
                                                user.Id),
                            "Failed to set stop list product amount");
                    });

                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void SetProductsAmounts(IReadOnlyList<(IProduct, IProductSize, decimal)> productsSizesAmounts, IUser user, bool generateFrontEvents) {
            var operationInfo = new OperationInfo(DateTime.Now, user);

            lock (Sync) {
                EnsureNotDisposed();

                List<SetStopListItemDto> setStopListItemDtos = new List<SetStopListItemDto>();
                // Each tuple writes its key, so for repeated keys the last amount wins locally
                // while every tuple still adds its own DTO; all entries share one OperationInfo.
                foreach (var p in productsSizesAmounts) {
                    CalculatedStopListItems[new FrontBalancesKey(p.Item1, p.Item2)] = new StopListItem(p.Item3, operationInfo);
                    FrontEventsHelper.StopListItemAdded(p.Item1);
                    setStopListItemDtos.Add(new SetStopListItemDto(p.Item1, p.Item2, p.Item3));
                }
                // Sent as one batch call with the user's id, and queued even when the input list
                // is empty.
                sendQueue.OnNext(() => {
                    InvokeRemoteMethod(service => service.RemotelySetProductsAmounts(setStopListItemDtos.ToArray(), user.Id), "Failed to set stop list products amount");
                });
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        public override void ChangeProductsAmount(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal AmountDifference)> productAndAmountDifferences)
        {
            var productIdAndAmountDifferences = new List<ProductIdAndAmountDifference>();

            lock (Sync) {
                EnsureNotDisposed();

                // Each input only adjusts existing entries by its difference and never creates
                // one; adjusted entries keep their original OperationInfo.
                foreach (var productAndAmountDifference in productAndAmountDifferences) {
                    // A size-less input touches only the product's size-less entry.
                    if (productAndAmountDifference.ProductSize == null)
                    {
                        var keyWithoutSize = new FrontBalancesKey(productAndAmountDifference.Item1, null);
                        if (CalculatedStopListItems.TryGetValue(keyWithoutSize, out var positionInfoProductWithoutSize))
                        {
                            productIdAndAmountDifferences.Add(new ProductIdAndAmountDifference(productAndAmountDifference));
                            CalculatedStopListItems[keyWithoutSize] = new StopListItem(positionInfoProductWithoutSize.Amount + productAndAmountDifference.AmountDifference,
                                positionInfoProductWithoutSize.OperationInfo);
                        }
                        continue;
                    }
                    
                    // A sized input adjusts both its own entry and the product's size-less entry,
                    // each reported as a separate DTO. Example: entries (P,S)=5 and (P,null)=10
                    // with difference -2 become 3 and 8, sending (P,S,-2) and (P,null,-2).
                    var key = new FrontBalancesKey(productAndAmountDifference.Item1, productAndAmountDifference.ProductSize);
                    var keyWithoutSizeGroup = new FrontBalancesKey(productAndAmountDifference.Item1, null);

                    CalculatedStopListItems.TryGetValue(key, out var positionInfoProduct);
                    CalculatedStopListItems.TryGetValue(keyWithoutSizeGroup, out var positionInfoProductWithoutSizeGroup);
                    // Neither entry exists, so this input contributes no DTO.
                    if (positionInfoProduct == null && positionInfoProductWithoutSizeGroup == null)
                    {
                        continue;
                    }

                    if (positionInfoProduct != null)
                    {
                        productIdAndAmountDifferences.Add(new ProductIdAndAmountDifference(productAndAmountDifference));
                        CalculatedStopListItems[key] = new StopListItem(
                            positionInfoProduct.Amount + productAndAmountDifference.AmountDifference,
                            positionInfoProduct.OperationInfo);
                    }

                    if (positionInfoProductWithoutSizeGroup != null)
                    {
                        productIdAndAmountDifferences.Add(new ProductIdAndAmountDifference(
                            (productAndAmountDifference.Item1, null, productAndAmountDifference.AmountDifference)));
                        CalculatedStopListItems[keyWithoutSizeGroup] = new StopListItem(
                            positionInfoProductWithoutSizeGroup.Amount + productAndAmountDifference.AmountDifference,
                            positionInfoProductWithoutSizeGroup.OperationInfo);
                    }
                }

                // When no input matched an entry, nothing is sent and no change signal fires.
                if (productIdAndAmountDifferences.Count == 0)
                {
                    return;
                }

                sendQueue.OnNext(() => {
                    InvokeRemoteMethod(service => service.RemotelyChangeProductsAmount(productIdAndAmountDifferences.ToArray()), "Failed to change stop list product amount");
                });
                StopListChangedSubject.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Runs only on the send thread. It first blocks until the main cash is connected; if
        /// disposal began while disconnected, the call is dropped without an attempt.
        /// </summary>
        private void InvokeRemoteMethod(Action<IRemoteStopListService> methodCall, string errorMessage) {
            if (!state.WaitAndGetShouldSendData())
            {
                return;
            }
            while (true) {
                // Captured before the call so SetConnectionErrorAndWait can pass the request time
                // to SwitchToOffline.
                TimeStamp reqTime = TimeStamp.Now();
                try {
                    methodCall(RemoteService);
                } catch (FrontConnectionException e) {
                    Log.Error(errorMessage, e);
                    // false means disposal has begun, or began while waiting with no connection,
                    // and the call is abandoned; true means retry, either at once when the main
                    // cash did not switch offline or after reconnection.
                    if (!state.SetConnectionErrorAndWait(reqTime)) {
                        break;
                    }
                    continue;
                }
                break;
            }
        }

        private static bool IsStopListsEquals(
            Dictionary<FrontBalancesKey, StopListItem> x,
            Dictionary<FrontBalancesKey, StopListItem> y) {

            // Equal counts plus every key of x found in y with an equal item means both hold the
            // same key set, so no reverse pass is needed.
            if (x.Count != y.Count) {
                return false;
            }

            foreach (var xi in x) {
                if (!y.TryGetValue(xi.Key, out var yi)) {
                    return false;
                }

                if (!IsStopListItemsEquals(xi.Value, yi)) {
                    return false;
                }
            }

            return true;
        }

        private static bool IsStopListItemsEquals(StopListItem x, StopListItem y) {
            return x.Amount == y.Amount
                && IsOperationInfosEquals(x.OperationInfo, y.OperationInfo);
        }

        /// <summary>
        /// Null equals only null.
        /// </summary>
        private static bool IsOperationInfosEquals(IOperationInfo x, IOperationInfo y) {
            if (x == null) {
                return y == null;
            }

            if (y == null) {
                return false;
            }

            return DateEquals(x.Date, y.Date)
                && x.User == y.User;
        }

        /// <summary>
        /// Two dates match when less than 1 ms apart: 12:00:00.0004 against 12:00:00.0000 differs
        /// by 0.4 ms and matches, exactly 1 ms does not. A date against null never matches, and two
        /// nulls match.
        /// </summary>
        private static bool DateEquals(DateTime? x, DateTime? y) {
            if (x.HasValue && y.HasValue) {
                var diff = x.Value - y.Value;
                return Math.Abs(diff.TotalMilliseconds) < 1;
            }

            if (x.HasValue != y.HasValue) {
                return false;
            }

            if (!x.HasValue) {
                return true;
            }

            return x == y;
        }

        public override void Dispose() {
            lock (Sync) {
                if (Disposed) {
                    return;
                }

                // Stop recomputation first, then complete the change stream so subscribers see
                // completion.
                frontBalancesChangedSubscription.Dispose();
                StopListChangedSubject.OnCompleted();

                // Terminal part.
                state.BeginDisposing();
                // OnCompleted is delivered behind pending actions, so sendQueueDrained is set only
                // after they all ran; the event and queue are closed only after this wait.
                sendQueue.OnCompleted();
                sendQueueDrained.WaitOne();
                sendQueueDrained.Close();
                sendQueue.Dispose();
                // Disposed last, once no queued action can still call it.
                state.Dispose();

                Disposed = true;
            }
        }

        /// <summary>
        /// Gate between the send thread and the main cash connection status. evt is set while
        /// connected or once disposing has begun; connected tracks the latest known status, and
        /// both change only under syncObj.
        /// </summary>
        private sealed class State : IDisposable {
            private readonly IMainCashService mainCashService;
            private readonly ManualResetEvent evt;
            private bool disposed;
            private bool connected;
            private bool disposing;
            private readonly object syncObj = new object();

            internal State(IMainCashService mainCashService) {
                evt = new ManualResetEvent(false);

                this.mainCashService = mainCashService;
                // Subscribes before reading IsConnected, so a status change between the two is not
                // lost; the handler and the read both take syncObj.
                mainCashService.OnMainCashConnectionStatusChanged += OnConnectionStatusChanged;
                lock (syncObj) {
                    if (mainCashService.IsConnected) {
                        connected = true;
                        evt.Set();
                    }
                }
            }

            /// <summary>
            /// Closes evt under syncObj and sets disposed, so a handler call that arrives late
            /// returns without touching the closed event.
            /// </summary>
            public void Dispose() {
                mainCashService.OnMainCashConnectionStatusChanged -= OnConnectionStatusChanged;
                lock (syncObj) {
                    evt.Close();
                    disposed = true;
                }
            }

            private void OnConnectionStatusChanged(object sender, MainCashConnectionStatusChangedEventArgs args) {
                lock (syncObj) {
                    if (disposed) {
                        return;
                    }

                    if (args.IsConnected) {
                        // Once disposing, evt stays set and a reconnect is ignored, so connected
                        // keeps its last value and, if false, pending sends are dropped.
                        if (disposing) {
                            return;
                        }

                        connected = true;
                        evt.Set();
                    } else {
                        connected = false;
                        // During disposal evt is left set so the send thread never blocks again.
                        if (!disposing) {
                            evt.Reset();
                        }
                    }
                }
            }

            internal void BeginDisposing() {
                lock (syncObj) {
                    disposing = true;
                    evt.Set();
                }
            }

            /// <summary>
            /// Loops because evt may be reset between WaitOne and taking the lock. Returns true
            /// when connected; during disposal it returns connected, where false tells the caller
            /// to skip the send.
            /// </summary>
            internal bool WaitAndGetShouldSendData() {
                while (true) {
                    evt.WaitOne();
                    lock (syncObj) {
                        if (disposing) {
                            return connected;
                        }

                        if (connected) {
                            return true;
                        }
                    }
                }
            }

            /// <summary>
            /// If SwitchToOffline refuses, returns true for an immediate retry without changing
            /// state; otherwise marks disconnected, closes the gate and waits outside the lock so
            /// the status handler can reopen it.
            /// </summary>
            internal bool SetConnectionErrorAndWait(TimeStamp reqTime) {
                lock (syncObj) {
                    if (disposing) {
                        return false;
                    }

                    if (!mainCashService.SwitchToOffline(reqTime)) {
                        return true;
                    }

                    connected = false;
                    evt.Reset();
                }

                return WaitAndGetShouldSendData();
            }
        }
    }
}
