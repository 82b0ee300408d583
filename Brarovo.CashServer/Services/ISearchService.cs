using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Search;

namespace Brarovo.CashServer.Services {
  /// <summary> Интерфейс поиска. </summary>
  public interface ISearchService : IInitable, IDisposable {
    /// <summary> Поиск пользователей по строке </summary>
    /// <param name="query"> искомая строка </param>
    /// <param name="limit"> Максимальное количество найденных пользователей </param>
    /// <param name="searchCustomersType"> поиск пользователей по типу </param>
    IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query, int limit = -1, SearchCustomersType searchCustomersType = SearchCustomersType.All);

    /// <summary> Поиск пользователей по строке </summary>
    /// <param name="query"> искомая строка </param>
    /// <param name="mode"> вид поиска </param>
    /// <param name="fields"> Поля для поиска </param>
    /// <param name="limit"> Максимальное количество найденных пользователей </param>
    /// <param name="searchCustomersType"> поиск пользователей по типу </param>
    /// <remarks> Поиск пользователей</remarks>
    IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query, SearchMode mode = SearchMode.Prefix, SearchCustomerFields fields = SearchCustomerFields.All, int limit = -1, SearchCustomersType searchCustomersType = SearchCustomersType.All);

    /// <summary> Поиск пользователей по номеру телефона. </summary>
    /// <param name="phone"> номер телефона </param>
    IReadOnlyCollection<ICustomerEntity> SearchCustomersByPhone(string phone, int limit = -1);

    /// <summary> Поиск пользователей по номеру телефона. </summary>
    /// <param name="phones"> номер телефона </param>
    /// <param name="limit"></param>
    /// <param name="inBlackList"></param>
    /// <param name="excludeCustomerIds"> Идентификаторы пользователей для исключения из поиска </param>
    IReadOnlyCollection<ICustomerEntity> SearchCustomersByPhone(IReadOnlyCollection<string> phones, int limit = -1, bool? inBlackList = null, params Guid[] excludeCustomerIds);

    /// <summary> Поиск пользователя по адресу и улице. </summary>
    /// <param name="addresses"></param>
    /// <param name="streets"></param>
    /// <param name="inBlackList"></param>
    /// <param name="excludeCustomerIds">Идентификаторы пользователей для исключения из поиска</param>
    ICustomerEntity SearchCustomerByAddresses(IReadOnlyList<Address> addresses, IReadOnlyCollection<IStreetEntity> streets, bool? inBlackList = null, params Guid[] excludeCustomerIds);

    /// <summary> Поиск пользователя по карте учета скидки. Точное количество цифр в строке поиска. </summary>
    /// <param name="cardNumber"> номер карты учета скидки</param>
    /// <param name="inBlackList"></param>
    /// <param name="excludeCustomerIds">Идентификаторы пользователей для исключения из поиска</param>
    /// <remarks> Таким образом можно убедиться, что пользователя с такими реквизитами не существует </remarks>
    ICustomerEntity SearchCustomerByCardEqual(string cardNumber, bool? inBlackList = null, params Guid[] excludeCustomerIds);

    /// <summary> Поиск пользователей по карте учета скидки. Hешкодированый формат, символ % обозначает любые символы </summary>
    IReadOnlyCollection<ICustomerEntity> SearchCustomersByCardMatch(string cardNumberOrTemplate, int limit = -1, bool? inBlackList = null, params Guid[] excludeCustomerIds);

    /// <summary> Проверяет наличие записей в таблице пользователей </summary>
    /// <returns> true - есть хотябы одна запись </returns>
    bool HasCustomers();

    /// <summary> Возвращает запись из таблицы IStreetEntity, если таблица содержит только одну запись </summary>
    IStreetEntity GetSingleStreetOrNull();

    /// <summary> Поиск улиц по имени
    /// при использовании полнотекстового поиска с одной буквой будет взято 
    /// 255 записей, т.к. в FTS погрешность поиска одной буквы </summary>
    /// <param name="query">  строка поиска </param>
    /// <param name="cities"> список городов для уточнения поиска </param>
    /// <param name="mode"> режим поиска. </param>
    /// <param name="fields"> поля влияющие на поиск. </param>
    /// <param name="limit"> ограничение. Если <= 0 то ограничение не действует. </param>
    IReadOnlyCollection<IStreetEntity> SearchStreets(string query = null, IReadOnlyCollection<ICity> cities = null,
        SearchMode mode = SearchMode.Prefix, SearchStreetFields fields = SearchStreetFields.Name, int limit = -1);

    /// <summary> Поиск адрессов </summary>
    /// <param name="query"> искомая строка </param>
    IReadOnlyCollection<Brarovo.Data.IAddress> SearchAddress(string query);
  }
}
