/*
 * Keeps, for each product in the front stock container, the cooked amount whose batches have not
 * expired yet and the time until the earliest remaining batch expires. It turns these into display
 * text and hands them to AllProductsModel.SetBatchesExpirationInfo on the UI dispatcher. A static
 * reference count, shared by every AllProductsModel, keeps a single Rx subscription alive while at
 * least one handle returned by Start is undisposed. The pipeline recomputes on stock container,
 * product and group changes, and ticks every five seconds while some stock has batches with an
 * expiration time. It emits empty data while the current group's stock settings do not ask for the
 * information, and skips results that differ only within the same minute bucket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;
using Wintellect.PowerCollections;

namespace IxteMex.Model.Products
{
    partial class AllProductsModel
    {
        /// <summary>
        /// All state here is static, so every caller of Start shares one pipeline. Both counting
        /// methods check for the UI dispatcher because the counter and the subscription are not
        /// synchronized.
        /// </summary>
        private static class ProductBatchesExpirationInfoProvider
        {
            /// <summary>
            /// Compares two consecutive result lists item by item with
            /// ExpirationDataEqualityComparer, so DistinctUntilChanged lets a list through only
            /// when some item would change its displayed text.
            /// </summary>
            private static readonly IEqualityComparer<IEnumerable<(IProduct, decimal, TimeSpan?)>> ExpirationDatasEqualityComparer =
                Algorithms.GetCollectionEqualityComparer(ExpirationDataEqualityComparer.Instance);

            /// <summary>
            /// Times below this bound all show as "less than 5 minutes" and times above the upper
            /// bound all show as "more than 60 minutes". Between the bounds the whole minute count
            /// is shown. GetExpirationTimerText and the comparer both bucket by these bounds, so
            /// they must stay in step.
            /// </summary>
            private const int DetailedExpirationTimerLowerBoundInMinutes = 5;
            private const int DetailedExpirationTimerUpperBoundInMinutes = 60;

            /// <summary>
            /// Number of Start handles not yet disposed; the subscription exists exactly while this
            /// is above zero.
            /// </summary>
            private static int subscriptionsCounter;
            private static IDisposable subscription;

            internal static IDisposable Start(AllProductsModel allProductsModel)
            {
                // The count rises at once, and the returned handle lowers it when disposed. Rx
                // runs a Disposable.Create action only once, so disposing the same handle twice
                // lowers the count once.
                IncreaseCounter(allProductsModel);
                return Disposable.Create(DecreaseCounter);
            }

            private static void IncreaseCounter(AllProductsModel allProductsModel)
            {
                UiDispatcher.VerifyAccess();

                // Only the first handle builds the subscription. Later handles share it, and both
                // Finally and Subscribe stay bound to the model passed on that first call.
                if (subscriptionsCounter == 0)
                {
                    subscription = GetExpirationInfoObservable().
                        Finally(() =>
                        {
                            // Finally runs when the last handle disposes the subscription. An
                            // empty collection makes SetBatchesExpirationInfo clear the text on
                            // every product it last filled.
                            allProductsModel.SetBatchesExpirationInfo(Array.Empty<(IProduct, string, TimeSpan?)>()); // Освобождение памяти
                        }).
                        Subscribe(allProductsModel.SetBatchesExpirationInfo);
                }
                subscriptionsCounter++;
            }

            private static void DecreaseCounter()
            {
                UiDispatcher.VerifyAccess();

                subscriptionsCounter--;
                // When the last handle goes, the pipeline is torn down, and the next Start builds
                // a fresh one.
                if (subscriptionsCounter == 0)
                {
                    subscription.Dispose();
                    subscription = null;
                }
            }

            private static IObservable<List<(IProduct, string, TimeSpan?)>> GetExpirationInfoObservable()
            {
                // Defer builds the chain at subscribe time, so the stock container singleton is
                // read when the outer Switch selects this branch. A removed container maps to
                // null, which GetStocks turns into an empty list. Each stock list is paired with
                // product expiration times, re-read on every product change. A five-second ticker,
                // or an empty stream when nothing depends on time, is started with DateTime.Now so
                // a result comes out at once. Switch drops the previous ticker whenever the stock
                // list changes.
                var expirationData = Observable.Defer(() =>
                    (from currentTimeAndStocksWithExpirationTime in
                         (from stocksWithExpirationTime in
                              (from stocksContainer in FrontEntityChanged<IProductStocksContainer>.Observable.Select(e => e.EventType != EntityEventType.Removed ? e.Entity : null).StartWith(Services.FrontEntities.TryGetSingleton<IProductStocksContainer>())
                               select GetStocks(stocksContainer)).
                              CombineLatest(BatchServerEntityChanged.GetObservable<IProduct>().StartWith(Unit.Default), (stocks, _) =>
                                  (from stock in stocks select Tuples.Pair(stock, GetExpirationTime(stock.Product))).ToList())
                          select (stocksWithExpirationTime.Any(IsStockDependsOnTime)
                                      ? Ticker.Instance.CreateFiveSecondsElapsedObservable()
                                      : Observable.Empty<DateTime>()).
                                 StartWith(DateTime.Now).Select(currentTime => Tuples.Pair(currentTime, stocksWithExpirationTime))).Switch()
                     select (from stockWithExpirationTime in currentTimeAndStocksWithExpirationTime.Second
                             select GetExpirationData(stockWithExpirationTime, currentTimeAndStocksWithExpirationTime.First)).ToList()).
                    DistinctUntilChanged<IEnumerable<(IProduct, decimal, TimeSpan?)>>(ExpirationDatasEqualityComparer));
                // Group config changes and group entity changes re-check IsExpirationInfoRequired,
                // and DistinctUntilChanged passes only real flips. Switch then subscribes to
                // expirationData or to a single empty result, disposing the other branch and
                // stopping its ticker. ObserveOn moves delivery to the UI dispatcher before the
                // data is formatted into text.
                return (from expirationDatas in
                            (from isExpirationInfoRequired in
                                 (from _ in Services.Config.Group.ChangesObservable.Merge(BatchServerEntityChanged.GetObservable<IGroup>()).StartWith(Unit.Default)
                                  select IsExpirationInfoRequired()).DistinctUntilChanged()
                             select isExpirationInfoRequired
                                 ? expirationData
                                 // Данную ветку нужно оставить, чтобы лишняя работа бы не выполнялась. Например, сразу после запуска программы будет выполняться как лишняя операция
                                 : Observable.Return<IEnumerable<(IProduct, decimal, TimeSpan?)>>(Array.Empty<(IProduct, decimal, TimeSpan?)>())).Switch().ObserveOn(UiDispatcher.DispatcherScheduler)
                        select expirationDatas.Select(GetExpirationInfo).ToList());
            }

            private static (IProduct product, string text, TimeSpan? timeToExpire) GetExpirationInfo((IProduct product, decimal amount, TimeSpan? timeToExpire) expirationData)
            {
                return (expirationData.product, GetExpirationInfoText(expirationData.amount, expirationData.timeToExpire), expirationData.timeToExpire);
            }

            /// <summary>
            /// For example, amount 2.5 with no time gives "2.5", and amount 3 with 12 minutes gives
            /// "3 (" plus the 12-minute timer text plus ")".
            /// </summary>
            private static string GetExpirationInfoText(decimal amount, TimeSpan? timeToExpire)
            {
                var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                if (timeToExpire == null)
                    return amount.ToString("0.###", currentCulture);

                return string.Format(currentCulture, "{0:0.###} ({1})", amount, GetExpirationTimerText(timeToExpire.Value));
            }

            private static string GetExpirationTimerText(TimeSpan timeToExpire)
            {
                // The cast truncates toward zero: 4 min 59 s becomes 4, which falls below the
                // lower bound and is shown with argument 5. 60 min 59 s becomes 60 and is shown
                // exactly. 61.5 min becomes 61, which falls above the upper bound and is shown
                // with argument 60.
                var timeToExpireInMinutes = (int)timeToExpire.TotalMinutes;
                string expirationTimerText;
                int expirationTimerArgument;
                if (timeToExpireInMinutes < DetailedExpirationTimerLowerBoundInMinutes)
                {
                    expirationTimerText = ProductStocksLocalResources.MenuButtonProductBatchExpirationTimerLessThanXMinutes;
                    expirationTimerArgument = DetailedExpirationTimerLowerBoundInMinutes;
                }
                else if (timeToExpireInMinutes > DetailedExpirationTimerUpperBoundInMinutes)
                {
                    expirationTimerText = ProductStocksLocalResources.MenuButtonProductBatchExpirationTimerGreaterThanXMinutes;
                    expirationTimerArgument = DetailedExpirationTimerUpperBoundInMinutes;
                }
                else
                {
                    expirationTimerText = ProductStocksLocalResources.MenuButtonProductBatchExpirationTimer;
                    expirationTimerArgument = timeToExpireInMinutes;
                }

                return string.Format(System.Globalization.CultureInfo.CurrentCulture, expirationTimerText, expirationTimerArgument);
            }

            /// <summary>
            /// Only a product with an expiration time and at least one batch changes its amount or
            /// remaining time as the clock moves, so only such stocks start the ticker.
            /// </summary>
            private static bool IsStockDependsOnTime(Pair<ProductStock, TimeSpan?> stockWithExpirationTime)
            {
                return stockWithExpirationTime.Second != null && stockWithExpirationTime.First.Batches.Any();
            }

            /// <summary>
            /// Without an expiration time, every batch is summed and no time is returned. Otherwise
            /// a batch counts only while CookingTime plus expiration is strictly later than now.
            /// For example, with a 30-minute expiration, batches cooked at 10:00 (2 units) and
            /// 10:20 (1 unit), and now 10:35, only the 10:20 batch remains. The result is amount 1
            /// with 15 minutes left, measured from its 10:50 expiry.
            /// </summary>
            private static (IProduct product, decimal amount, TimeSpan? timeToExpire) GetExpirationData(Pair<ProductStock, TimeSpan?> stockWithExpirationTime, DateTime now)
            {
                var stock = stockWithExpirationTime.First;
                var expirationTime = stockWithExpirationTime.Second;
                if (expirationTime == null)
                {
                    return (stock.Product, stock.Batches.Sum(batch => batch.Amount), null);
                }

                var actualBatches = stock.Batches.Where(batch => batch.CookingTime + expirationTime.Value > now).ToList();
                var actualAmount = actualBatches.Sum(batch => batch.Amount);
                // When every batch has expired, the result is zero with no time, so the text is
                // just the amount.
                if (actualAmount == decimal.Zero)
                {
                    return (stock.Product, decimal.Zero, null);
                }

                var earliestBatchCookingTime = actualBatches.Min(batch => batch.CookingTime);
                var expirationTs = expirationTime == null ? (DateTime?)null : earliestBatchCookingTime + expirationTime.Value;

                return (stock.Product, actualAmount, expirationTs - now);
            }

            private static TimeSpan? GetExpirationTime(IProduct product)
            {
                var expirationTime = product.ExpirationTime;
                // A zero ExpirationTime on the product means it does not expire.
                return expirationTime != TimeSpan.Zero ? expirationTime : null;
            }

            private static IReadOnlyCollection<ProductStock> GetStocks(IProductStocksContainer stocksContainer)
            {
                // Null stock entries are dropped, and a missing or removed container yields an
                // empty list.
                return stocksContainer == null
                    ? Array.Empty<ProductStock>()
                    : stocksContainer.ProductStocks.Stocks.Where(stock => stock != null).ToList();
            }

            private static bool IsExpirationInfoRequired()
            {
                // Settings come from the master group when the current group has one, and from the
                // current group otherwise. The information is required only if those settings
                // exist, enable ShowCookedProductsCountForCashier, and a main cash agent is found
                // for that same group.
                var currentGroup = Services.Config.Group.Current;
                var masterGroup = currentGroup.ProductStocksMasterGroup;
                var productStocksSettings = (masterGroup ?? currentGroup).ProductStocksSettings;
                return productStocksSettings != null && productStocksSettings.ShowCookedProductsCountForCashier &&
                    Services.MainCash.TryGetMainCashAgent(masterGroup ?? currentGroup) != null;
            }

            private sealed class ExpirationDataEqualityComparer : IEqualityComparer<(IProduct, decimal, TimeSpan?)>
            {
                private ExpirationDataEqualityComparer()
                {
                }

                public static readonly IEqualityComparer<(IProduct, decimal, TimeSpan?)> Instance = new ExpirationDataEqualityComparer();

                /// <summary>
                /// Products must be the same reference and amounts exactly equal. Two null times
                /// are equal, and one null time against a non-null time is not. Non-null times are
                /// compared by whole-minute bucket. For example, 70 and 90 minutes are equal
                /// because both are above 60, and 10.2 and 10.9 minutes are equal because both
                /// truncate to 10.
                /// </summary>
                public bool Equals((IProduct, decimal, TimeSpan?) x, (IProduct, decimal, TimeSpan?) y)
                {
                    if (!ReferenceEquals(x.Item1, y.Item1) || x.Item2 != y.Item2)
                        return false;

                    if (x.Item3 == y.Item3)
                        return true;

                    if ((x.Item3 == null) ^ (y.Item3 == null))
                        return false;

                    var xTotalMinutes = (int)x.Item3.Value.TotalMinutes;
                    var yTotalMinutes = (int)y.Item3.Value.TotalMinutes;

                    if (xTotalMinutes < DetailedExpirationTimerLowerBoundInMinutes)
                    {
                        return yTotalMinutes < DetailedExpirationTimerLowerBoundInMinutes;
                    }
                    if (xTotalMinutes > DetailedExpirationTimerUpperBoundInMinutes)
                    {
                        return yTotalMinutes > DetailedExpirationTimerUpperBoundInMinutes;
                    }
                    return xTotalMinutes == yTotalMinutes;
                }

                public int GetHashCode((IProduct, decimal, TimeSpan?) data)
                {
                    return (data.Item1.GetHashCode() * 397 ^ data.Item2.GetHashCode()) * 397 ^ data.Item3.GetValueOrDefault().GetHashCode();
                }
            }
        }
    }
}
