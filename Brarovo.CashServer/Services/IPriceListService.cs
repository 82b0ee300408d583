using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using System;
using System.Collections.Generic;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Поиск цен в прайс-листах
    /// </summary>
    public interface IPriceListService : IInitable, IDisposable
    {
        /// <summary>
        /// Цена в прайс-листе с учетом категорий.
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер. Может быть null, 
        /// не указывает, если, например товар в единственном размере</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="priceListDocumentId">
        /// Целевой документ ценового листа, из которого нужно брать цены. 
        /// Если он <see langword="null"/>, то берется документ по умолчанию
        /// </param>
        /// <param name="pricingTime">
        /// Дата и время для которых нужно определить цены. 
        /// Если <see langword="null"/>, берется текущая дата и время
        /// </param>
        /// <returns>
        /// Цена товара
        /// </returns>
        decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory = null, Guid? priceListDocumentId = null, DateTime? pricingTime = null);

        /// <summary>
        /// Флаг "включено в меню" без учета типоразмера
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="restaurantSection">Зал, в котором будет проверено условие</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="priceListDocumentId">
        /// Целевой документ ценового листа, из которого нужно брать цены. 
        /// Если он <see langword="null"/>, то берется документ по умолчанию
        /// </param>
        /// <param name="pricingTime">
        /// Дата и время для которых нужно определить цены. 
        /// Если <see langword="null"/>, берется текущая дата и время
        /// </param>
        /// <returns>
        /// Товар включен в меню или нет
        /// </returns>
        bool GetIncludedInMenu(IProduct product,
            IRestaurantSection restaurantSection,
            IClientPriceCategory priceCategory,
            Guid? priceListDocumentId,
            DateTime? pricingTime);

        /// <summary>
        /// Флаг "включено в меню" с учетом категорий
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="restaurantSection">Зал, в котором будет проверено условие</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="priceListDocumentId">
        /// Целевой документ ценового листа, из которого нужно брать цены. 
        /// Если он <see langword="null"/>, то берется документ по умолчанию
        /// </param>
        /// <param name="pricingTime">
        /// Дата и время для которых нужно определить цены. 
        /// Если <see langword="null"/>, берется текущая дата и время
        /// </param>
        /// <returns>
        /// Товар включен в меню или нет
        /// </returns>
        bool GetIncludedInMenu(IProduct product,
            IProductSize productSize,
            IRestaurantSection restaurantSection,
            IClientPriceCategory priceCategory,
            Guid? priceListDocumentId,
            DateTime? pricingTime);

        /// <summary>
        /// Флаг "включено в меню" с учетом категорий
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="priceListDocumentId">
        /// Целевой документ ценового листа, из которого нужно брать цены. 
        /// Если он <see langword="null"/>, то берется документ по умолчанию
        /// </param>
        /// <param name="pricingTime">
        /// Дата и время для которых нужно определить цены. 
        /// Если <see langword="null"/>, берется текущая дата и время
        /// </param>
        /// <returns>
        /// Товар включен в меню или нет
        /// </returns>
        bool? GetIncludedInMenuByPriceList(IProduct product,
            IProductSize productSize,
            IClientPriceCategory priceCategory,
            Guid? priceListDocumentId = null,
            DateTime? pricingTime = null);

        /// <summary>
        /// Флаг "включено в меню" с учетом категорий
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="priceCategories">Упорядоченная коллекция категорий</param>
        /// <returns>
        /// Товар включен в меню или нет
        /// </returns>
        bool? GetIncludedInMenu(IProduct product, IEnumerable<IClientPriceCategory> priceCategories);

        /// <summary>
        /// Проверка, товар продается по акции (но не обязательно со скидкой)
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="priceListDocumentId">Контекстный ценовой документ</param>
        bool IsFlyerProgram(IProduct product, IProductSize productSize, Guid? priceListDocumentId);

        /// <summary>
        /// Цена позиции заказа с категорией и датой
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="orderEntry">Позиция заказа</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="priceCategory">Ценовая категория</param>
        /// <param name="pricingTime">Дата и время покупки</param>
        /// <param name="updatePredefinedPrice">Обновить предопределённую цену.</param>
        /// <returns>Цена позиции заказа</returns>
        decimal GetPriceWithCategory(IDishOrderEntry orderEntry, IProductSize productSize, IClientPriceCategory priceCategory, DateTime? pricingTime = null, bool updatePredefinedPrice = false);

        /// <summary>
        /// Цена с категорией, но без использования цены, переопределенной в заказе.
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="productItem">Позиция заказа</param>
        /// <param name="priceCategory">Ценовая категория</param>
        /// <param name="orderPricingTime">Дата и время заказа</param>
        /// <param name="updatePredefinedPrice">
        /// Обновить предопределённую цену.
        /// </param>
        decimal GetPriceIgnoringOpenPrice(IProductOrderItem productItem, IClientPriceCategory priceCategory, DateTime? orderPricingTime, bool updatePredefinedPrice = false);

        /// <summary>
        /// Определяет ставку НДС (тип налоговой категории)
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="orderType">Тип заказа</param>
        /// <param name="taxationSystem">Система налогообложения</param>
        /// <returns>Ставка НДС (налоговая категория)</returns>
        ITaxCategory GetTaxCategory(IProduct product, IProductSize productSize, IOrderType orderType, TaxationSystem taxationSystem);

        /// <summary>
        /// Получить ценовой документ по его идентификатору
        /// </summary>
        /// <param name="priceListDocumentId">Идентификатор документа. Если <see langword="null"/>,
        /// будет возвращен документ по умолчанию</param>
        /// <returns>Ценовой документ с указанным идентификатором</returns>
        IPriceListDocument GetPriceListDocument(Guid? priceListDocumentId);

        /// <summary>
        /// Получить все активные документы
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <returns>Коллекция активных на данный момент документов</returns>
        IList<IPriceListDocument> GetActivePriceListDocuments();

        /// <summary>
        /// Получить все активные документы
        /// </summary>
        /// <param name="currentTime">Текущая дата и время</param>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <returns>Коллекция активных на данный момент документов</returns>
        IList<IPriceListDocument> GetActivePriceListDocuments(DateTime currentTime);

        /// <summary>
        /// Прайсовый документ, отвечающий за заданный товар и его размер
        /// </summary>
        /// <param name="product">Заданный товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <returns>
        /// Активный прайсовый документ, который отвечает за заданный товар
        /// </returns>
        IPriceListDocument GetActivePriceListDocument(IProduct product, IProductSize productSize);

        /// <summary>
        /// Получить документы, которые использовались на протяжении сегодняшнего дня.
        /// </summary>
        /// <returns>
        /// Коллекция документов, которые использовались сегодня.
        /// </returns>
        IList<IPriceListDocument> GetTodayActivePriceListDocuments();

        /// <summary>
        /// Получить документы, которые не использовались на протяжении сегодняшнего дня.
        /// </summary>
        /// <returns>
        /// Коллекция документов, которые не использовались сегодня.
        /// </returns>
        IList<IPriceListDocument> GetTodayInactivePriceListDocuments();

        /// <summary>
        /// Получить документы, которые не использовались на протяжении сегодняшнего дня.
        /// </summary>
        /// <param name="now">текущая дата и время</param>
        /// <returns>
        /// Коллекция документов, которые не использовались сегодня.
        /// </returns>
        IList<IPriceListDocument> GetTodayInactivePriceListDocuments(DateTime now);

        /// <summary>
        /// Получить документы, которые не использовались на протяжении сегодняшнего дня.
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <param name="productSize">Типоразмер товара.</param>
        /// <returns>
        /// Коллекция документов, которые не использовались сегодня.
        /// </returns>
        [NotNull]
        IEnumerable<IPriceListDocument> GetTodayInactivePriceListDocuments(IProduct product, IProductSize productSize);

        /// <summary>
        /// Получить ценовой документ по умолчанию для заданных товара и типоразмера
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер</param>
        /// <returns>Ценовой документ с настройками по умолчанию</returns>
        IPriceListDocument GetActiveBasePriceListDocument(IProduct product, IProductSize productSize);

        /// <summary>
        /// Получить ценовой документ, который будет выбираться при формировании заказа.
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="product">Товар для которого вычисляется ценовой документ.</param>
        /// <param name="productSize">Типоразмер товара.</param>
        /// <param name="selectedPriceListDocumentBySchedule">Выбранный по расписанию ценовой документ.</param>
        /// <param name="useBasePriceListDocument">Использует базовую цену.</param>
        /// <returns>Выбранный ценовой документ.</returns>
        [CanBeNull]
        IPriceListDocument GetSelectedForOrderPriceListDocument([NotNull] IProduct product, [NotNull] IProductSize productSize, 
            [CanBeNull]IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument);

        /// <summary>
        /// Получить Id ценового документа, который будет выбираться при формировании заказа.
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="product">Товар для которого вычисляется ценовой документ.</param>
        /// <param name="productSize">Типоразмер товара.</param>
        /// <param name="selectedPriceListDocumentBySchedule">Выбранный по расписанию ценовой документ.</param>
        /// <param name="useBasePriceListDocument">Использует базовую цену.</param>
        /// <returns>Id выбранного ценового документа.</returns>
        [CanBeNull]
        Guid? GetSelectedForOrderPriceListDocumentId([NotNull] IProduct product, [NotNull] IProductSize productSize,
            [CanBeNull]IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument);

        /// <summary>
        /// Цены для заказа с учетом фиксированных цен
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <returns>Список цен заказа</returns>
        IOrderPrices CalculateOrGetFixedPriceInfos(IBaseOrder order);

        /// <summary>
        /// Цены для основых и альтернативных позиций заказа
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="items">Основые и альтернативные позиции заказа</param>
        /// <param name="order">Заказ</param>
        /// <returns>Список цен для соответствующих позиций</returns>
        IOrderPrices CalculateOrderPrices(IEnumerable<IRootOrderItem> items, IBaseOrder order);

        /// <summary>
        /// Цены для основых и альтернативных позиций заказа с указанием связок
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="items">Основые и альтернативные позиции заказа с указанием для них связок</param>
        /// <param name="order">Заказ</param>
        /// <returns>Список цен для соответствующих позиций</returns>
        IOrderPrices CalculateOrderPrices(IEnumerable<(IRootOrderItem Item, IChoiceBindingEntry Modifier)> items, IBaseOrder order);

        /// <summary>
        /// Цены для заказа без учета цен, указанных для позиций заказа (OrderPredefinedPrice)
        /// </summary>
        /// <param name="items">Основые и альтернативные позиции заказа</param>
        /// <param name="order">Заказ</param>
        IOrderPrices CalculateOrderPricesIgnoringPredefinedPrice(IEnumerable<IRootOrderItem> items, IBaseOrder order);

        /// <summary>
        /// Цены для заказа с учетом фиксированных цен
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <returns>Список цен заказа</returns>
        IOrderPrices GetFixedOrderPrices(IBaseOrder order);

        /// <summary>
        /// Налоговые ставки для заказа с учетом фиксированных налогов
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="prices">Цены заказа</param>
        /// <param name="discounts">Скидки заказа</param>
        /// <returns>Список налоговых ставок заказа</returns>
        IOrderTaxes CalculateOrGetFixedTaxInfos(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts);

        /// <summary>
        /// Налоговые ставки для позиций заказа
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="items">Основые и альтернативные позиции заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="prices">Цены заказа</param>
        /// <param name="discounts">Скидки заказа</param>
        /// <returns>Список налоговых ставок для соответствующих позиций</returns>
        IOrderTaxes CalculateOrderTaxes(IEnumerable<IRootOrderItem> items, IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts);

        /// <summary>
        /// Налоговые ставки для основых и альтернативных позиций заказа с указанием связок
        /// </summary>
        /// <remarks>Используется для вычисления цен позиций заказа, в нем даты хранятся без UTC-информации</remarks>
        /// <param name="items">Основые и альтернативные позиции заказа с указанием для них связок</param>
        /// <param name="order">Заказ</param>
        /// <param name="prices">Цены заказа</param>
        /// <param name="discounts">Скидки заказа</param>
        /// <returns>Список ставок налога для основных и альтернативных позиций заказа с указанием связок</returns>
        IOrderTaxes CalculateOrderTaxes(IEnumerable<(IRootOrderItem Item, IChoiceBindingEntry Modifier)> items, IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts);

        /// <summary>
        /// Налоговые ставки для заказа с учетом фиксированных налогов
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="prices">Цены заказа</param>
        /// <param name="discounts">Скидки заказа</param>
        /// <returns>Список налоговых ставок для соответствующих позиций</returns>
        IOrderTaxes GetFixedOrderTaxes(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts);

        /// <summary>
        /// Ключ для успешного доступа к прайс-листам.
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Типоразмер, может быть <see langword="null"/></param>
        /// <returns>Ключ для доступа к цене товара в прайсе</returns>
        PriceListItemKey GetPriceListItemKey(IProduct product, IProductSize productSize = null);

        /// <summary>
        /// Обновить прайс-лист.
        /// </summary>
        /// <param name="priceListUpdateDto">Дто документа</param>
        void Update(PriceListUpdateDto priceListUpdateDto);

        /// <summary>
        /// Изменения прайс-листов.
        /// </summary>
        /// <remarks>
        /// Если требуется получать изменения в диспетчерском потоке, нужно использовать <see cref="ChangesOnDispatcherThread"/>
        /// </remarks>
        IObservable<IReadOnlyCollection<PriceListItemKey>> Changes { get; }

        /// <summary>
        /// Изменения прайс-листов, переданные в диспетчерском потоке.
        /// </summary>
        IObservable<IReadOnlyCollection<PriceListItemKey>> ChangesOnDispatcherThread { get; }

        /// <summary>
        /// Получить ревизию и целевой день ценообразования.
        /// </summary>
        (int revision, DateTime? targetDay) RevisionToTargetDay { get; }

        /// <summary>
        /// Возвращает список названий позиций (вместе с параметрами), которые
        /// не соответствует меню
        /// </summary>
        /// <param name="orderItem">Позиция заказа</param>
        /// <param name="productSize">Типоразмер</param>
        /// <param name="restaurantSection">Зал</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="orderPricingTime">Время заказа</param>
        [NotNull]
        IReadOnlyCollection<string> GetExcludedFromMenuOrderItemNames([NotNull] IRootOrderItem orderItem, 
            [CanBeNull] IProductSize productSize,
            [CanBeNull] IRestaurantSection restaurantSection,
            [CanBeNull] IClientPriceCategory priceCategory,
            [CanBeNull] DateTime? orderPricingTime);

        /// <summary>
        /// Возвращает список названий позиций (вместе с параметрами), которые
        /// не соответствует меню
        /// </summary>
        /// <param name="orderItems">Позиции заказа</param>
        /// <param name="restaurantSection">Зал</param>
        /// <param name="priceCategory">Категория</param>
        /// <param name="orderPricingTime">Время заказа</param>
        [NotNull]
        IReadOnlyCollection<string> GetExcludedFromMenuOrderItemNames([NotNull] IEnumerable<IRootOrderItem> orderItems,
            [CanBeNull] IRestaurantSection restaurantSection,
            [CanBeNull] IClientPriceCategory priceCategory,
            [CanBeNull] DateTime? orderPricingTime);

        /// <summary>
        /// Возвращает цену для позиции комбо
        /// </summary>
        /// <param name="key">Ключ для цены</param>
        /// <param name="priceCategory">Ценовая категория</param>
        /// <param name="pricingTime">Дата цены</param>
        /// <returns>Цена</returns>
        decimal? GetComboItemPrice(PriceListItemKey key, IClientPriceCategory priceCategory = null, DateTime? pricingTime = null);

        /// <summary>
        /// Возвращает, включена ли позиция комбо в меню
        /// </summary>
        /// <param name="key">Ключ позиции</param>
        /// <param name="priceCategory">Ценовая категория</param>
        /// <param name="pricingTime">Дата цены</param>
        bool? GetComboItemIncludedInMenu(PriceListItemKey key, IClientPriceCategory priceCategory = null, DateTime? pricingTime = null);
    }
}
