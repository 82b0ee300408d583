/*
 * Routes magnetic card swipes from readers, plugins and simulated swipes to card parsers and then
 * to registered success or failure handlers. A swipe first goes to plugin notifications and can
 * stop there. Otherwise the track data passes through matching pre-processors and is dispatched on
 * the UI dispatcher. There, parsers are chosen and ordered by the priority of the handlers waiting
 * for their card type. Synchronous parsers run before asynchronous ones, and a success handler
 * that sets Handled stops the rest. Handlers come from this instance and from the view manager,
 * merged by priority and read under one lock, and a disposable holder can limit which priorities
 * take part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Threading;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Ui;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Core.CardParser.Handlers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Controllers.Core.Interfaces;
using Wintellect.PowerCollections;
using IServiceFactory = Brarovo.CashServer.Services.IServiceFactory;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Синглетон.
    /// </summary>
    #region CardProcessor

    public sealed class CardProcessor : CardProcessorBase
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CardProcessor));
        /// <summary>
        /// A single shared argument whose Value is null, given to failure handlers when a parser
        /// failed without a CardParserException reason.
        /// </summary>
        private static readonly EventArgs<object> EmptyCardRollFailedEventArgs = new EventArgs<object>(null);

        /// <summary>
        /// Синглетон.
        /// </summary>
        public static readonly CardProcessor Instance = new CardProcessor();

        /// <summary>
        /// Runs an asynchronous parser's work and receives the parser's ParseMessage and a cancel
        /// stream. The async path reads the parse result right after this delegate returns, so a
        /// replacement must finish the action before returning.
        /// </summary>
        private Action<Action, string, IObservable<string>> executeInBackground;

        /// <summary>
        /// Counts the chosen parsers that have not yet reached a success or failure helper. A value
        /// above zero makes ProcessCardRolledEvent ignore a new swipe. Each helper call lowers it
        /// by one, and every early exit sets it back to zero.
        /// </summary>
        private int remainingParsers;

        /// <summary>
        /// Resolved from the DI container on every access, so each read uses the current
        /// registration.
        /// </summary>
        private static IViewManager ViewManager
        {
            get { return DiHelper.Container.Resolve<IViewManager>(); }
        }

        private readonly object synchronizationHandlersSyncObj = new object();
        /// <summary>
        /// This instance's own handlers, keyed by priority; the ordered keys make lower numbers
        /// come first.
        /// </summary>
        private readonly OrderedDictionary<int, List<CardHandler>> handlers = new OrderedDictionary<int, List<CardHandler>>();
        // Когда currentPriorityThreshold == int.MaxValue, обрабатываются все обработчики.
        private volatile int currentPriorityThreshold = int.MaxValue;

        /// <summary>
        /// Синглетон.
        /// </summary>
        private CardProcessor()
        {
            // The default ignores the message and the cancel stream and runs the action through
            // UiDispatcher.ExecuteWithMessagePumping.
            executeInBackground = (action, message, cancel) => UiDispatcher.ExecuteWithMessagePumping(action);
        }

        /// <summary>Устанавливает делегат, который будет выполняться в фоновом потоке.
        /// Устанавливается главой</summary>
        /// <param name="executeInBackgroundDelegate"></param>
        public void SetExecuteInBackgroundDelegate(Action<Action, string, IObservable<string>> executeInBackgroundDelegate)
        {
            // Null is rejected so the async path always has a delegate to call.
            if (executeInBackgroundDelegate == null) throw new ArgumentNullException(nameof(executeInBackgroundDelegate));
            executeInBackground = executeInBackgroundDelegate;
        }

        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        /// <summary>
        /// Create main key processor.
        /// </summary>
        /// <param name="externalProcessors">External key processors.</param>
        /// <param name="cardReaderConfig">Card reader configuration.</param>
        /// <param name="readerDevicesConfig">Config for external reader devices.</param>
        public override void CreateKeyProcessor(IEnumerable<Processor> externalProcessors, ICardReaderConfig cardReaderConfig, IReaderDevicesConfig readerDevicesConfig)
        {
            // Parsers are registered before the base call, so the parser list logged below already
            // includes them. The boolean passed with each one is forwarded to AddParser unchanged.
            var authCardParser = new IxteMex.Common.Ui.Core.AuthCardParser.AuthCardParser();
            Services.CardParsers.AddParser(authCardParser, true);
            Services.CardParsers.AddParser(new Common.Core.CardParser.DiscountCardParser(), true);
            Services.CardParsers.AddParser(new Common.Core.CardParser.SubstitutionCardParser(), false);
            Services.CardParsers.AddParser(new Common.Core.CardParser.GeneralCardParser(), false);
            Services.CardParsers.AddParser(new Common.Core.CardParser.BraratroCard5CardParser(), false);
            base.CreateKeyProcessor(externalProcessors, cardReaderConfig, readerDevicesConfig);
            // Logs one padded row per registered parser: card type in 15 columns, class name in
            // 30, then Async or Sync.
            Log.InfoFormat("All registered parsers: \n{0}",
                string.Join("\n",
                    Services.CardParsers.RegisteredParsers
                        .Select(p => string.Format("{0,-15}{1,-30}{2}", p.CardType, p.GetType().Name, p is AsyncCardParser ? "Async" : "Sync"))));
        }

        /// <summary>
        ///     Искусственная симуляция слайда карты по считывателю.
        /// </summary>
        /// <param name="card">Данные карты.</param>
        public void ImitateCardRolled(MagnetTrackData card)
        {
            // A null card is ignored without any event.
            if (card != null)
            {
                // The sender is an empty private type, so only pre-processors whose Processors
                // list that nested type's full name are applied to a simulated swipe.
                CardRolledHandler(new ImitatedCardProcessor(), new EventArgs<MagnetTrackData>(card));
            }
        }

        /// <summary>
        /// Обработчик для слайда карты.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="arg">Аргумент события.</param>
        protected override void CardRolledHandler(object sender, EventArgs<MagnetTrackData> arg)
        {
            Log.Info("Card slided " + arg.Value);

            // Plugins are asked only when at least one is subscribed. A plugin that reports the
            // card as handled ends the swipe before any parser runs.
            if (Services.ApiExtensions.Notifications.HasCardScannedHandlers)
            {
                bool handled = false;
                UiDispatcher.Execute(() =>
                {
                    // An empty Track2 is not offered to plugins. It still goes on and is rejected
                    // again in ProcessCardRolledEvent.
                    if (arg.Value.Track2.IsNullOrEmpty())
                    {
                        Log.Warn("Track2 is empty");
                        return;
                    }
                    var readerType = arg.Value.ReaderDevice?.Type ?? default(ReaderDeviceType);
                    handled = Services.ApiExtensions.Notifications.OnCardScanned(arg.Value.Track2, readerType);
                });
                // handled is read right after UiDispatcher.Execute returns, so a plugin's answer
                // counts only if it was set by then.
                if (handled)
                {
                    Log.Info("Card scan handled by plugin, skipping internal processing");
                    return;
                }
            }

            var processorTypeName = sender.GetType().FullName;
            // Pre-processors are picked by comparing the sender's full type name with each entry's
            // Processors. They are applied one after another in registration order, each getting
            // the previous output; with none, the original data passes through.
            var processedTrack = Services.CardParsers.RegisteredPreProcessors.Where(p => p.Processors.Any(pr => pr.FullName == processorTypeName)).Aggregate(arg.Value, (track, preprocessor) => preprocessor.ProcessTrackData(track));

            UiDispatcher.Execute(() => ProcessCardRolledEvent(processedTrack));
        }

        private void ProcessCardRolledEvent(MagnetTrackData trackData)
        {
            if (trackData.Track2.IsNullOrEmpty())
            {
                Log.Warn("Track2 is empty");
                return;
            }

            // Guards against a second swipe while an earlier one still has parsers in flight. The
            // second swipe is dropped, not queued.
            if (remainingParsers > 0)
            {
                Log.Warn("Previous card parsing is in progress, another card was slided too fast");
                return;
            }

            // Read once, so the whole swipe uses a single threshold even if a holder is disposed
            // meanwhile.
            var priorityThreshold = GetPriorityThreshold();

            var inputCardHandlers = ViewManager.InputEvents.CardRollHandlers;

            IReadOnlyList<BaseCardParser> applicableParsers;
            IReadOnlyList<CardHandler> curHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                // For each parser, the priorities up to the threshold that hold a handler of its
                // card type are listed in ascending order, and MoveNext takes the lowest. Parsers
                // with no such handler are dropped. The rest are ordered by that priority, and the
                // stable OrderBy keeps registration order for ties. Example: a parser with
                // handlers at 10 and 100 sorts as 10 and runs before one with a single handler at
                // 50.
                applicableParsers = Services.CardParsers.RegisteredParsers
                    .Select(parser => new
                        {
                            parser,
                            parserHandlers = GetAllHandlers(inputCardHandlers).RangeTo(priorityThreshold, true)
                                .Where(pair => pair.Value.Any(handler => parser.CardType == handler.CardType))
                                .Select(pair => pair.Key)
                        })
                    .Select(a => new { a.parser, priority = a.parserHandlers.GetEnumerator() })
                    .Where(a => a.priority.MoveNext())
                    .OrderBy(a => a.priority.Current)
                    .Select(a => a.parser)
                    .ToList();

                // Snapshot of every handler within the threshold. The helpers later intersect with
                // it, so a handler added after this point is not called for this swipe.
                curHandlers = GetAllHandlers(inputCardHandlers).RangeTo(priorityThreshold, true).SelectMany(a => a.Value).ToList();
            }

            Log.InfoFormat("Parsers for processing: \n{0}",
                string.Join("\n",
                    applicableParsers.Select(p => "\t" + p.CardType + "\t" + p.GetType().Name + "\t" + (p is AsyncCardParser ? "Async" : "Sync")).ToArray()));

            remainingParsers = applicableParsers.Count;

            // Number of chosen parsers per card type. Failures count it down, so failure handlers
            // learn when the last parser of a type has failed.
            var cardTypeWithCountOfNotProcessedParsers = applicableParsers.GroupBy(p => p.CardType).ToDictionary(i => i.Key, i => i.Count());
            Log.InfoFormat("Handlers for processing: \n{0}", string.Join("\n", curHandlers.Select(h => "\t" + h.CardType + "\t" + h.GetType().Name).ToArray()));

            try
            {
                // All synchronous parsers run first and all asynchronous ones after, whatever
                // their priority order. Filtering the ordered list keeps priority order within
                // each group.
                var isProcessedInSync = ProcessCardRolledWithSyncParsers(applicableParsers.Where(parser => !(parser is AsyncCardParser)).ToList(), trackData, curHandlers, cardTypeWithCountOfNotProcessedParsers);
                if (isProcessedInSync)
                {
                    remainingParsers = 0;
                    return;
                }

                ProcessCardRolledWithAsyncParsers(applicableParsers.OfType<AsyncCardParser>().ToList(), trackData, curHandlers, cardTypeWithCountOfNotProcessedParsers);
            }
            catch
            {
                // Any exception escaping the parsers or handlers resets the counter, so later
                // swipes are not blocked, and is then rethrown.
                remainingParsers = 0;
                throw;
            }
        }

        private bool ProcessCardRolledWithSyncParsers(IReadOnlyList<BaseCardParser> syncParsers, MagnetTrackData trackData, IReadOnlyList<CardHandler> curHandlers, IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers)
        {
            foreach (var parser in syncParsers)
            {
                // Начали парсить тип карты (с учётом add-in-ов).
                var cardType = parser.CardType;

                // Only handlers of this parser's card type from the snapshot are offered its
                // result.
                var cardTypeHandlers = curHandlers.Where(handler => handler.CardType == cardType).ToList();
                ICardInfo cardInfo = null;
                object parsingFailedReasons = null;
                try
                {
                    // Only CardParserException is turned into a failure reason; any other
                    // exception leaves this method and is handled by the caller's catch.
                    cardInfo = parser.Parse(trackData);
                }
                catch (CardParserException ex)
                {
                    parsingFailedReasons = ex.Reason;
                }
                if (cardInfo != null)
                {
                    // An unhandled success goes on to the next parser and does not lower the
                    // per-type failure count.
                    if (CallCardRolledSuccessHandlers(cardTypeHandlers.Select(handler => handler.SuccessHandler), cardType, cardInfo))
                    {
                        return true;
                    }
                }
                else
                {
                    var isProcessedAllCardTypeParsers = GetIsProcessedAllCardTypeParsers(cardTypeWithCountOfNotProcessedParsers, cardType);

                    // The reason from the exception, if any, is wrapped in new event arguments.
                    // Otherwise null is passed, and the helper replaces it with the shared empty
                    // arguments.
                    CallCardRolledFailedHandlers(cardTypeHandlers.Select(handler => handler.FailedHandler).Where(a => a != null), cardType, parsingFailedReasons != null ? new EventArgs<object>(parsingFailedReasons) : null, isProcessedAllCardTypeParsers);
                }
            } // foreach (var parser
            // Reached when no success handler set Handled, so the asynchronous parsers still run.
            return false;
        }

        private void ProcessCardRolledWithAsyncParsers(IReadOnlyList<AsyncCardParser> asyncParsers, MagnetTrackData trackData, IReadOnlyList<CardHandler> curHandlers, IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers)
        {
            foreach (var parser in asyncParsers)
            {
                // Начали парсить тип карты (с учётом add-in-ов).
                var cardType = parser.CardType;

                var cardTypeHandlers = curHandlers.Where(handler => handler.CardType == cardType).ToList();
                ICardInfo cardInfo = null;
                object parsingFailedReasons = null;
                try
                {
#pragma warning disable CS0618
                    // The result is assigned inside the closure, so cardInfo below holds it only
                    // if the delegate has already run the action. A CardParserException is caught
                    // here only if the delegate lets it through.
                    executeInBackground(() => cardInfo = parser.Parse(trackData), parser.ParseMessage, null);
#pragma warning restore CS0618
                }
                catch (CardParserException ex)
                {
                    parsingFailedReasons = ex.Reason;
                }
                if (cardInfo != null)
                {
                    // As in the synchronous path, a handled success stops the remaining
                    // asynchronous parsers.
                    if (CallCardRolledSuccessHandlers(cardTypeHandlers.Select(handler => handler.SuccessHandler), cardType, cardInfo))
                    {
                        // The async path resets the counter itself because the caller does not
                        // look at its outcome.
                        remainingParsers = 0;
                        return;
                    }
                }
                else
                {
                    bool isProcessedAllCardTypeParsers = GetIsProcessedAllCardTypeParsers(cardTypeWithCountOfNotProcessedParsers, cardType);

                    var failedHandlers = cardTypeHandlers.Select(handler => handler.FailedHandler).Where(a => a != null);
                    CallCardRolledFailedHandlers(failedHandlers, cardType, parsingFailedReasons != null ? new EventArgs<object>(parsingFailedReasons) : null, isProcessedAllCardTypeParsers);
                }
            }
        }

        /// <summary>
        /// Lowers the remaining count for the card type and returns true when it reaches zero.
        /// Example: two parsers of type X both failing give 2→1 (false), then 1→0 (true). A card
        /// type missing from the dictionary makes the indexer throw.
        /// </summary>
        private static bool GetIsProcessedAllCardTypeParsers(IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers, string cardType)
        {
            if (cardTypeWithCountOfNotProcessedParsers == null) throw new ArgumentNullException(nameof(cardTypeWithCountOfNotProcessedParsers));
            if (cardType == null) throw new ArgumentNullException(nameof(cardType));

            // считаем кол-во проигоренированных и не обработанных парсеров, если кол-во стало 0 - то процессим failed
            return --cardTypeWithCountOfNotProcessedParsers[cardType] == 0;
        }

        private bool CallCardRolledSuccessHandlers(IEnumerable<EventHandler<CardRolledEventArgs>> beforeProcessHandlers, string cardType, ICardInfo cardInfo)
        {
            // Decremented before the handlers run, so a handler that throws still leaves the count
            // lowered; the caller's catch then resets it.
            --remainingParsers;

            var cardArgs = new CardRolledEventArgs(cardInfo);

            IList<EventHandler<CardRolledEventArgs>> successHandlers;
            var inputCardHandlers = ViewManager.InputEvents.CardRollHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                // The handler list is read again under the lock and intersected with the snapshot.
                // Handlers removed since the snapshot are skipped, duplicates collapse to one, and
                // calls follow ascending priority.
                successHandlers =
                    GetAllHandlers(inputCardHandlers).Values.SelectMany(a => a)
                        .Where(handler => handler.CardType == cardType)
                        .Select(handler => handler.SuccessHandler)
                        .Intersect(beforeProcessHandlers)
                        .ToList();
            }

            foreach (var handler in successHandlers)
            {
                handler(this, cardArgs);
                // The first handler that sets Handled stops the loop, and later handlers of the
                // same card type are not called.
                if (cardArgs.Handled)
                {
                    return true;
                }
            }
            return false;
        }

        private void CallCardRolledFailedHandlers(IEnumerable<Action<object, EventArgs<object>, bool>> beforeProcessHandlers, string cardType, EventArgs<object> eventArgs, bool isProcessed)
        {
            --remainingParsers;

            IList<Action<object, EventArgs<object>, bool>> failedHandlers;
            var inputCardHandlers = ViewManager.InputEvents.CardRollHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                // Built the same way as the success list, with null failure handlers removed
                // first.
                failedHandlers =
                    GetAllHandlers(inputCardHandlers).Values.SelectMany(a => a)
                        .Where(handler => handler.CardType == cardType)
                        .Select(handler => handler.FailedHandler)
                        .Where(a => a != null)
                        .Intersect(beforeProcessHandlers)
                        .ToList();
            }

            // Every matching failure handler is called, none can stop the others, and the same
            // isProcessed flag goes to each.
            failedHandlers.ForEach(handler => handler(this, eventArgs ?? EmptyCardRollFailedEventArgs, isProcessed));
        }

        /// <summary>Добавляет обработчик слайда карты заданного типа.</summary>
        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, string type)
        {
            // Both shorter overloads use priority 100. A holder with a threshold below 100 leaves
            // these handlers out.
            AddCardRolledHandler(cardRolledHandler, null, type, 100);
        }

        /// <summary>Добавляет обработчик слайда карты заданного типа.</summary>
        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> failedHandler, string type)
        {
            AddCardRolledHandler(cardRolledHandler, failedHandler, type, 100);
        }

        /// <summary>Добавляет обработчик слайда карты заданного типа.</summary>
        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> failedHandler, string type, int priority)
        {
            lock (synchronizationHandlersSyncObj)
            {
                // GetCurrentHandlers creates the list for a new priority, and the lock keeps this
                // change apart from the reads done during parsing.
                GetCurrentHandlers(priority).Add(new CardHandler(type, cardRolledHandler, failedHandler));
            }
        }

        /// <summary>Удаляет обработчик слайда карты заданного типа.</summary>
        public override void RemoveCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler)
        {
            lock (synchronizationHandlersSyncObj)
            {
                // Matches on the success delegate across every priority, copies the pairs with
                // ToList before removing, and leaves empty priority lists in place. Handlers
                // supplied by the view manager are not touched.
                foreach (var h in handlers.SelectMany(h => h.Value.Where(r => r.SuccessHandler == cardRolledHandler).Select(t => new KeyValuePair<int, CardHandler>(h.Key, t))).ToList())
                {
                    GetCurrentHandlers(h.Key).Remove(h.Value);
                }
            }
        }

        /// <summary>
        /// Обработчик события "начало слайда карты".
        /// </summary>
        protected override void CardRollStartedHandler(object sender, EventArgs e)
        {
            // Plugins are told about the scan before the view manager's start handlers, and both
            // run through the UI dispatcher.
            UiDispatcher.Execute(() =>
            {
                if (Services.ApiExtensions.Notifications.HasCardScanningHandlers)
                    Services.ApiExtensions.Notifications.OnCardScanning();

                foreach (var handler in ViewManager.InputEvents.CardRollStartedHandlers)
                    handler(sender, e);
            });
        }

        /// <summary>
        /// Обработчик события "окончание слайда карты".
        /// </summary>
        protected override void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs e)
        {
            UiDispatcher.Execute(() =>
            {
                // Plugins hear about a failed scan only when the completed swipe carried no data.
                // The view manager's completion handlers are called either way.
                if (!e.HasData)
                {
                    if (Services.ApiExtensions.Notifications.HasCardScanningFailedHandlers)
                        Services.ApiExtensions.Notifications.OnCardScanningFailed();
                }

                foreach (var handler in ViewManager.InputEvents.CardRollCompletedHandlers)
                    handler(sender, e);
            });
        }

        /// <summary>
        /// Обработчик события "ошибка слайда карты".
        /// </summary>
        protected override void CardRollFailedHandler(object sender, EventArgs<object> e)
        {
            UiDispatcher.Execute(() =>
            {
                if (Services.ApiExtensions.Notifications.HasCardScanningFailedHandlers)
                    Services.ApiExtensions.Notifications.OnCardScanningFailed();

                foreach (var handler in ViewManager.InputEvents.CardRollFailedHandlers)
                    handler(sender, e);

                // After the reader reports an error, every failure handler is told as well, after
                // the plugin and view manager handlers.
                ProcessorOnErrorEvent(e);
            });
        }

        private void ProcessorOnErrorEvent(EventArgs<object> e)
        {
            var inputCardHandlers = ViewManager.InputEvents.CardRollHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                // Ignores card type and the priority threshold, and passes isProcessed as true.
                // The handlers run while the lock is held, so they run before any other handler
                // list can change.
                var allHandlers = GetAllHandlers(inputCardHandlers).SelectMany(item => item.Value).Where(handler => handler.FailedHandler != null).ToList();
                allHandlers.ForEach(handler => handler.FailedHandler(this, e, true));
            }
        }

        public override IDisposable CreateProcessorPriorityThresholdHolder(int priorityThreshold)
        {
            // int.MaxValue is reserved to mean no threshold, so it cannot be set as one.
            if (priorityThreshold == int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(priorityThreshold));

            // The threshold is set only if none is active, in one atomic step. A second holder
            // created while the first is undisposed throws.
            if (Interlocked.CompareExchange(ref currentPriorityThreshold, priorityThreshold, int.MaxValue) != int.MaxValue)
                throw new InvalidOperationException("ProcessorPriorityThreshold already set.");

            // Disposing restores int.MaxValue, so every priority takes part again.
            return Disposable.Create(() => { currentPriorityThreshold = int.MaxValue; });
        }

        private int GetPriorityThreshold()
        {
            return currentPriorityThreshold;
        }

        private IList<CardHandler> GetCurrentHandlers(int priority)
        {
            // Returns the live list stored in the dictionary, so callers change this instance's
            // handlers directly and must hold the lock.
            return handlers.GetOrAdd(priority, i => new List<CardHandler>());
        }

        private OrderedDictionary<int, IList<CardHandler>> GetAllHandlers(IReadOnlyDictionary<int, IReadOnlyCollection<CardHandler>> inputCardHandlers)
        {
            if (inputCardHandlers == null)
                throw new ArgumentNullException(nameof(inputCardHandlers));

            var allHandlers = new OrderedDictionary<int, IList<CardHandler>>();
            // This instance's lists are copied, so adding the view manager's handlers below does
            // not change the stored lists.
            allHandlers.AddMany(handlers.ToDictionary(kvp => kvp.Key, kvp => (IList<CardHandler>)kvp.Value.ToList()));

            foreach (var inputCardHandler in inputCardHandlers)
            {
                // At a shared priority, the view manager's handlers follow this instance's; a new
                // priority gets a copied list. The result stays ordered by ascending priority.
                if (allHandlers.ContainsKey(inputCardHandler.Key))
                    allHandlers[inputCardHandler.Key].AddRange(inputCardHandler.Value);
                else
                    allHandlers.Add(inputCardHandler.Key, inputCardHandler.Value.ToList());
            }

            return allHandlers;
        }

        private sealed class ImitatedCardProcessor
        {
        }
    }
    #endregion
}
