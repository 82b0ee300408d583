/*
 * Subscription side of input handling. Card-roll handlers are registered with a string type key,
 * or with a collection of SubCardHandlerInfo, plus an int priority. Roll started, completed and
 * failed callbacks register separately, and each registration returns an IDisposable. Scanned
 * barcodes are offered instead as IObservable streams, one per payload kind, whose payload types
 * match the On... methods of IInputObserver.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework
{
    public interface IInputObservable
    {
        #region Карты и пластиковые карты

        /// <summary>
        /// The priority defaults to 100 when the caller omits it.
        /// </summary>
        IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler, string type, int priority = 100);

        /// <summary>
        /// The same registration as above, plus an error handler that receives
        /// EventArgs&lt;object&gt;.
        /// </summary>
        IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler,
                                          EventHandler<EventArgs<object>> errorHandler,
                                          string type, int priority = 100);

        /// <summary>
        /// Multi-card form: one success handler taking MultiCardRolledEventArgs covers a collection
        /// of sub-handler descriptions instead of a single type key.
        /// </summary>
        IDisposable SubscribeToCardRolled(EventHandler<MultiCardRolledEventArgs> successHandler, 
                                          EventHandler<EventArgs<object>> errorHandler, 
                                          ICollection<SubCardHandlerInfo> types, 
                                          int priority = 100);

        IDisposable SubscribeToCardRollStarted(EventHandler cardRollStartedHandler);

        IDisposable SubscribeToCardRollCompleted(EventHandler cardRollStartedHandler);

        IDisposable SubscribeToCardRollFailed(EventHandler<EventArgs<object>> cardRollFailedHandler);

        #endregion

        #region Штриходы и QR-codes

        IObservable<ModelEventArgs<IProductModel, BarcodeContainer>> ProductBarcodeScanned { get; }

        IObservable<ModelEventArgs<IProductModel, BarcodeDataMatrix>> ProductDataMatrixBarcodeScanned { get; }

        IObservable<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> ProductWithAmountBarcodeScanned { get; }

        IObservable<EventArgsWithResult<string, bool>> CustomBarcodeScanned { get; }

        #endregion
    }
}
