/*
 * Runs the address search in the background after a short delay, cancelling the previous search
 * whenever a new one starts. SearchImpl checks the search string, starts the searcher with a fresh
 * token and applies the results on the synchronization context captured in the constructor, but
 * only if that search is still the latest one. Failures other than cancellation flag the model and
 * are logged, and disposal cancels any pending search.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.ApplicationLogging;

namespace IxteMex.Controllers
{
    /// <summary>
    /// WORKAROUND: асинхронный контроллер только для одного поля, т.к. во втором логика очистки полей при поиске нового города
    /// небезопасно уводить в Task, в остальном не отличается от базового
    /// Реализация синхронного контроллера не подходит, реализация асинхронного без порождения таски также не подходит,
    /// опять таки в контроллерах для двух полей
    /// </summary>
    internal sealed class AsyncLine1SearchController<TSource, TResult> : StringSearchController<TSource, TResult> where TResult : StringSearchModel<TSource>
    {
        private sealed class AsyncSearcher : IAsyncSearcher
        {
            public Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken)
            {
                // The 200 ms delay acts as a debounce: if the token is cancelled during the delay,
                // the continuation is cancelled too, so no search runs for superseded input.
                return Task.Delay(searchStartDelay, cancellationToken)
                    .ContinueWith(_ => {
                        var itemsToReturn = Controller.Services.Search.SearchAddress(searchString);
                        // The checks after the blocking search call and after building the list
                        // let a cancelled search end as cancelled instead of returning stale
                        // matches.
                        cancellationToken.ThrowIfCancellationRequested();
                        var result = itemsToReturn.Cast<TSource>().Select(x => new SearchMatches<TSource>(x, true)).ToList().AsReadOnly();
                        cancellationToken.ThrowIfCancellationRequested();
                        return (IReadOnlyCollection<SearchMatches<TSource>>)result;
                    }, cancellationToken);
            }

            private readonly TimeSpan searchStartDelay = TimeSpan.FromMilliseconds(200);
        }

        private interface IAsyncSearcher
        {
            Task<IReadOnlyCollection<SearchMatches<TSource>>> Search(string searchString, CancellationToken cancellationToken);
        }

        private readonly IAsyncSearcher asyncSearcher;
        private CancellationTokenSource cancellationTokenSource = null!;
        private Task<IReadOnlyCollection<SearchMatches<TSource>>>? lastSearchTask;
        private readonly TaskScheduler tasksScheduler;

        public AsyncLine1SearchController(IStringSearchModel<TSource, TResult> model, IPopup popup) : base(model, popup)
        {
            // This must run on a thread with a synchronization context, because the model is later
            // updated through this scheduler and FromCurrentSynchronizationContext throws without
            // one.
            tasksScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            asyncSearcher = new AsyncSearcher();
            cancellationTokenSource = new CancellationTokenSource();
        }

        protected override void SearchImpl()
        {
            // Cancelling first stops any earlier delay or search, so at most one search is live
            // per controller.
            cancellationTokenSource.Cancel();
            cancellationTokenSource = new CancellationTokenSource();

            // Strings shorter than four characters, such as "abc", do not start a search; the
            // model shows the error and an empty list instead.
            if (Model.SearchString.Length < 4)
            {
                Model.IsErrorMinSearchStringSymbols = true;
                Model.UpdateAddrItems(new List<Brarovo.CashServer.Services.Data.Address>());
                return;
            }

            Model.IsErrorMinSearchStringSymbols = false;
            Model.IsSearchProcessing = true;
            lastSearchTask = asyncSearcher.Search(Model.SearchString, cancellationTokenSource.Token);

            lastSearchTask.ContinueWith(t => {
                // A slower, older search can finish after a newer one started, so only the task
                // still stored in lastSearchTask may update the model.
                if (t == lastSearchTask)
                    UpdateModelBySearchResults(t.Result, Model.WhereFunc);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, tasksScheduler);

            lastSearchTask.HandleExceptions(e => {
                // Cancellations only mean that a newer search or disposal replaced this one, so
                // they are ignored rather than reported as errors.
                if (e.Flatten().InnerExceptions.All(ex => ex is TaskCanceledException || ex is OperationCanceledException))
                    return;
                Model.IsSearchProcessing = false;
                Model.IsErrorInSearch = true;
                Log.ErrorFormat("Exception on searching [{0}]: {1}", Model.SearchString, e);
            }, tasksScheduler);
        }

        protected override void DisposeCore()
        {
            // Cancelling before disposing the source stops the pending delay or search.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            base.DisposeCore();
        }
    }
}
