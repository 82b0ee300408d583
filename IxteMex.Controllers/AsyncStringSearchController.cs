using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Search;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using StringExtensions = Brarovo.Framework.Common.StringExtensions;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Runs the search for the model's current string in the background, drops results of searches
    /// that a newer one has replaced, and applies the newest result on the synchronization context
    /// captured at construction.
    /// </summary>
    internal sealed class AsyncStringSearchController<TSource, TResult> : StringSearchController<TSource, TResult>
        where TResult : StringSearchModel<TSource>
    {
        private readonly IAsyncSearcher asyncSearcher;
        /// <summary>
        /// Captured in the constructor so continuations can touch the model on the constructing
        /// thread's context; FromCurrentSynchronizationContext throws InvalidOperationException if
        /// that thread has no synchronization context.
        /// </summary>
        private readonly TaskScheduler tasksScheduler;

        /// <summary>
        /// Replaced on every search so that each search can be cancelled on its own; the old source
        /// is cancelled but not disposed.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Reference to the newest search task; continuations compare against it to tell whether
        /// their own task is still the current one.
        /// </summary>
        private Task<IReadOnlyCollection<SearchMatches<TSource>>> lastSearchTask;

        public AsyncStringSearchController(IStringSearchModel<TSource, TResult> model, IPopup popup, SearchCustomersType searchCustomersType = SearchCustomersType.All)
            : base(model, popup)
        {
            // Must run before any search, because both continuations in SearchImpl are scheduled
            // on this scheduler.
            tasksScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            asyncSearcher = CreateAsyncSearcher(model.SearchAlgorithm, model.SourceItems, MaxSearchResultsCount, searchCustomersType);
            cancellationTokenSource = new CancellationTokenSource();
        }

        protected override void SearchImpl()
        {
            // Cancels the search still in flight before a new token is issued, so an outdated scan
            // stops at its next cancellation check.
            cancellationTokenSource.Cancel();
            cancellationTokenSource = new CancellationTokenSource();
            Model.IsSearchProcessing = true;
            lastSearchTask = asyncSearcher.Search(Model.SearchString, cancellationTokenSource.Token);

            lastSearchTask
                .ContinueWith(
                    t =>
                    {
                        // A task that completed after a newer search started no longer equals
                        // lastSearchTask, so its results are ignored and cannot overwrite newer
                        // ones.
                        if (t == lastSearchTask)
                        {
                            // Runs only when the task ran to completion, so t.Result does not
                            // throw here.
                            UpdateModelBySearchResults(t.Result, Model.WhereFunc);
                        }
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    tasksScheduler);

            // The handler receives an aggregate exception; it ignores cancellation, which happens
            // whenever a newer search or disposal replaces this one, and logs any other failure.
            lastSearchTask
                .HandleExceptions(
                    e =>
                    {
                        // task was cancelled
                        if (e.Flatten().InnerExceptions.All(ex => ex is TaskCanceledException || ex is OperationCanceledException))
                        {
                            return;
                        }
                        // The processing flag is cleared only on real errors, since a cancelled
                        // search has a newer search running in its place.
                        Model.IsSearchProcessing = false;
                        Log.ErrorFormat("Exception on searching [{0}]: {1}", Model.SearchString, e);
                    },
                    tasksScheduler);
        }

        /// <summary>
        /// Picks the strategy: full-text models use the service-backed searcher, and other models
        /// scan in memory, split into chunks when the list is large enough.
        /// </summary>
        private IAsyncSearcher CreateAsyncSearcher(SearchAlgorithm<TSource> searchAlgorithm, IReadOnlyList<TSource> sourceItems, int maxSearchResultsCount, SearchCustomersType searchCustomersType = SearchCustomersType.All)
        {
            if (Model.IsFullTextSearch)
                return new FullTextSearcher(searchAlgorithm, sourceItems, maxSearchResultsCount, searchCustomersType);

            // One task per full 10,000 items: 35,000 items give 3, and 9,999 give 0.
            var numberOfTasks = sourceItems.Count / 10000;
            // With 8 processors and 35,000 items this is min(8, 3) = 3, so three chunks are
            // searched in parallel; 15,000 items give 1, which selects the single AsyncSearcher.
            var degreeOfParallelism = Math.Min(Environment.ProcessorCount, numberOfTasks);

            var result = degreeOfParallelism <= 1 ? new AsyncSearcher(searchAlgorithm, sourceItems, maxSearchResultsCount) :
                (IAsyncSearcher)new ParallelAsyncSearcher(
                    searchAlgorithm,
                    sourceItems,
                    maxSearchResultsCount,
                    degreeOfParallelism);
            return result;
        }

        /// <summary>
        /// Cancels the in-flight search before disposing its token source, so a running scan sees
        /// cancellation rather than a disposed source.
        /// </summary>
        protected override void DisposeCore()
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();

            base.DisposeCore();
        }

        #region classes

        /// <summary>
        /// Common contract for the three strategies: each returns a task with at most the
        /// configured number of matches and observes the token.
        /// </summary>
        private interface IAsyncSearcher
        {
            Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken);
        }

        /// <summary>
        /// Scans the list sequentially and reuses the previous result when the new string extends
        /// the old one, so typing more characters rechecks earlier matches instead of rescanning
        /// from the start.
        /// </summary>
        private sealed class AsyncSearcher : IAsyncSearcher
        {
            /// <summary>
            /// Snapshot of one finished scan: the string searched, its matches and the index of the
            /// last source item examined.
            /// </summary>
            private sealed class SearchResult
            {
                public readonly string SearchString;
                public readonly IReadOnlyCollection<SearchMatches<TSource>> FilteredItems;
                public readonly int LastCheckedItemIndex;

                public SearchResult(string searchString, IReadOnlyCollection<SearchMatches<TSource>> filteredItems, int lastCheckedItemIndex)
                {
                    SearchString = searchString;
                    FilteredItems = filteredItems;
                    LastCheckedItemIndex = lastCheckedItemIndex;
                }
            }

            private readonly SearchAlgorithm<TSource> algorithm;
            private readonly IReadOnlyList<TSource> sourceItems;
            private readonly int maxSearchResultsCount;

            /// <summary>
            /// Written by background tasks and read by later Search calls, possibly on other
            /// threads, hence volatile.
            /// </summary>
            private volatile SearchResult previousSearchResult;
            /// <summary>
            /// Delay before a full scan. Cancelling the token during the delay cancels the scan
            /// before it begins.
            /// </summary>
            private readonly TimeSpan searchStartDelay = TimeSpan.FromMilliseconds(200);

            public AsyncSearcher(SearchAlgorithm<TSource> algorithm, IReadOnlyList<TSource> sourceItems, int maxSearchResultsCount)
            {
                if (algorithm == null)
                {
                    throw new ArgumentNullException("algorithm");
                }
                if (sourceItems == null)
                {
                    throw new ArgumentNullException("sourceItems");
                }
                if (maxSearchResultsCount <= 0)
                {
                    throw new ArgumentOutOfRangeException("maxSearchResultsCount", maxSearchResultsCount, "Maximum search results count must be greater than zero.");
                }

                this.algorithm = algorithm;
                this.sourceItems = sourceItems;
                this.maxSearchResultsCount = maxSearchResultsCount;
            }

            public Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken)
            {
                // A blank string matches everything: the first maxSearchResultsCount items are
                // returned as an already completed task, and the cached previous result is neither
                // read nor replaced.
                if (searchString.IsNullOrWhiteSpace())
                {
                    return
                        sourceItems
                            .Select(i =>
                                new SearchMatches<TSource>(i, true))
                            .Take(maxSearchResultsCount)
                            .ToList()
                            .ToCompletedTask<IReadOnlyCollection<SearchMatches<TSource>>>();
                }

                var previousSearch = TryGetPreviousSearchResult(searchString);
                // A prior result below the cap runs immediately. Otherwise, when there is no
                // reusable result or the prior one hit the cap, the scan waits for
                // searchStartDelay; the prior result is still passed along.
                if (previousSearch != null && previousSearch.FilteredItems.Count < maxSearchResultsCount)
                {
                    return
                        Task.Run(() => Search(searchString, cancellationToken, previousSearch), cancellationToken);
                }

                return
                    Task.Delay(searchStartDelay, cancellationToken).ContinueWith(_ => Search(searchString, cancellationToken, previousSearch), cancellationToken);
            }

            private IReadOnlyCollection<SearchMatches<TSource>> Search(string searchString, CancellationToken cancellationToken, SearchResult previousSearch)
            {
                // Checked first because the work may start even though the search has already been
                // superseded.
                cancellationToken.ThrowIfCancellationRequested();

                // Prepared once per search string and then reused for every item checked.
                var searcher = new Searcher<TSource>();
                searcher.Prepare(algorithm, searchString);

                // Capacity is the smaller of list size and cap, so a 30-item list with a cap of
                // 100 reserves 30 slots.
                var result = new List<SearchMatches<TSource>>(Math.Min(sourceItems.Count, maxSearchResultsCount));

                // -1 makes the scan start at index 0 when there is no previous result.
                var i = -1;
                if (previousSearch != null)
                {
                    var filteredItems = previousSearch.FilteredItems;

                    // Only previous matches are rechecked; items before LastCheckedItemIndex that
                    // did not match the shorter string are treated as non-matches for the longer
                    // one.
                    foreach (var searchMatchedItem in filteredItems)
                    {
                        var matches = searcher.CheckMatch(searchMatchedItem.Object, algorithm);
                        if (matches.IsMatched)
                        {
                            result.Add(matches);
                        }

                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    // Example: "ab" hit a cap of 50 at index 800, so "abc" rechecks those 50 and
                    // then resumes at 801. If "ab" scanned all 5,000 items, index 4,999 leaves
                    // nothing more to scan.
                    i = previousSearch.LastCheckedItemIndex;
                }

                // Stops at the end of the list or once the cap is reached, whichever comes first.
                for (var index = i + 1; index < sourceItems.Count && result.Count < maxSearchResultsCount; index++)
                {
                    var matches = searcher.CheckMatch(sourceItems[index], algorithm);
                    if (matches.IsMatched)
                    {
                        result.Add(matches);
                    }

                    // Records the last item actually examined, so a later search resumes right
                    // after it, including when the loop stopped early because the cap was reached.
                    i = index;
                    cancellationToken.ThrowIfCancellationRequested();
                }

                // Stored only after a full pass without cancellation; a cancelled scan throws
                // before this line and keeps the older cache.
                previousSearchResult = new SearchResult(searchString, result, i);
                return result;
            }

            private SearchResult TryGetPreviousSearchResult(string searchString)
            {
                // The volatile field is read once into a local so that the null check and the
                // prefix check use the same snapshot.
                var previousSearch = previousSearchResult;
                // Reuse requires the new string to begin with the old one; deleting or changing
                // characters discards the cache.
                if (previousSearch == null || !searchString.StartsWith(previousSearch.SearchString))
                {
                    return null;
                }

                return previousSearch;
            }
        }

        /// <summary>
        /// Splits the list into degreeOfParallelism chunks, searches each with its own
        /// AsyncSearcher, and merges the results.
        /// </summary>
        private sealed class ParallelAsyncSearcher : IAsyncSearcher
        {
            private readonly int maxSearchResultsCount;
            private readonly AsyncSearcher[] asyncSearchers;

            public ParallelAsyncSearcher(SearchAlgorithm<TSource> searchAlgorithm, IReadOnlyList<TSource> sourceItems, int maxSearchResultsCount, int degreeOfParallelism)
            {
                if (searchAlgorithm == null)
                {
                    throw new ArgumentNullException("searchAlgorithm");
                }

                if (sourceItems == null)
                {
                    throw new ArgumentNullException("sourceItems");
                }

                if (degreeOfParallelism <= 1)
                {
                    throw new ArgumentOutOfRangeException("degreeOfParallelism", degreeOfParallelism, "Parallel searching requires at least two.");
                }

                this.maxSearchResultsCount = maxSearchResultsCount;
                // Each chunk gets its own searcher, so the cap, the start delay and the
                // incremental cache all apply per chunk.
                asyncSearchers = sourceItems.Split(degreeOfParallelism).Select(chunk => new AsyncSearcher(searchAlgorithm, chunk, maxSearchResultsCount)).ToArray();
            }

            public Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken)
            {
                return
                    TaskUtils.Consolidate<IReadOnlyCollection<SearchMatches<TSource>>, IReadOnlyCollection<SearchMatches<TSource>>>(
                        x => x
                            .SelectMany(y => y)
                            .Take(maxSearchResultsCount)
                            .ToList(),
                        asyncSearchers
                            .Select(a => a.Search(searchString, cancellationToken))
                            .ToArray());
            }
        }

        /// <summary>
        /// Sends queries through the search services and picks the service call by TSource;
        /// discount cards are topped up from an in-memory scan.
        /// </summary>
        private sealed class FullTextSearcher : IAsyncSearcher
        {
            /// <summary>
            /// In-memory fallback, used only for discount cards to fill remaining slots when the
            /// service search returns fewer than the cap.
            /// </summary>
            private readonly AsyncSearcher cardSearcher;

            private readonly SearchAlgorithm<TSource> algorithm;
            private readonly int maxSearchResultsCount;
            private readonly SearchCustomersType searchCustomersType;

            public FullTextSearcher(SearchAlgorithm<TSource> algorithm, IReadOnlyList<TSource> sourceItems, int maxSearchResultsCount, SearchCustomersType searchCustomersType = SearchCustomersType.All)
            {
                if (maxSearchResultsCount <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(maxSearchResultsCount), maxSearchResultsCount, "Maximum search results count must be greater than zero.");
                }

                this.algorithm = algorithm;
                this.maxSearchResultsCount = maxSearchResultsCount;
                this.searchCustomersType = searchCustomersType;

                cardSearcher = new AsyncSearcher(algorithm, sourceItems, maxSearchResultsCount);
            }

            public Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken)
            {
                return Task.Run<IReadOnlyCollection<SearchMatches<TSource>>>(() =>
                {
                    var searcher = new Searcher<TSource>();
                    searcher.Prepare(algorithm, searchString);

                    // Exact type comparison, so this branch is taken only when TSource is
                    // ICustomerEntity itself.
                    if (typeof(TSource) == typeof(ICustomerEntity))
                    {
                        var customers = Controller.Services.Search.SearchCustomers(searchString, maxSearchResultsCount, searchCustomersType);
                        cancellationToken.ThrowIfCancellationRequested();

                        // Blank strings keep every service result. Otherwise the local algorithm
                        // re-filters the service hits and attaches its match data.
                        return searchString.IsNullOrWhiteSpace() ?
                            customers.Cast<TSource>().Select(x => new SearchMatches<TSource>(x, true)).ToList() : 
                            customers.Cast<TSource>().Select(x => searcher.CheckMatch(x, algorithm)).Where(x => x.IsMatched).ToList();
                    }

                    if (typeof(TSource).IsAssignableFrom(typeof(IStreetEntity)))
                    {
                        // Street search is limited to the configured delivery cities, uses prefix
                        // mode, and matches on both street name and city name.
                        var streets = Controller.Services.Search.SearchStreets(
                            searchString,
                            Controller.Services.Config.DeliverySettings.DeliveryCities,
                            Brarovo.CashServer.Services.SearchMode.Prefix,
                            Brarovo.CashServer.Services.SearchStreetFields.Name | Brarovo.CashServer.Services.SearchStreetFields.CityName,
                            maxSearchResultsCount);
                        cancellationToken.ThrowIfCancellationRequested();

                        return searchString.IsNullOrWhiteSpace() ?
                            streets.Cast<TSource>().Select(x => new SearchMatches<TSource>(x, true)).ToList() :
                            streets.Cast<TSource>().Select(x => searcher.CheckMatch(x, algorithm)).Where(x => x.IsMatched).ToList();
                    }

                    // Discount cards combine service customers, each paired with its card info,
                    // with cards found by the local list scan.
                    if (typeof(TSource) == typeof(CustomerDiscountCard))
                    {
                        var discountCardProviders = Controller.Services.Discounts.GetDiscountCardProviders().ToList();

                        // Restricted to the Customers type regardless of the constructor's
                        // searchCustomersType.
                        var customers = Controller.Services.Search.SearchCustomers(searchString, maxSearchResultsCount, SearchCustomersType.Customers);
                        cancellationToken.ThrowIfCancellationRequested();

                        var discountCustomerCards = customers
                            .Select(customer => {
                                // Card info is looked up only when the customer has a card number;
                                // otherwise the pair carries a null card.
                                var card = customer.CardNumber == null
                                    ? null
                                    : Controller.Services.Discounts.GetCardInfo(discountCardProviders, customer.CardNumber);
                                return new CustomerDiscountCard(customer, card);
                            })
                            .ToList();

                        var result =
                            searchString.IsNullOrWhiteSpace()
                            ? discountCustomerCards.Cast<TSource>().Select(x => new SearchMatches<TSource>(x, true)).ToList()
                            : discountCustomerCards.Cast<TSource>().Select(x => searcher.CheckMatch(x, algorithm)).Where(x => x.IsMatched).ToList();

                        // Example: a cap of 20 with 12 matches leaves 8 slots, so at most 8 extra
                        // cards are taken from the local scan.
                        if (result.Count < maxSearchResultsCount)
                        {
                            // Card numbers already present are collected so that the local scan
                            // cannot add the same card twice.
                            var existingCustomerCards = result.Cast<SearchMatches<CustomerDiscountCard>>().Select(x => x.Object.CardNumber).ToHashSet();

                            var additionalCustomerCards = cardSearcher
                                .Search(searchString, cancellationToken)
                                .Result
                                .Cast<SearchMatches<CustomerDiscountCard>>()
                                .Where(x => !existingCustomerCards.Contains(x.Object.CardNumber))
                                .Cast<SearchMatches<TSource>>()
                                .Take(maxSearchResultsCount - result.Count);

                            result.AddRange(additionalCustomerCards);
                        }

                        return result;
                    }

                    // Any other TSource faults the task, and SearchImpl logs the failure and
                    // clears the processing flag.
                    throw new NotSupportedException(string.Format("FTS doesn't support \"{0}\" type", typeof(TSource)));
                }, cancellationToken);
            }
        }

        #endregion
    }
}
