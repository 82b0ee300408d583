using System;
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services {
  /// <summary> Интерфейс для работы со стоп-листом. </summary>
  public interface IStopListService : IInitable, IDisposable, IExternalIpcService {
    /// <summary> Сообщает изменения в стоп-листах разных групп. </summary>
    IObservable<IReadOnlyDictionary<FrontBalancesKey, StopListItem>> StopListChanged { get; }

    /// <summary> Признак наличия продукта в списке </summary>
    /// <param name="product"> Товар </param>
    /// <param name="productSize"> Размер товара </param>
    /// <param name="amount"> Кол-во товара (проверяется по стоп-листу) </param>
    bool IsInStopList(IProduct product, IProductSize productSize, decimal amount = 1m);

    /// <summary> Признак наличия продукта в списке </summary>
    /// <param name="product"> Искомый продукт </param>
    bool IsInStopList(IProduct product);

    /// <summary> Возвращает остаток товара в указанном размере по стоп-листу, или null если товар не найден. </summary>
    decimal? GetAmount(IProduct product, IProductSize productSize);

    /// <summary> Возвращает стоп-лист по идентификатору группы баланса </summary>
    Dictionary<FrontBalancesKey, StopListItem> GetStopList();

    /// <summary> Возвращает кол-во товаров в стоп листе с учетом размеров </summary>
    decimal GetItemsCount();

    /// <summary> Убирает все позиции из стоп листа</summary>
    /// <param name="generateFrontEvents"> Стоит ли генерировать фронтовое событие об изменении стоп-листа.
    /// Стоит генерировать только в том случаи, если список пользователей стоп-листа является неактуальным. </param>
    void ClearStopList(bool generateFrontEvents = true);

    /// <summary> Убрать продукт из стоп-листа </summary>
    /// <remarks> Если никаких блюд в стоп-листе больше нет, то стоп-лист очищается.</remarks>
    /// <param name="product"> Товар </param>
    /// <param name="productSize"> Размер товара </param>
    /// <param name="generateFrontEvents"> Стоит ли генерировать фронтовое событие об изменении стоп-листа.
    /// Стоит генерировать только в том случаи, если список пользователей стоп-листа является неактуальным. </param>
    void RemoveProductFromStopList(IProduct product, IProductSize productSize, bool generateFrontEvents = true);

    /// <summary> Убрать товары из стоп-листа</summary>
    void RemoveProductsFromStopList(IReadOnlyList<(IProduct Product, IProductSize ProductSize)> productsWithSizes);

    /// <summary> Изменить количества товара в стоп-листе </summary>
    /// <param name="product"> Товар </param>
    /// <param name="amount"> Количество </param>
    /// <param name="user"> Пользователь, который инициировал команду </param>
    /// <param name="productSize"> Размер товара </param>
    /// <remarks>
    /// В случае, если остаток на текущие сутки равен 0 добавляет в стоп-лист с переданным количеством.
    /// Если остаток не равен 0, меняет остаток для <see cref="StopListItemType.Onetime"/>. Для других видов стоп-листа выбрасывает исключение.
    /// Price и Fund не должны меняться. Price задается при добавлении в стоп-лист. 
    /// </remarks>
    void SetProductAmount(IProduct product, decimal amount, IUser user, IProductSize productSize);

    /// <summary> Установить количество товарам в стоп-листе </summary>
    void SetProductsAmounts(IReadOnlyList<(IProduct Product, IProductSize ProductSize, decimal Amount)> productsAndAmounts, IUser user);

    /// <summary> Изменить количества товара в стоп-листе </summary>
    void ChangeProductsAmount(IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> productAndAmountDifferences);

    /// <summary>
    /// Returns stop-list items changed after the given revision, letting clients poll for deltas
    /// instead of reloading the full list.
    /// </summary>
    ChangedStopListItems GetChangedStopListItems(int revisionFrom);
  }
}
