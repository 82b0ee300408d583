using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using System.Collections.Generic;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Класс для работы с адресами и улицами
    /// </summary>
    public interface IAddressAndStreetOperationsController
    {
        /// <summary>
        /// Поиск улицы и создание нового адреса
        /// </summary>
        /// <param name="searchString">строка для поиска</param>
        /// <returns>Новый адрес с найдено улицей</returns>
        IAddressModel SearchStreetAndCreateNewAddressWithIt(string searchString);

        /// <summary>
        /// Поиск или создание нового адреса
        /// </summary>
        /// <param name="addresses">Список существующих адресов клиента</param>
        /// <returns>Выбранный администратором адрес(новый или из существующих)</returns>
        IAddressModel SearchOrGetNewAddress(IReadOnlyCollection<IAddressModel> addresses);

        /// <summary>
        /// Поиск или создание нового адреса через DaData
        /// </summary>
        /// <param name="addresses">Список существующих адресов клиента</param>
        /// <param name="initialSearchString">Строка поиска</param>
        /// <param name="customer">Клиент</param>
        /// <param name="isVisibleEditButton">Отобразить кнопку для ручного создания адреса</param>
        /// <param name="isSearchLineHidden">Скрыть строку поиска</param>
        /// <param name="isVisibleItemEditButton">Отображать кнопки удаления адреса и редактирования в списке адресов</param>
        /// <returns>Выбранный администратором адрес(новый или из существующих)</returns>
        IAddressModel SearchOrGetNewAddressRuDaData(IReadOnlyCollection<IAddressModel> addresses, string initialSearchString, ICustomerModel customer, bool isVisibleEditButton, bool isSearchLineHidden, bool isVisibleItemEditButton);

        /// <summary>
        /// Поиск и создание нового адреса через DaData
        /// </summary>
        IAddress GetNewAddressNewRuDaData(ICustomerModel customer);

        /// <summary>
        /// Поиск или создание новой улицы (при создании новой улицы используется грфагия выбранного в кассе города)
        /// </summary>
        /// <param name="initialSearchString">Строка для поиска улицы</param>
        /// <returns>Выбранный администратором улица (новая или из существующих)</returns>
        IStreet SearchOrGetNewStreet(string initialSearchString);

        /// <summary>
        /// Поиск буферной зоны
        /// </summary>
        /// <param name="deliveryRestrictions">Модель ограничений</param>
        /// <param name="initialSearchString">Строка для поиска</param>
        /// <returns>Найдено буферная зона, но моежет быть Null</returns>
        IDeliveryZoneAddressBindingModel SearchDeliveryZone(IDeliveryRestrictions deliveryRestrictions, string initialSearchString);
    }
}
