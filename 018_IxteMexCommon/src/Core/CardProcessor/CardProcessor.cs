/*
 * Routes magnetic card swipes to registered card-type handlers through a singleton processor. A
 * swipe is first passed through the preprocessors matched to the reader's type. It is then handled
 * on the UI dispatcher. Parsers whose card type has a handler within the current priority
 * threshold are ordered by their lowest such priority and run, synchronous ones first.
 * Asynchronous ones run only if no success handler marked the card handled. Handlers live in a
 * lock-guarded map from priority to lists, which registration, removal and processing all share.
 * Multi-card handlers register one sub-handler per card type and fire their own callbacks once
 * every type has an outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using log4net;
using IxteMex.Common.Core.CardParser;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Wintellect.PowerCollections;

namespace IxteMex.Common.Core.CardProcessor
{
    public sealed class CardProcessor: CardProcessorBase
    {
        /// <summary>
        /// When true, only parsers whose card type is "auth" are run, applied after the priority
        /// filtering.
        /// </summary>
        public bool ProcessOnlyAuthCards { get; set; }

        /// <summary>
        /// The default runner ignores the message and cancel observable and runs the action through
        /// the UI dispatcher with message pumping. The async path reads the parse result right
        /// after this delegate returns, so any replacement must finish the action before returning.
        /// </summary>
        private CardProcessor() : base()
        {
            executeInBackground = (action, message, cancelObservable) => UiDispatcher.ExecuteWithMessagePumping(action);
        }

        /// <summary>
        /// Replaces how async parsers are run; null is rejected so the async path always has a
        /// runner.
        /// </summary>
        public void SetExecuteInBackgroundDelegate(Action<Action, string, IObservable<string>> executeInBackgroundDelegate)
        {
            if (executeInBackgroundDelegate == null)
                throw new ArgumentNullException("executeInBackgroundDelegate");
            executeInBackground = executeInBackgroundDelegate;
        }

        /// <summary>
        /// Calls are removed from builds without the DEBUG symbol. The empty ImitatedCardProcessor
        /// serves as sender, so only preprocessors registered for its type name are applied. A null
        /// card is ignored.
        /// </summary>
        [Conditional("DEBUG")]
        public void ImitateCardRolled(MagnetTrackData card)
        {
            if (card != null)
            {
                ProcessorOnCardRolledHandler(new ImitatedCardProcessor(), new EventArgs<MagnetTrackData>(card));
            }
        }

        /// <summary>
        /// A reader error goes to every failure handler at every priority, ignoring the threshold.
        /// It passes isProcessed true, so multi-card sub-handlers count it as their type's outcome.
        /// The handler list is copied under the lock before the calls.
        /// </summary>
        protected override void ProcessorOnErrorEvent(object sender, EventArgs<object> e)
        {
            lock (synchronizationHandlersSyncObj)
            {
                handlers.SelectMany(item => item.Value).Where(handler => handler.FailedHandler != null).ToList()
                    .ForEach(handler => handler.FailedHandler(this, e, true));
            }
        }

        protected override void ProcessorOnCardRolledHandler(object sender, EventArgs<MagnetTrackData> arg)
        {
            Log.InfoFormat("Card slided {0}", arg.Value);
            // Preprocessors are matched by the sender's runtime type name and folded in the order
            // RegisteredPreProcessors yields them, each receiving the previous one's output. With
            // no match, the original track is used unchanged.
            var processorTypeName = sender.GetType().FullName;
            var processedTrack = Services.CardParsers.RegisteredPreProcessors.Where(p => p.Processors.Any(pr => pr.FullName == processorTypeName))
                .Aggregate(arg.Value, (track, preprocessor) => preprocessor.ProcessTrackData(track));
            // Parsing and handler calls are marshalled to the UI dispatcher rather than run on the
            // thread that raised the event.
            UiDispatcher.Execute(() =>
            {
                ProcessCardRolledEvent(processedTrack);
            });
        }

        private void ProcessCardRolledEvent(MagnetTrackData trackData)
        {
            // A swipe arriving while the previous one still has unreported parsers is dropped, not
            // queued.
            if (remainingParsers > 0)
            {
                Log.Warn("Previous card parsing is in progress, another card was slided too fast");
                return;
            }

            // This is Int32.MaxValue unless a threshold holder is active; only handler priorities
            // up to and including this value take part.
            var priority = GetPriorityThreshold();

            IReadOnlyList<BaseCardParser> parsers;
            IReadOnlyList<CardHandler> curHandlers;
            Dictionary<string, int> cardTypeWithCountOfNotProcessedParsers;
            lock (synchronizationHandlersSyncObj)
            {
                // Each parser takes the first, and so lowest, priority key among handlers of its
                // card type within the threshold, since the ordered dictionary yields keys
                // ascending. Parsers without such a handler are dropped. Example: auth handlers at
                // 10 and 100 with a discount handler at 50 orders auth, then discount. OrderBy is
                // stable, so equal priorities keep RegisteredParsers order.
                var allParsers =
                    // Отображаем каждый процессор в пару (процессор, набор приоритетов)
                    (from parser in Services.CardParsers.RegisteredParsers
                     // набор приоритетов составляем путем выбора и преобразования
                     let parserHandlers = from pair in handlers.RangeTo(priority, true)
                                          // оставляем только хендлеры которые с тем же типом карт что и обрабатывает парсер
                                          where pair.Value.Any(handler => parser.CardType == handler.CardType)
                                          // выбираем приоритет
                                          select pair.Key
                     select new { parser, parserHandlers })
                        // преобразуем пару в пару (процессор, итератор приоритетов)
                        .Select(c => new { c.parser, priority = c.parserHandlers.GetEnumerator() })
                        // убираем процессоры, у которых нет хэндлеров
                        .Where(c => c.priority.MoveNext())
                        // преобразуем в пару (приоритет, процессор) для сортировки
                        .Select(c => new { priority = c.priority.Current, c.parser })
                        // Сортируем
                        .OrderBy(c => c.priority)
                        // берем непосредственно процессор из пары
                        .Select(c => c.parser);

                if (ProcessOnlyAuthCards)
                {
                    allParsers = allParsers.Where(p => p.CardType == "auth");
                }

                // The list is materialized inside the lock, so later handler changes don't alter
                // this swipe's parser set.
                parsers = allParsers.ToList();

                // Snapshot of the handlers the threshold allows; the success and failure calls
                // later intersect it with the live handlers.
                curHandlers = handlers.RangeTo(priority, true).SelectMany(c => c.Value).ToList();
            }

            Log.InfoFormat("Parsers for processing: \n{0}", string.Join("\n",
                parsers.Select(p => string.Format("\t{0}\t{1}\t{2}", p.CardType, p.GetType().Name,
                    p is AsyncCardParser ? "Async" : "Sync")).ToArray()));
            // Each parser's outcome calls either the success or the failure routine, and each
            // routine decrements this counter, so it reaches zero once every parser has reported.
            remainingParsers = parsers.Count;

            // Per-type parser count, decremented on each failure so failure handlers learn when
            // the last parser of a type has failed. Example: two discount parsers give 2; the
            // first failure leaves 1 (isProcessed false) and the second leaves 0 (true).
            cardTypeWithCountOfNotProcessedParsers = parsers.GroupBy(p => p.CardType).ToDictionary(i => i.Key, i => i.Count());

            Log.InfoFormat("Handlers for processing: \n{0}", string.Join("\n", curHandlers.Select(h => string.Format("\t{0}\t{1}", h.CardType, h.GetType().Name)).ToArray()));

            // If a sync success handler sets Handled, the async parsers never run, so the counter
            // is cleared because they will never report.
            if (!ProcessCardRolledWithSyncParsers(
                    parsers.Where(parser => !(parser is AsyncCardParser)).ToList(), trackData, curHandlers,
                    cardTypeWithCountOfNotProcessedParsers))
            {
                ProcessCardRolledWithAsyncParsers(parsers.OfType<AsyncCardParser>().ToList(), trackData, curHandlers,
                    cardTypeWithCountOfNotProcessedParsers);
            }
            else
            {
                remainingParsers = 0;
            }
        }

        /// <summary>
        /// Returns true as soon as a success handler sets Handled, leaving later sync parsers
        /// unrun. A CardParserException becomes the failure reason. A null result without an
        /// exception is reported with null arguments, which are later replaced by the empty
        /// arguments. Other exceptions are not caught here.
        /// </summary>
        private bool ProcessCardRolledWithSyncParsers(IReadOnlyList<BaseCardParser> syncParsers, MagnetTrackData trackData,
            IReadOnlyList<CardHandler> curHandlers, IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers)
        {
            foreach (var parser in syncParsers)
            {
                var type = parser.CardType;
                var cardHandlers = curHandlers.Where(handler => handler.CardType == type).ToList();
                ICardInfo cardInfo = null;
                object failInfo = null;
                try
                {
                    cardInfo = parser.Parse(trackData);
                }
                catch (CardParserException ex)
                {
                    failInfo = ex.Reason;
                }

                // A success does not decrement the per-type count; only failures do.
                if (cardInfo != null)
                {
                    if (CallCardRolledSuccessHandlers(
                        cardHandlers.Select(handler => handler.SuccessHandler), // хэндлеры для обявления мультикарты
                        type, // тип карты
                        cardInfo)) // информация по карте
                    {
                        return true;
                    }
                }
                else
                {
                    var isProcessed = GetIsProcessedAllCardTypeParsers(cardTypeWithCountOfNotProcessedParsers, type);
                    CallCardRolledFailedHandlers(
                        cardHandlers.Select(handler => handler.FailedHandler).Where(c => c != null), // хэндлеры ошибки чтения карты
                        type, // тип карты
                        failInfo != null ? new EventArgs<object>(failInfo) : null, // аргументы хэндлера
                        isProcessed); // обработан ли тип карты
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the sync path, except each parse goes through the background runner with the
        /// parser's message and no cancel observable. A handled success does not stop the remaining
        /// async parsers.
        /// </summary>
        private void ProcessCardRolledWithAsyncParsers(IReadOnlyList<AsyncCardParser> asyncParsers, MagnetTrackData trackData,
            IReadOnlyList<CardHandler> curHandlers, IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers)
        {
            foreach (var parser in asyncParsers)
            {
                var type = parser.CardType;
                var cardHandlers = curHandlers.Where(handler => handler.CardType == type).ToList();

                ICardInfo cardInfo = null;
                object failInfo = null;
                try
                {
                    // cardInfo is assigned inside the closure and read as soon as this call
                    // returns.
                    executeInBackground(() =>
                    {
                        cardInfo = parser.Parse(trackData);
                    }, parser.ParseMessage, null);
                }
                catch (CardParserException ex)
                {
                    failInfo = ex.Reason;
                }

                if (cardInfo != null)
                {
                    CallCardRolledSuccessHandlers(
                        cardHandlers.Select(handler => handler.SuccessHandler), // хэндлеры для объявления мультикарты
                        type, // тип карты
                        cardInfo); // информация по карте
                }
                else
                {
                    var isProcessed = GetIsProcessedAllCardTypeParsers(cardTypeWithCountOfNotProcessedParsers, type);
                    CallCardRolledFailedHandlers(
                        cardHandlers.Select(handler => handler.FailedHandler).Where(c => c != null), // хэндлеры ошибки чтения карты
                        type, // тип карты
                        failInfo != null ? new EventArgs<object>(failInfo) : null, // аргументы хэндлера
                        isProcessed); // обработан ли тип карты
                }
            }
        }

        /// <summary>
        /// Decrements the stored count for the card type in place and reports whether it reached
        /// zero. The type must already be a key, since the indexer throws KeyNotFoundException
        /// otherwise.
        /// </summary>
        private static bool GetIsProcessedAllCardTypeParsers(IDictionary<string, int> cardTypeWithCountOfNotProcessedParsers,
            string cardType)
        {
            if (cardTypeWithCountOfNotProcessedParsers == null) throw new ArgumentNullException("cardTypeWithCountOfNotProcessedParsers");
            if (cardType == null) throw new ArgumentNullException("cardType");

            var count = --cardTypeWithCountOfNotProcessedParsers[cardType];
            return count == 0;
        }

        /// <summary>
        /// Handlers are re-read under the lock and intersected with the snapshot taken when the
        /// swipe started. Handlers removed meanwhile are skipped, ones added meanwhile aren't
        /// called, and order follows the live priority order. Intersect also drops duplicates, with
        /// delegates comparing equal by target and method. The first handler that sets Handled ends
        /// the loop with true.
        /// </summary>
        private bool CallCardRolledSuccessHandlers(IEnumerable<EventHandler<CardRolledEventArgs>> beforeProcessHandlers, string cardType, ICardInfo cardInfo)
        {
            // The counter drops before any handler runs, so this parser counts as reported even if
            // a handler throws.
            remainingParsers--;
            var eventArgs = new CardRolledEventArgs(cardInfo);
            IList<EventHandler<CardRolledEventArgs>> successHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                // находим те, что и до обработки и после
                successHandlers =
                    handlers.Values.SelectMany(c => c)
                        .Where(handler => handler.CardType == cardType)
                        .Select(handler => handler.SuccessHandler)
                        .Intersect(beforeProcessHandlers)
                        .ToList();
            }
            foreach (var successHandler in successHandlers)
            {
                successHandler(this, eventArgs);
                if (eventArgs.Handled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same intersection as the success path, but every matching failure handler is
        /// called. Null arguments become the shared empty arguments, whose Value is null.
        /// </summary>
        private void CallCardRolledFailedHandlers(IEnumerable<Action<object, EventArgs<object>, bool>> beforeProcessHandlers, string cardType, EventArgs<object> eventArgs, bool isProcessed)
        {
            remainingParsers--;
            IList<Action<object, EventArgs<object>, bool>> failedHandlers;
            lock (synchronizationHandlersSyncObj)
            {
                failedHandlers =
                        handlers.Values.SelectMany(c => c)
                        .Where(handler => handler.CardType == cardType)
                        .Select(handler => handler.FailedHandler)
                        .Where(c => c != null)
                        .Intersect(beforeProcessHandlers)
                        .ToList();
            }
            failedHandlers.ForEach(handler => handler(this, eventArgs ?? EmptyCardRollFailedEventArgs, isProcessed));
        }

        /// <summary>
        /// Registers at the default priority 100 with no failure handler.
        /// </summary>
        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, string type)
        {
            AddCardRolledHandler(cardRolledHandler, null, type);
        }

        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler,
            EventHandler<EventArgs<object>> failedHandler,
            string type)
        {
            lock (synchronizationHandlersSyncObj)
            {
                // The CardHandler constructor wraps the two-argument failure handler so it ignores
                // isProcessed. A null failure handler stays null and is filtered out when failures
                // are reported.
                GetHandlers(100).Add(new CardHandler(type, cardRolledHandler, failedHandler));
            }
            ClaimProcessors(false);
        }

        public override void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler,
            EventHandler<EventArgs<object>> failedHandler,
            string type,
            int priority)
        {
            lock (synchronizationHandlersSyncObj)
            {
                GetHandlers(priority).Add(new CardHandler(type, cardRolledHandler, failedHandler));
            }
            ClaimProcessors(false);   
        }

        /// <summary>
        /// Uses the default priority 100 and no overall failure handler.
        /// </summary>
        public override void AddMultCardRolledHandler(EventHandler<MultiCardRolledEventArgs> multCardRolledHandler, IEnumerable<SubCardHandlerInfo> types)
        {
            AddMultCardRolledHandler(multCardRolledHandler, null, types, 100);
        }

        public override void AddMultCardRolledHandler(EventHandler<MultiCardRolledEventArgs> multCardRolledHandler,
            EventHandler<EventArgs<object>> failedHandler, IEnumerable<SubCardHandlerInfo> types, int priority)
        {
            var multiCardHandler = new MultiCardHandler(types, multCardRolledHandler, failedHandler);
            // Dictionary.Add throws if the same success delegate is registered twice.
            // RemoveMultCardRolledHandler later uses this key to find the sub-handlers.
            multHandlers.Add(multCardRolledHandler, multiCardHandler);
            lock (synchronizationHandlersSyncObj)
            {
                foreach (var subCardHandler in multiCardHandler.CardHandlers)
                {
                    // The new CardHandler copies the sub-handler's delegates, so removal by its
                    // SuccessHandler finds it and callbacks still update the sub-handler's state.
                    GetHandlers(priority).Add(new CardHandler(subCardHandler.CardType, subCardHandler.SuccessHandler, subCardHandler.FailedHandler));    
                }
            }
            ClaimProcessors(false);
        }

        #region Выделенные классы

        /// <summary>
        /// One registration: a card type, its success delegate and an optional three-argument
        /// failure delegate. The failure delegate's bool is true once every parser of the type has
        /// failed, or on a reader error.
        /// </summary>
        private class CardHandler
        {
            public string CardType { get; private set; }

            public EventHandler<CardRolledEventArgs> SuccessHandler { get; protected set; }
            public Action<object, EventArgs<object>, bool> FailedHandler { get; protected set; }

            protected CardHandler(string cardType)
            {
                CardType = cardType;
            }

            /// <summary>
            /// Adapts a plain failure handler by dropping the isProcessed flag.
            /// </summary>
            public CardHandler(string cardType, EventHandler<CardRolledEventArgs> successHandler, EventHandler<EventArgs<object>> failedHandler)
            {
                CardType = cardType;
                SuccessHandler = successHandler;
				if (failedHandler != null)
					FailedHandler = (sender, args, isProcessed) => failedHandler(sender, args);
            }

            public CardHandler(string cardType, EventHandler<CardRolledEventArgs> successHandler, Action<object,  EventArgs<object>, bool> failedHandler)
            {
                CardType = cardType;
                SuccessHandler = successHandler;
                FailedHandler = failedHandler;
            }
        }

        /// <summary>
        /// Tracks one card type's outcome inside a multi-card handler. Its delegates write into
        /// this object's state, then ask the owner to try finishing.
        /// </summary>
        private sealed class SubCardHandler : CardHandler
        {
            public bool IsProcessed { get; private set; }

            public bool Mandatory { get; private set; }

            public ICardInfo CardInfo { get; private set; }

            public object FailInfo { get; private set; }

            public SubCardHandler(SubCardHandlerInfo cardType, MultiCardHandler multiCardHandler)
                : base(cardType.CardType)
            {
                Mandatory = cardType.Mandatory;
                // A successful parse marks the type done and clears any earlier failure. If this
                // completes the multi-card success, Handled stops further handlers and, on the
                // sync path, further parsers.
                SuccessHandler = (_, args) =>
                {
                    CardInfo = args.CardInfo;
                    FailInfo = null;
                    IsProcessed = true;
                    if (multiCardHandler.TryFinish())
                    {
                        args.Handled = true;
                    }
                };
                // A failure marks the type done only once all its parsers have failed, so one
                // failure among several parsers leaves it pending. The reason is stored either
                // way.
                FailedHandler = (_, args, isProcessed) =>
                {
                    if (isProcessed)
                        IsProcessed = true;

                    FailInfo = args.Value;
                    multiCardHandler.TryFinish();
                };
            }

            /// <summary>
            /// Runs after every completion attempt that found all types processed, so the next
            /// swipe starts with empty state.
            /// </summary>
            public void Reset()
            {
                IsProcessed = false;
                CardInfo = null;
                FailInfo = null;
            }
        }

        /// <summary>
        /// Combines sub-handlers for several card types into one success and failure callback pair,
        /// fired once every type has an outcome.
        /// </summary>
        private sealed class MultiCardHandler
        {
            public List<SubCardHandler> CardHandlers { get; private set; }
            private EventHandler<MultiCardRolledEventArgs> SuccessHandler { get; set; }

            private EventHandler<EventArgs<object>> FailedHandler { get; set; }

            public MultiCardHandler(IEnumerable<SubCardHandlerInfo> cardTypes,
                EventHandler<MultiCardRolledEventArgs> successHandler, EventHandler<EventArgs<object>> failedHandler)
            {
                CardHandlers = cardTypes.Select(cardType => new SubCardHandler(cardType, this)).ToList();
                SuccessHandler = successHandler;
                FailedHandler = failedHandler;
            }

            /// <summary>
            /// Returns false without side effects until every sub-handler is processed. Success
            /// then fires if every mandatory type has card info, passing card info and fail info
            /// keyed by card type; card types must be distinct, or ToDictionary throws. Otherwise
            /// the optional failure handler gets the empty arguments. Example: mandatory auth
            /// succeeds (false, discount pending), then optional discount's only parser fails, so
            /// success fires with discount info null.
            /// </summary>
            public bool TryFinish()
            {
                if (!CardHandlers.All(ch => ch.IsProcessed)) return false;

                try
                {
                    if (CardHandlers.Where(ch => ch.Mandatory).All(ch => ch.IsProcessed && ch.CardInfo != null))
                    {
                        SuccessHandler(this, new MultiCardRolledEventArgs(
                            CardHandlers.ToDictionary(ch => ch.CardType, ch => ch.CardInfo),
                            CardHandlers.ToDictionary(ch => ch.CardType, ch => ch.FailInfo)));
                        return true;
                    }

                    FailedHandler?.Invoke(this, EmptyCardRollFailedEventArgs);
                    return false;
                }
                finally
                {
                    // Reset runs after success, failure, or an exception from either callback.
                    CardHandlers.ForEach(ch => ch.Reset());
                }
            }
        }

        /// <summary>
        /// Its only use is as the sender type for imitated swipes, so preprocessors can be
        /// registered for its full name.
        /// </summary>
        private sealed class ImitatedCardProcessor
        {
        }

        #endregion

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unregistered delegate. The nested lock in
        /// RemoveCardRolledHandler is re-entered by the same thread, which Monitor allows.
        /// </summary>
        public override void RemoveMultCardRolledHandler(EventHandler<MultiCardRolledEventArgs> successHandler)
        {
            MultiCardHandler multiCardHandler = multHandlers[successHandler];
            multHandlers.Remove(successHandler);
            lock (synchronizationHandlersSyncObj)
            {
                foreach (var subCardHandler in multiCardHandler.CardHandlers)
                {
                    RemoveCardRolledHandler(subCardHandler.SuccessHandler);
                }
            }
        }

        /// <summary>
        /// Removes every registration with this success delegate at any priority; priority lists
        /// left empty stay in the map.
        /// </summary>
        public override void RemoveCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler)
        {
            lock (synchronizationHandlersSyncObj)
            {
                var removeList = handlers.SelectMany(h => h.Value.Where(r => r.SuccessHandler == cardRolledHandler).Select(t => new KeyValuePair<int, CardHandler>(h.Key, t))).ToList();

                foreach (var pair in removeList)
                {
                    GetHandlers(pair.Key).Remove(pair.Value);
                }


                // Card types of all registered parsers, used by the release check below.
                var independentParsers = Services.CardParsers.RegisteredParsers.Select(p => p.CardType).ToList();

                // The condition does not depend on the loop's processor. Every claimed processor
                // is released when no remaining handler has a registered parser's card type and
                // the removed handlers included one; otherwise none is released.
                foreach (var processor in Processors.Where(p => p.Claimed))
                {
                    // Если у этого процессора есть только хэндлеры с независимыми парсерами, то этот процессор можно освободить
                    if (handlers.SelectMany(kvp => kvp.Value).All(handler => !independentParsers.Contains(handler.CardType))
                        && removeList.Any(kvp => independentParsers.Contains(kvp.Value.CardType)))
                    {
                        processor.Release();
                    }
                }
            }
        }
        
        /// <summary>
        /// Only one holder may exist at a time, and Int32.MaxValue is rejected because it means "no
        /// threshold". Disposing restores that value. Example: a holder of 50 makes swipes ignore
        /// handlers registered at the default 100.
        /// </summary>
        public override IDisposable CreateProcessorPriorityThresholdHolder(int priorityThreshold)
        {
            if (priorityThreshold == Int32.MaxValue)
                throw new ArgumentOutOfRangeException("priorityThreshold");

            // Atomic set-if-unset: the threshold is stored only when the current value is
            // MaxValue, and the returned old value shows whether another holder was already
            // active.
            var oldValue = Interlocked.CompareExchange(ref currentPriorityThreshold, priorityThreshold, Int32.MaxValue);
            if (oldValue != Int32.MaxValue)
                throw new InvalidOperationException("ProcessorPriorityThreshold already set.");

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                currentPriorityThreshold = Int32.MaxValue;
            });
        }

        private int GetPriorityThreshold()
        {
            return currentPriorityThreshold;
        }

        /// <summary>
        /// Returns the list for a priority, storing a new empty one on first use; callers hold the
        /// lock.
        /// </summary>
        private List<CardHandler> GetHandlers(int priority)
        {
            return handlers.GetOrAdd(priority, i => new List<CardHandler>());
        }

        /// <summary>
        /// Guards handlers during registration, removal and snapshots.
        /// </summary>
        private readonly object synchronizationHandlersSyncObj = new object();

        /// <summary>
        /// Очередь обработчиков для перехваченных карт, по приоритету
        /// </summary>
        private readonly OrderedDictionary<int, List<CardHandler>> handlers = new OrderedDictionary<int, List<CardHandler>>();

        /// <summary>
        /// Maps each multi-card success delegate to its combined handler so it can be removed
        /// later.
        /// </summary>
        private readonly Dictionary<EventHandler<MultiCardRolledEventArgs>, MultiCardHandler> multHandlers = new Dictionary<EventHandler<MultiCardRolledEventArgs>, MultiCardHandler>();

        /// <summary>
        /// Сколько необработанных парсеров осталось.
        /// </summary>
        private int remainingParsers;

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CardProcessor));
        private Action<Action, string, IObservable<string>> executeInBackground;

        /// <summary>
        /// Int32.MaxValue means no threshold; only the threshold holder sets and clears it.
        /// </summary>
        private volatile int currentPriorityThreshold = Int32.MaxValue;

        /// <summary>
        /// Shared failure arguments with a null Value, used when no reason is available.
        /// </summary>
        private static readonly EventArgs<object> EmptyCardRollFailedEventArgs = new EventArgs<object>(null);

        /// <summary>
        /// Singleton instance; the constructor is private.
        /// </summary>
        public static readonly CardProcessor Instance = new CardProcessor();

        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }

        /// <summary>
        /// Registers the built-in parsers with the shared parser service before the base creates
        /// the processors.
        /// </summary>
        public override void CreateKeyProcessor(IEnumerable<Processor> externalProcessors, ICardReaderConfig config)
        {
            Services.CardParsers.AddParser(new AuthCardParser(), true);
            Services.CardParsers.AddParser(new DiscountCardParser(), true);
            Services.CardParsers.AddParser(new SubstitutionCardParser(), false);
            Services.CardParsers.AddParser(new GeneralCardParser(), false);
            Services.CardParsers.AddParser(new BraratroCard5CardParser(), false);
            
            base.CreateKeyProcessor(externalProcessors, config);
        }
    }
}
