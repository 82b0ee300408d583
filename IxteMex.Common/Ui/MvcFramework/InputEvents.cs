/*
 * Routes barcode and card scan events from the code that detects them to the UI parts that react.
 * Barcode scans arrive through the IInputObserver methods and go out through IInputObservable
 * properties, each backed by an Rx subject that is created the first time a consumer asks for it.
 * Card scans use stored handler collections instead: per-priority lists of card handlers, plus
 * plain lists for start, completion and failure handlers, each guarded by its own lock object.
 * Every subscription returns an IDisposable that removes only what that call added. Disposing
 * releases the barcode subjects and leaves the card collections as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Core.CardParser.Handlers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// The debugger steps over calls into this class's members instead of entering them.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class InputEvents : IInputObserver, IInputObservable, IDisposable
    {
        public InputEvents()
        {}

        /// <summary>
        /// Shared instance with no subscribers yet, so its On* calls do nothing until an observable
        /// is requested from it through IInputObservable.
        /// </summary>
        public static readonly IInputObserver Empty = new InputEvents();

        #region Сканирование штрихкодов

        void IInputObserver.OnProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e)
        {
            CheckDisposed();

            // If no consumer has requested ProductBarcodeScanned yet, the subject is still null
            // and the scan is dropped, not buffered for later subscribers.
            productBarcodeScanned?.OnNext(e);
        }
        System.IObservable<ModelEventArgs<IProductModel, BarcodeContainer>> IInputObservable.ProductBarcodeScanned
        {
            get
            {
                CheckDisposed();
                // Created on the first request and then reused, so every consumer subscribes to
                // the same subject and each OnNext reaches all current subscribers.
                return productBarcodeScanned ?? (productBarcodeScanned = new System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeContainer>>());
            }
        }

        void IInputObserver.OnProductDataMatrixBarcodeScanned(ModelEventArgs<IProductModel, BarcodeDataMatrix> e)
        {
            CheckDisposed();

            // Dropped when nobody has requested the matching observable yet.
            productDataMatrixBarcodeScanned?.OnNext(e);
        }
        System.IObservable<ModelEventArgs<IProductModel, BarcodeDataMatrix>> IInputObservable.ProductDataMatrixBarcodeScanned
        {
            get
            {
                CheckDisposed();
                // Lazily created on first request, as with the other barcode channels.
                return productDataMatrixBarcodeScanned ?? (productDataMatrixBarcodeScanned = new System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeDataMatrix>>());
            }
        }

        void IInputObserver.OnProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e)
        {
            CheckDisposed();

            // Dropped when nobody has requested the matching observable yet.
            productWithAmountBarcodeScanned?.OnNext(e);
        }
        System.IObservable<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> IInputObservable.ProductWithAmountBarcodeScanned
        {
            get
            {
                CheckDisposed();
                return productWithAmountBarcodeScanned ?? (productWithAmountBarcodeScanned = new System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeWithProductAmount>>());
            }
        }

        /// <summary>
        /// Subscribers receive the raw barcode text, a flag saying the scan needs an open order, and a bool
        /// result slot on the event arguments.
        /// </summary>
        void IInputObserver.OnCustomBarcodeScanned(EventArgsWithResult<(string barcode, bool requiresActiveOrder), bool> e)
        {
            CheckDisposed();

            // The same EventArgsWithResult instance goes to every subscriber, so a result set by
            // one subscriber is visible to those that run after it and to the caller.
            customBarcodeScanned?.OnNext(e);
        }
        System.IObservable<EventArgsWithResult<(string, bool), bool>> IInputObservable.CustomBarcodeScanned
        {
            get
            {
                CheckDisposed();
                // Lazily created on first request and shared by all consumers.
                return customBarcodeScanned ?? (customBarcodeScanned = new System.Reactive.Subjects.Subject<EventArgsWithResult<(string, bool), bool>>());
            }
        }

        #endregion

        #region Сканирование карт

        /// <summary>
        /// Возращает множество всех обработчиков с сохранением порядка их выполнения.
        /// </summary>
        public IReadOnlyDictionary<int, IReadOnlyCollection<CardHandler>> CardRollHandlers
        {
            get
            {
                // Builds the copy under the lock, so callers can iterate it without holding
                // syncHandlers while later subscriptions or disposals change the live lists.
                lock (syncHandlers)
                {
                    // Each priority's list is copied in subscription order, e.g. A and B at
                    // priority 100 and C at 50 give {100: [A, B], 50: [C]}.
                    return handlers.ToDictionary(kvp => kvp.Key, kvp => (IReadOnlyCollection<CardHandler>)kvp.Value.ToList());
                }
            }
        }

        /// <summary>
        /// Возращает множество всех обработчиков начала сканирования карты.
        /// </summary>
        public IReadOnlyCollection<EventHandler> CardRollStartedHandlers
        {
            get
            {
                lock (syncStartedHandlers)
                {
                    // Returns a copy; changes made after this call do not show up in it.
                    return startedHandlers.ToList();
                }
            }
        }

        /// <summary>
        /// Возращает множество всех обработчиков завершения сканирования карты.
        /// </summary>
        public IReadOnlyCollection<EventHandler<CardRollCompletedEventArgs>> CardRollCompletedHandlers
        {
            get
            {
                lock (syncCompletedHandlers)
                {
                    return completedHandlers.ToList();
                }
            }
        }

        /// <summary>
        /// Возращает множество всех обработчиков неудачного сканирования карты.
        /// </summary>
        public IReadOnlyCollection<EventHandler<EventArgs<object>>> CardRollFailedHandlers
        {
            get
            {
                lock (syncFailedHandlers)
                {
                    return failedHandlers.ToList();
                }
            }
        }

        /// <summary>
        /// Оформляет подписку для обработки событий сканирования определенных карт.
        /// </summary>
        /// <param name="cardRolledHandler">Обработчик сканирования определенной карты.</param>
        /// <param name="type">Тип карты.</param>
        /// <param name="priority">Приоритет обработчика.</param>
        public IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler, string type, int priority = 100)
        {
            // Subscribes with no failure handler for this card type.
            return SubscribeToCardRolled(cardRolledHandler, null, type, priority);
        }

        /// <summary>
        /// Оформляет подписку для обработки событий сканирования определенных карт.
        /// </summary>
        /// <param name="cardRolledHandler">Обработчик сканирования определенной карты.</param>
        /// <param name="errorHandler">Обработчик неудачного сканирования.</param>
        /// <param name="type">Тип карты.</param>
        /// <param name="priority">Приоритет обработчика.</param>
        public IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> errorHandler, string type, int priority = 100)
        {
            // A null handler or a null or empty type is rejected before anything is stored, so the
            // collections never hold an entry without a success handler or card type.
            if (cardRolledHandler == null)
            {
                throw new ArgumentNullException(nameof(cardRolledHandler));
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (type.IsEmpty())
            {
                throw new ArgumentException("Card type is empty.");
            }

            // Each call creates its own wrapper, and the token returned below removes that
            // wrapper.
            CardHandler cardHandler = new CardHandler(type, cardRolledHandler, errorHandler);
            lock (syncHandlers)
            {
                // Handlers with the same priority are appended, so within one priority they stay
                // in subscription order; GetOrAdd supplies a new empty list for a priority seen
                // for the first time.
                handlers.GetOrAdd(priority, i => new List<CardHandler>()).Add(cardHandler);
            }

            // Disposing the token takes the same lock and removes this call's wrapper from its
            // priority's list.
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (syncHandlers)
                {
                    handlers[priority].Remove(cardHandler);
                }
            });
        }

        /// <summary>
        /// Оформляет подписку для обработки событий сканирования определенных карт.
        /// </summary>
        /// <param name="successHandler">Обработчик сканирования определенной карты.</param>
        /// <param name="errorHandler">Обработчик неудачного сканирования.</param>
        /// <param name="types">Множество обработчиков карты.</param>
        /// <param name="priority">Приоритет обработчика.</param>
        public IDisposable SubscribeToCardRolled(EventHandler<MultiCardRolledEventArgs> successHandler, EventHandler<EventArgs<object>> errorHandler, ICollection<SubCardHandlerInfo> types, int priority = 100)
        {
            if (successHandler == null)
            {
                throw new ArgumentNullException(nameof(successHandler));
            }
            if (types == null)
            {
                throw new ArgumentNullException(nameof(types));
            }
            if (types.IsEmpty())
            {
                throw new ArgumentException("Card types are empty.");
            }

            // Every sub-handler of the MultiCardHandler becomes a separate CardHandler with its
            // own card type and success and failure delegates, all registered under the same
            // priority.
            MultiCardHandler multiCardHandler = new MultiCardHandler(types, successHandler, errorHandler);
            CardHandler[] cardHandlers = multiCardHandler.CardHandlers.Select(h => new CardHandler(h.CardType, h.SuccessHandler, h.FailedHandler)).ToArray();
            lock (syncHandlers)
            {
                // All of this call's wrappers are added within one lock, so a snapshot taken
                // through CardRollHandlers sees either none or all of them.
                handlers.GetOrAdd(priority, i => new List<CardHandler>()).AddRange(cardHandlers);
            }

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (syncHandlers)
                {
                    // Removes only the wrappers this subscription created, leaving other
                    // subscribers at the same priority in place.
                    handlers[priority].RemoveAll(cardHandlers.Contains);
                }
            });
        }

        /// <summary>
        /// Оформляет подписку для обработки событий начала сканирования карты.
        /// </summary>
        /// <param name="cardRollStartedHandler">Обработчик начала сканирования карты.</param>
        public IDisposable SubscribeToCardRollStarted(EventHandler cardRollStartedHandler)
        {
            // The lock is held across the add done by the generic helper, which itself does not
            // lock when adding.
            lock (syncStartedHandlers)
            {
                return SubscribeToCardRolled(cardRollStartedHandler, startedHandlers, syncStartedHandlers);
            }
        }

        /// <summary>
        /// Оформляет подписку для обработки событий завершения сканирования карты.
        /// </summary>
        /// <param name="cardRollCompletedHandler">Обработчик завершения сканирования карты.</param>
        public IDisposable SubscribeToCardRollCompleted(EventHandler<CardRollCompletedEventArgs> cardRollCompletedHandler)
        {
            lock (syncCompletedHandlers)
            {
                return SubscribeToCardRolled(cardRollCompletedHandler, completedHandlers, syncCompletedHandlers);
            }
        }

        /// <summary>
        /// Оформляет подписку для обработки событий неудачного сканирования карты.
        /// </summary>
        /// <param name="cardRollFailedHandler">Обработчик неудачного сканирования карты.</param>
        public IDisposable SubscribeToCardRollFailed(EventHandler<EventArgs<object>> cardRollFailedHandler)
        {
            lock (syncFailedHandlers)
            {
                return SubscribeToCardRolled(cardRollFailedHandler, failedHandlers, syncFailedHandlers);
            }
        }

        /// <summary>
        /// Shared by the start, completion and failure subscriptions: the caller passes the list
        /// and its lock object and must already hold that lock; the returned token takes the same
        /// lock again to remove the handler.
        /// </summary>
        private IDisposable SubscribeToCardRolled<T>(T cardHandler, List<T> cardHandlers, object syncCardHandlers)
        {
            if (cardHandler == null)
            {
                throw new ArgumentNullException(nameof(cardHandler));
            }
            if (cardHandlers == null)
            {
                throw new ArgumentNullException(nameof(cardHandlers));
            }
            if (syncCardHandlers == null)
            {
                throw new ArgumentNullException(nameof(syncCardHandlers));
            }

            // No lock is taken here; the public caller's lock covers this add.
            cardHandlers.Add(cardHandler);

            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                lock (syncCardHandlers)
                {
                    cardHandlers.Remove(cardHandler);
                }
            });
        }

        #endregion

        #region Очистка объекта

        /// <summary>
        /// Set only by Dispose; after that the barcode members throw ObjectDisposedException
        /// through CheckDisposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Only the barcode members call this; the card subscription and handler properties keep
        /// working after Dispose.
        /// </summary>
        private void CheckDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("InputEvents");
            }
        }

        /// <summary>
        /// The barcode subjects are disposed before the flag is set, and subjects never requested
        /// are skipped because they are still null.
        /// </summary>
        public void Dispose()
        {
            productBarcodeScanned?.Dispose();
            productDataMatrixBarcodeScanned?.Dispose();
            productWithAmountBarcodeScanned?.Dispose();
            customBarcodeScanned?.Dispose();

            IsDisposed = true;
        }

        #endregion

        #region Поля

        #region Обработчики сканирования карт

        /// <summary>
        /// Each handler collection has its own lock object, so start, completion, failure and
        /// per-type subscriptions do not block one another.
        /// </summary>
        private readonly object syncHandlers = new object();
        /// <summary>
        /// Key is the priority given at subscription, default 100; each value lists that priority's
        /// handlers in the order they were added.
        /// </summary>
        private readonly Dictionary<int, List<CardHandler>> handlers = new Dictionary<int, List<CardHandler>>();

        private readonly object syncStartedHandlers = new object();
        private readonly List<EventHandler> startedHandlers = new List<EventHandler>();

        private readonly object syncCompletedHandlers = new object();
        private readonly List<EventHandler<CardRollCompletedEventArgs>> completedHandlers = new List<EventHandler<CardRollCompletedEventArgs>>();

        private readonly object syncFailedHandlers = new object();
        private readonly List<EventHandler<EventArgs<object>>> failedHandlers = new List<EventHandler<EventArgs<object>>>();

        #endregion

        #region Обработчики сканирования штрихкодов

        /// <summary>
        /// These stay null until their observable is first requested and are disposed by Dispose.
        /// </summary>
        private System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeContainer>> productBarcodeScanned;
        private System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeDataMatrix>> productDataMatrixBarcodeScanned;
        private System.Reactive.Subjects.Subject<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> productWithAmountBarcodeScanned;
        private System.Reactive.Subjects.Subject<EventArgsWithResult<(string, bool), bool>> customBarcodeScanned;

        #endregion

        #endregion
    }
}
