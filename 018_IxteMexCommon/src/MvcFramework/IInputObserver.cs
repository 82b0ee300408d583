/*
 * Read side of the input contract. It holds the registered card-roll handlers grouped under an int
 * key, and the roll started, completed and failed callbacks as read-only collections. Its four
 * On... methods take the same payload types as the four barcode streams of IInputObservable.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Core.CardParser.Handlers;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework
{
    public interface IInputObserver
    {
        /// <summary>
        /// Each int key maps to several CardHandler instances.
        /// </summary>
        IReadOnlyDictionary<int, IReadOnlyCollection<CardHandler>> CardRollHandlers { get; }

        IReadOnlyCollection<EventHandler> CardRollStartedHandlers { get; }

        IReadOnlyCollection<EventHandler> CardRollCompletedHandlers { get; }

        IReadOnlyCollection<EventHandler<EventArgs<object>>> CardRollFailedHandlers { get; }

        void OnProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e);

        void OnProductDataMatrixBarcodeScanned(ModelEventArgs<IProductModel, BarcodeDataMatrix> e);

        void OnProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e);

        void OnCustomBarcodeScanned(EventArgsWithResult<string, bool> e);
    }
}
