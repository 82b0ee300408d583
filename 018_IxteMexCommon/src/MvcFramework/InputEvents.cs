/*
 * Holds card-roll subscribers and forwards barcode scans to reactive observers. Card-roll handlers
 * are grouped by integer priority in a dictionary of lists, while roll-started, roll-completed and
 * roll-failed handlers sit in three flat lists, each collection guarded by its own lock object.
 * Every subscribe method returns an IDisposable that removes just that subscription under the
 * matching lock, and the read-only properties return copies taken under the lock. The four barcode
 * streams are Rx Subjects created on first read of their observable property; On... calls push
 * into a subject only once it exists. Dispose releases any created subjects and sets IsDisposed,
 * after which every barcode member throws ObjectDisposedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Core.CardParser.Handlers;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

using CardRolledEventArgs = Brarovo.Framework.Common.CardProcessor.CardRolledEventArgs;
using CardRolledHandler = System.EventHandler<Brarovo.Framework.Common.CardProcessor.CardRolledEventArgs>;

namespace IxteMex.Common.MVCFramework
{
	/// <summary>
	/// The debugger steps over these members instead of into them.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public sealed class InputEvents : IInputObserver
	{
		/// <summary>
		/// One shared instance; its subscriptions and disposed state are shared by every caller
		/// that uses it.
		/// </summary>
		public static readonly IInputObserver Empty = new InputEvents();

		#region Card roll handlers
		/// <summary>
		/// Builds a new dictionary with a new list per priority under the lock, so callers can
		/// iterate the snapshot while others subscribe or unsubscribe.
		/// </summary>
		public IReadOnlyDictionary<int, IReadOnlyCollection<CardHandler>> CardRollHandlers
		{
			get
			{
				lock (syncHandlers)
				{
					return handlers.ToDictionary(
						kvp => kvp.Key,
						kvp => kvp.Value.ToList() as IReadOnlyCollection<CardHandler>
					);
				}
			}
		}

		public IReadOnlyCollection<EventHandler> CardRollStartedHandlers
		{
			get
			{
				lock (syncStartedHandlers)
				{
					return startedHandlers.ToList();
				}
			}
		}

		public IReadOnlyCollection<EventHandler> CardRollCompletedHandlers
		{
			get
			{
				lock (syncCompletedHandlers)
				{
					return completedHandlers.ToList();
				}
			}
		}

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
		/// Subscribes without an error handler; the default priority of 100 matches the other
		/// overloads.
		/// </summary>
		public System.IDisposable SubscribeToCardRolled(
			CardRolledHandler cardRolledHandler,
			string type,
			int priority = 100
		)
		{
			return SubscribeToCardRolled(
				cardRolledHandler,
				null,
				type,
				priority
			);
		}

		public System.IDisposable SubscribeToCardRolled(
			CardRolledHandler cardRolledHandler,
			EventHandler<EventArgs<object>> errorHandler,
			string type,
			int priority = 100
		)
		{
			if (cardRolledHandler == null)
			{
				throw new ArgumentNullException("cardRolledHandler");
			}

			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			if (type.IsEmpty())
			{
				throw new ArgumentException("Card type is empty.");
			}

			var cardHandler = new CardHandler(
				type,
				cardRolledHandler,
				errorHandler
			);

			lock (syncHandlers)
			{
				// The list for a priority is created on its first subscription; handlers of equal
				// priority keep their subscription order in the list.
				handlers.GetOrAdd(priority, i => new List<CardHandler>()).Add(cardHandler);
			}

			// The returned disposable removes this exact CardHandler; the priority's list stays in
			// the dictionary even once empty, so the indexer lookup at removal finds it.
			return System.Reactive.Disposables.Disposable.Create(() =>
			{
				lock (syncHandlers)
				{
					handlers[priority].Remove(cardHandler);
				}
			});
		}
		
		public System.IDisposable SubscribeToCardRolled(
			EventHandler<MultiCardRolledEventArgs> successHandler,
			EventHandler<EventArgs<object>> errorHandler,
			ICollection<SubCardHandlerInfo> types,
			int priority = 100
		)
		{
			if (successHandler == null)
			{
				throw new ArgumentNullException("successHandler");
			}

			if (types == null)
			{
				throw new ArgumentNullException("types");
			}

			if (types.IsEmpty())
			{
				throw new ArgumentException("Card types are empty.");
			}

			// The multi-card handler splits into one CardHandler per sub-card entry, all
			// registered at the same priority.
			var multiCardHandler = new MultiCardHandler(types, successHandler, errorHandler);
			var cardHandlers =
				multiCardHandler.CardHandlers.Select(h => new CardHandler(h.CardType, h.SuccessHandler, h.FailedHandler))
					.ToArray();

			lock (syncHandlers)
			{
				handlers.GetOrAdd(priority, i => new List<CardHandler>()).AddRange(cardHandlers);
			}

			return System.Reactive.Disposables.Disposable.Create(() =>
			{
				lock (syncHandlers)
				{
					// Removes every handler added by this subscription at once, so a multi-card
					// subscription never stays partly registered.
					CollectionHelper.Remove(handlers[priority], cardHandlers);
				}
			});
		}

		public System.IDisposable SubscribeToCardRollStarted(EventHandler cardRollStartedHandler)
		{
			// The caller holds the lock because the generic helper adds to the list without
			// locking; removal later takes the same lock inside the disposable.
			lock (syncStartedHandlers)
			{
				return SubscribeToCardRolled(cardRollStartedHandler, startedHandlers, syncStartedHandlers);
			}
		}

		public System.IDisposable SubscribeToCardRollCompleted(EventHandler cardRollCompletedHandler)
		{
			lock (syncCompletedHandlers)
			{
				return SubscribeToCardRolled(cardRollCompletedHandler, completedHandlers, syncCompletedHandlers);
			}
		}

		public System.IDisposable SubscribeToCardRollFailed(EventHandler<EventArgs<object>> cardRollFailedHandler)
		{
			lock (syncFailedHandlers)
			{
				return SubscribeToCardRolled(cardRollFailedHandler, failedHandlers, syncFailedHandlers);
			}
		}

		/// <summary>
		/// Shared by the started, completed and failed subscriptions; the caller must hold
		/// syncCardHandlers while this runs.
		/// </summary>
		private System.IDisposable SubscribeToCardRolled<T>(
			T cardHandler,
			List<T> cardHandlers,
			object syncCardHandlers
		)
		{
			if (cardHandler == null)
			{
				throw new ArgumentNullException("cardHandler");
			}

			if (cardHandlers == null)
			{
				throw new ArgumentNullException("cardHandlers");
			}

			if (syncCardHandlers == null)
			{
				throw new ArgumentNullException("syncCardHandlers");
			}

			cardHandlers.Add(cardHandler);
			return System.Reactive.Disposables.Disposable.Create(() =>
			{
				lock (syncCardHandlers)
				{
					// List.Remove returns false when the handler is already gone, so disposing
					// twice does not throw.
					cardHandlers.Remove(cardHandler);
				}
			});
		}
		#endregion

		#region Card roll events subscribe
		/// <summary>
		/// Each handler collection has its own lock, so card-roll and started, completed or failed
		/// subscriptions do not block each other.
		/// </summary>
		private readonly object syncHandlers = new object();
		private readonly Dictionary<int, List<CardHandler>> handlers = new Dictionary<int, List<CardHandler>>();

		private readonly object syncStartedHandlers = new object();
		private readonly List<EventHandler> startedHandlers = new List<EventHandler>();

		private readonly object syncCompletedHandlers = new object();
		private readonly List<EventHandler> completedHandlers = new List<EventHandler>();

		private readonly object syncFailedHandlers = new object();
		private readonly List<EventHandler<EventArgs<object>>> failedHandlers = new List<EventHandler<EventArgs<object>>>();
		#endregion

		public bool IsDisposed { get; private set; }

		public void CheckDisposed()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("InputEvents");
			}
		}

		/// <summary>
		/// Only subjects that were ever created are disposed; card-roll handler collections are
		/// left as they are.
		/// </summary>
		public void Dispose()
		{
			productBarcodeScanned?.Dispose();
			productDataMatrixBarcodeScanned?.Dispose();
			productWithAmountBarcodeScanned?.Dispose();
			customBarcodeScanned?.Dispose();
			// Set after the subjects are released, so later observer calls fail in CheckDisposed
			// rather than reaching a disposed subject.
			IsDisposed = true;
		}

		#region IInputObserver

		void IInputObserver.OnProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e)
		{
			CheckDisposed();
			// If no one has read ProductBarcodeScanned yet, the subject is null and the scan is
			// dropped.
			productBarcodeScanned?.OnNext(e);
		}

		IObservable<ModelEventArgs<IProductModel, BarcodeContainer>> IInputObservable.ProductBarcodeScanned
		{
			get
			{
				CheckDisposed();
				// Created lazily on first read, so subscribers only receive scans pushed after
				// this point.
				return productBarcodeScanned ?? (productBarcodeScanned = new Subject<ModelEventArgs<IProductModel, BarcodeContainer>>());
			}
		}

		void IInputObserver.OnProductDataMatrixBarcodeScanned(ModelEventArgs<IProductModel, BarcodeDataMatrix> e)
		{
			CheckDisposed();
			productDataMatrixBarcodeScanned?.OnNext(e);
		}

		IObservable<ModelEventArgs<IProductModel, BarcodeDataMatrix>> IInputObservable.ProductDataMatrixBarcodeScanned
		{
			get
			{
				CheckDisposed();
				return productDataMatrixBarcodeScanned ?? (productDataMatrixBarcodeScanned = new Subject<ModelEventArgs<IProductModel, BarcodeDataMatrix>>());
			}
		}

		void IInputObserver.OnProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e)
		{
			CheckDisposed();
			productWithAmountBarcodeScanned?.OnNext(e);
		}

		IObservable<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> IInputObservable.ProductWithAmountBarcodeScanned
		{
			get
			{
				CheckDisposed();
				return productWithAmountBarcodeScanned ?? (productWithAmountBarcodeScanned = new Subject<ModelEventArgs<IProductModel, BarcodeWithProductAmount>>());
			}
		}

		void IInputObserver.OnCustomBarcodeScanned(EventArgsWithResult<string, bool> e)
		{
			CheckDisposed();
			// The scanned string travels with a bool result slot in the arguments, which
			// subscribers can set for the caller to read back.
			customBarcodeScanned?.OnNext(e);
		}

		IObservable<EventArgsWithResult<string, bool>> IInputObservable.CustomBarcodeScanned
		{
			get
			{
				CheckDisposed();
				return customBarcodeScanned ?? (customBarcodeScanned = new Subject<EventArgsWithResult<string, bool>>());
			}
		}

		/// <summary>
		/// Each stays null until its observable property is first read.
		/// </summary>
		private Subject<ModelEventArgs<IProductModel, BarcodeContainer>> productBarcodeScanned;
		private Subject<ModelEventArgs<IProductModel, BarcodeDataMatrix>> productDataMatrixBarcodeScanned;
		private Subject<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> productWithAmountBarcodeScanned;
		private Subject<EventArgsWithResult<string, bool>> customBarcodeScanned;

		#endregion
	}
}
