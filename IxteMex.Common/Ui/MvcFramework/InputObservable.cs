using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.Core.CardParser.Handlers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Subscription entry point for card and barcode input. Card subscriptions take a priority,
    /// defaulting to 100; higher values win and 1000 is reserved. Every Subscribe method returns a
    /// token whose disposal ends that subscription.
    /// </summary>
    public interface IInputObservable
    {
        /// <summary>
        /// Подписка на обработку карты от клиента
        /// </summary>
        /// <param name="type">Код типа карты</param>
        /// <param name="cardRolledHandler">Хэндлер обработки ввода карты</param>
        /// <param name="priority">Приоритет обработки ввода(чем больше тем приоритетнее)</param>
        /// <remarks>Если не выбрать ни один приоритет, то по умолчанию выбирается приоритет 100.
        /// Считается зарезервированным приоритет 1000. На данный момент он используется для кредитной авторизации.
        /// Рекомендуется не использовать этот приоритет для своих модулей без согласования с командой front.</remarks>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler, string type, int priority = 100);
        /// <summary>
        /// Подписка на обработку карты от клиента
        /// </summary>
        /// <param name="type">Код типа карты</param>
        /// <param name="cardRolledHandler">Хэндлер обработки ввода карты</param>
        /// <param name="errorHandler">Хэндлер ошибки обработки ввода карты</param>
        /// <param name="priority">Приоритет обработки ввода(чем больше тем приоритетнее)</param>
        /// <remarks>Если не выбрать ни один приоритет, то по умолчанию выбирается приоритет 100.
        /// Считается зарезервированным приоритет 1000. На данный момент он используется для кредитной авторизации.
        /// Рекомендуется не использовать этот приоритет для своих модулей без согласования с командой front.</remarks>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRolled(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> errorHandler,
            string type, int priority = 100);

        /// <summary>
        /// Подписка на обработку комбинированных карт от клиента
        /// </summary>
        /// <param name="successHandler">Хэндлер обработки ввода</param>
        /// <param name="errorHandler">Хэндлер ошибки обработки ввода</param>
        /// <param name="types">Типы карт</param>
        /// <param name="priority">Приоритет обработки ввода(чем больше тем приоритетнее)</param>
        /// <remarks>Если не выбрать ни один приоритет, то по умолчанию выбирается приоритет 100.
        /// Считается зарезервированным приоритет 1000. На данный момент он используется для кредитной авторизации.
        /// Рекомендуется не использовать этот приоритет для своих модулей без согласования с командой front.</remarks>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRolled(EventHandler<MultiCardRolledEventArgs> successHandler,
            EventHandler<EventArgs<object>> errorHandler, ICollection<SubCardHandlerInfo> types, int priority = 100);

        /// <summary>
        /// Подписка на начало опроса карт
        /// </summary>
        /// <param name="cardRollStartedHandler">Вызывается, когда опрашиватели карт приготовились к опросу</param>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRollStarted(EventHandler cardRollStartedHandler);

        /// <summary>
        /// Подписка на окончание опроса карт
        /// </summary>
        /// <param name="cardRollCompletedHandler">Вызывается, когда опрашиватель карт закончил опрос с успешным результатом</param>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRollCompleted(EventHandler<CardRollCompletedEventArgs> cardRollCompletedHandler);

        /// <summary>
        /// Подписка на окончание опроса карт
        /// </summary>
        /// <param name="cardRollFailedHandler">Вызывается, когда опрашиватель карт закончил опрос с неуспешным результатом</param>
        /// <returns>IDisposable объект, диспоузинг которого отменит подписку</returns>
        IDisposable SubscribeToCardRollFailed(EventHandler<EventArgs<object>> cardRollFailedHandler);

        /// <summary>
        /// Raised when a scanned barcode resolves to a product model.
        /// </summary>
        IObservable<ModelEventArgs<IProductModel, BarcodeContainer>> ProductBarcodeScanned { get; }

        /// <summary>
        /// Raised for DataMatrix scans that resolve to a product.
        /// </summary>
        IObservable<ModelEventArgs<IProductModel, BarcodeDataMatrix>> ProductDataMatrixBarcodeScanned { get; }

        /// <summary>
        /// Raised for barcodes that carry a product amount in addition to the product.
        /// </summary>
        IObservable<ModelEventArgs<IProductModel, BarcodeWithProductAmount>> ProductWithAmountBarcodeScanned { get; }

        /// <summary>
        /// Barcode not matched by the product streams; the bool result tells the raiser whether a
        /// subscriber handled it, and requiresActiveOrder says the scan needs an open order.
        /// </summary>
        IObservable<EventArgsWithResult<(string barcode, bool requiresActiveOrder), bool>> CustomBarcodeScanned { get; }
    }

    /// <summary>
    /// Dispatching side of IInputObservable: exposes registered card handlers and raises the
    /// barcode streams.
    /// </summary>
    public interface IInputObserver
    {
        /// <summary>
        /// Card handlers grouped by priority key, matching the priorities given to
        /// SubscribeToCardRolled.
        /// </summary>
        IReadOnlyDictionary<int, IReadOnlyCollection<CardHandler>> CardRollHandlers { get; }

        IReadOnlyCollection<EventHandler> CardRollStartedHandlers { get; }

        IReadOnlyCollection<EventHandler<CardRollCompletedEventArgs>> CardRollCompletedHandlers { get; }

        IReadOnlyCollection<EventHandler<EventArgs<object>>> CardRollFailedHandlers { get; }

        void OnProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e);

        void OnProductDataMatrixBarcodeScanned(ModelEventArgs<IProductModel, BarcodeDataMatrix> e);

        void OnProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e);

        void OnCustomBarcodeScanned(EventArgsWithResult<(string barcode, bool requiresActiveOrder), bool> e);
    }
}
