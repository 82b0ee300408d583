using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Экземпляр сервиса стоп-листа. Интерфейс, генерируемый на каждый экземпляр стоп-листа по ключу.
    /// <remarks> На данный момент существуют 2 экземпляра стоп-листа: стоп-лист, avaliabilityManager'а данной кассы, и серверный стоп-лист.
    /// В основном используется только синглтон, но из-за некоторых особенностей регистрации entity
    /// при создании второго AvaliabilityManager'а вводит ключи. <para/>
    /// Чтобы `роняющиеся` плагины не роняли кассу (плагины запускаются ровно на 1 экземпляр сервиса стоп-листа) -
    /// вся логика сервиса заключается в данном интерфейсе. В StopListService оставляется лишь прокси-делегация событий,
    /// mock-подстановка несуществующего экземпляра по ключу и аккумуляция событий процесса загрузки данных.
    /// </remarks>
    /// </summary>
    public interface IStopListServiceInstance : IDisposable
    {
        /// <summary>
        /// Сообщает изменения в стоп-листах разных групп.
        /// </summary>
        IObservable<IReadOnlyDictionary<FrontBalancesKey, StopListItem>> StopListChanged { get; }

        /// <summary> Признак наличия продукта в списке.
        /// <param name="product">Товар</param>
        /// <param name="productSize">Размер товара</param>
        /// <param name="amount">Кол-во товара (проверяется по стоп-листу)</param>
        /// </summary>
        bool IsInStopList(IProduct product, IProductSize productSize, decimal amount);

        /// <summary>
        /// Признак наличия продукта в списке.
        /// <param name="product">Искомый продукт</param>
        /// </summary>
        bool IsInStopList(IProduct product);

        /// <summary>
        /// Возвращает остаток товара в указанном размере по стоп-листу, или null если товар не найден.
        /// </summary>
        decimal? GetAmount(IProduct product, IProductSize productSize);

        /// <summary>
        /// Возвращает стоп-лист по идентификатору группы баланса
        /// </summary>
        Dictionary<FrontBalancesKey, StopListItem> GetStopList();

        /// <summary>
        /// Возвращает кол-во товаров в стоп листе с учетом размеров
        /// </summary>
        decimal GetItemsCount();

        /// <summary>
        /// Убирает все позиции из стоп листа
        /// </summary>
        /// <param name="generateFrontEvents">Стоит ли генерировать фронтовое событие об изменении стоп-листа.</param>
        void ClearStopList(bool generateFrontEvents);

        /// <summary>
        /// Убрать продукт из стоп-листа
        /// <remarks>Если никаких блюд в стоп-листе больше нет, то стоп-лист очищается.</remarks>
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Размер товара</param>
        /// <param name="generateFrontEvents">Стоит ли генерировать фронтовое событие об изменении стоп-листа.</param>
        void RemoveProductFromStopList(IProduct product, IProductSize productSize, bool generateFrontEvents);

        /// <summary>
        /// Убрать товары из стоп-листа
        /// </summary>
        void RemoveProductsFromStopList(IReadOnlyList<(IProduct Product, IProductSize ProductSize)> productsWithSizes, bool generateFrontEvents);

        /// <summary>
        /// Изменить количества товара в стоп-листе
        /// </summary>
        /// <param name="product">Товар</param>
        /// <param name="productSize">Размер товара</param>
        /// <param name="amount">Количество</param>
        /// <param name="user">Пользователь, который инициировал команду</param>
        /// <param name="generateFrontEvents">Стоит ли генерировать фронтовое событие об изменении стоп-листа.</param>
        /// <remarks>В случае, если остаток на текущие сутки равен 0
        /// добавляет в стоп-лист с переданным количеством. Если остаток не равен 0, меняет остаток
        /// для <see cref="StopListItemType.Onetime"/>. Для других видов стоп-листа выбрасывает исключение.
        /// Price и Fund не должны меняться. Price задается при добавлении в стоп-лист.</remarks>
        void SetProductAmount(IProduct product, IProductSize productSize, decimal amount, IUser user, bool generateFrontEvents);

        /// <summary>
        /// Установить количество товаров в стоп-листе
        /// </summary>
        void SetProductsAmounts(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal amount)> stopListItems, IUser user, bool generateFrontEvents);

        /// <summary>
        /// Изменить количества товара в стоп-листе
        /// </summary>
        void ChangeProductsAmount(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal AmountDifference)> productAndAmountDifferences);

        /// <summary>
        /// Same delta query as on IStopListService; the service only proxies to the instance for
        /// its key.
        /// </summary>
        ChangedStopListItems GetChangedStopListItems(int revisionFrom);
    }
}
