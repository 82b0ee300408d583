using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Logging;
using Brarovo.Framework.Server.Settings;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers {
  /// <summary>
  /// Контроллер для операций с адресами и улицами.
  /// </summary>
  public sealed class AddressAndStreetOperationsController : OperationsController, IAddressAndStreetOperationsController {
    /// <summary>
    /// Создает новый поиск по адресам и возвращает результаты поиска или создает и возвращает новый адрес.
    /// </summary>
    /// <remarks>
    /// Если в вызываемом контроллере или представлении этот метод публиковать, то адреса будут произвольно искаться
    /// по всем используемым в ресторане городам.
    /// </remarks>
    /// <exception cref="ArgumentNullException">Если addresses == null.</exception>
    /// <param name="addresses">Список доступных адресов, для выбора.</param>
    /// <param name="initialSearchString">Строка поиска с которой будут показаны результаты.</param>
    /// <param name="customer">Информация о клиенте.</param>
    /// <param name="isVisibleEditButton">Показывает, будет ли видна кнопка для редактирования клиента.</param>
    /// <param name="isSearchLineHidden">Показывает, будет ли видна строка поиска.</param>
    /// <param name="isVisibleItemEditButton">Показывает, будет ли видна кнопка для редактирования адреса.</param>
    /// <returns>Выбранный на поиске или созданный новый адрес, если был выбран.</returns>
    public IAddressModel SearchOrGetNewAddressRuDaData(IReadOnlyCollection<IAddressModel> addresses, string initialSearchString, ICustomerModel customer, bool isVisibleEditButton, bool isSearchLineHidden, bool isVisibleItemEditButton) {
      // A null collection is rejected before anything is shown, so the caller always gets an
      // exception rather than an empty popup.
      if (addresses == null) {
        throw new ArgumentNullException("addresses");
      }

      // An empty collection is also rejected, with InvalidOperationException rather than
      // ArgumentNullException. Callers with no saved addresses must take a different route.
      if (!addresses.Any()) {
        throw new InvalidOperationException("addresses must be not empty.");
      }

      // The customer's name goes into the popup title, so customer must be non-null here. The last
      // two flags are both false, which separates this list search from the entry call in
      // GetNewAddressNewRuDaData.
      SearchMatches<IAddressModel> model = ViewManager.ShowAddressSearchRuDaData(
        addresses,
        AddressSearchAlgorithm,
        (s) => s.Matches.Object.StringView,
        initialSearchString,
        string.Format(BrdLocalResources.CustomerAddressesFormat, customer.Name),
        customer,
        BrdLocalResources.AddNewAddress,
        isVisibleEditButton,
        isSearchLineHidden,
        isVisibleItemEditButton,
        false,
        false);

      // A null model means the popup was closed without a choice. The caller then gets null, not
      // an exception.
      return model?.Object;
    }

    /// <summary>
    /// Создает новый поиск по адресам и создает и возвращает новый адрес.
    /// </summary>
    /// <returns>Новый адрес, если был создан.</returns>
    public IAddress GetNewAddressNewRuDaData(ICustomerModel customer) {
      // The caption is passed to string.Format with no arguments, so the resource must not contain
      // format placeholders. Literal braces in it would make this throw.
      string title = string.Format(BrdLocalResources.AddNewAddressManuallyCaption);

      // With no source list, an empty display selector, an empty initial string and the last flag
      // set to true, the popup opens as an entry form rather than a filter over existing
      // addresses. DaDataAddressSearchAlgorithm has no properties, so there is nothing local to
      // match against.
      var model = ViewManager.ShowAddressSearchRuDaData(
        null,
        DaDataAddressSearchAlgorithm,
        (s) => "",
        "",
        title,
        customer,
        BrdLocalResources.AddNewAddressManually,
        false, false, false, true);

      // Null means no address was entered or the popup was cancelled.
      return model?.Object;
    }

    /// <summary>
    /// Создает новый поиск по адресам и возвращает результаты поиска или создает и возвращает новый адрес.
    /// </summary>
    /// <remarks>
    /// Если в вызываемом контроллере или представлении этот метод публиковать, то адреса будут произвольно искаться
    /// по всем используемым в ресторане городам.
    /// </remarks>
    /// <exception cref="ArgumentNullException">Если addresses == null.</exception>
    /// <returns>Выбранный на поиске или созданный новый адрес, если был выбран.</returns>
    public IAddressModel SearchOrGetNewAddress(IReadOnlyCollection<IAddressModel> addresses) {
      // Same preconditions as SearchOrGetNewAddressRuDaData: null throws ArgumentNullException and
      // an empty list throws InvalidOperationException.
      if (addresses == null) {
        throw new ArgumentNullException("addresses");
      }

      if (!addresses.Any()) {
        throw new InvalidOperationException("addresses must be not empty.");
      }

      // This popup lists results by Line1 only. The RuDaData variant lists them by StringView.
      SearchMatches<IAddressModel> model = ViewManager.ShowAddressSearchPopup(
        addresses,
        AddressSearchAlgorithm,
        (a) => a.Matches.Object.Line1);

      return model?.Object;
    }

    /// <summary>
    /// Создает новый поиск по улицам и возвращает результаты поиска или создает и возвращает новую улицу.
    /// </summary>
    /// <returns>Выбранная на поиске или созданная новая улица, если была выбрана.</returns>
    public IStreet SearchOrGetNewStreet(string initialSearchString) {
      // The configured delivery cities take priority. All non-deleted cities are used only when
      // that setting is null. An empty configured list is not null, so it does not fall back.
      IReadOnlyCollection<ICity> citiesPriority = Services.Config.DeliverySettings.DeliveryCities ?? Services.ServerEntities.GetAllNotDeleted<ICity>();
      IReadOnlyCollection<ICity> cities = citiesPriority;

      // The last argument comes from cities.AtLeast(2), so it depends on there being two or more
      // cities. With a single city the popup is told it has fewer than two to choose from.
      SearchMatches<IStreet> model = ViewManager.ShowStreetSearchPopup(
        StreetSearchAlgorithm,
        s => s.Matches.Object.Name,
        initialSearchString,
        cities.AtLeast(2));

      return model?.Object;
    }

    /// <summary>
    /// Создает поиск по улицам. После успешного выбора улицы, возвращает новый адрес с данными этой улицы, если не - возвращает null.
    /// </summary>
    /// <returns>Новый адрес с выбранной улицей или null.</returns>
    public IAddressModel SearchStreetAndCreateNewAddressWithIt(string searchString) {
      // The call goes through the interface, so it reaches whatever implements
      // IAddressAndStreetOperationsController.SearchOrGetNewStreet on this instance.
      IStreet street = this.SearchOrGetNewStreet(searchString);

      // A cancelled street search yields null. No address model is created in that case.
      if (street == null) {
        return null;
      }

      IAddressModel address = ModelFactory.GetAddress();
      address.Street = street;
      // Line1 starts as just the street name. House and the other parts are filled in later by
      // whoever edits the returned model.
      address.Line1 = street.Name;
      return address;
    }

    /// <summary>
    /// Поиск привязки зоны доставки среди доступных привязок адресов (зоны заданы вручную).
    /// </summary>
    /// <returns>Выбранная привязка или null, если выбор отменен.</returns>
    public IDeliveryZoneAddressBindingModel SearchDeliveryZone(Brarovo.CashServer.Services.Data.IDeliveryRestrictions deliveryRestrictions, string initialSearchString) {
      // Each available binding is shown with its street, taken from the common entities by id.
      var bindings = Services.DeliveryRestrictions.GetAvailableAddressBindings(deliveryRestrictions)
        .Select(b => ModelFactory.GetZoneAddressBindingModel(b, Services.CommonEntities.TryGet<IStreetEntity>(b.StreetId)))
        .ToList();

      SearchMatches<IDeliveryZoneAddressBindingModel> model = ViewManager.ShowDeliveryZoneSearchPopup(
        bindings,
        DeliveryZoneSearchAlgorithm,
        a => a.Matches.Object.StringView,
        initialSearchString);

      return model?.Object;
    }

    /// <summary>
    /// Free-text fields such as city, street, index and additional info match by prefix or by
    /// subword. House, building, flat, entrance, floor and doorphone must match in full, so typing
    /// "1" does not hit house "12". Street is null-conditional because a saved address may have no
    /// street.
    /// </summary>
    private static readonly SearchAlgorithm<IAddressModel> AddressSearchAlgorithm = new SearchAlgorithm<IAddressModel>()
                                                                                     .AddProperty(
                                                                                       a => a.CityName,
                                                                                       PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                     .AddProperty(
                                                                                       a => a.Street?.Name,
                                                                                       PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                     .AddProperty(
                                                                                       a => a.House,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Building,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Flat,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Entrance,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Floor,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Doorphone,
                                                                                       PropertySearchMode.Full)
                                                                                     .AddProperty(
                                                                                       a => a.Index,
                                                                                       PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                     .AddProperty(
                                                                                       a => a.AdditionalInfo,
                                                                                       PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                     .Freeze();

    /// <summary>
    /// This algorithm has no properties, so it matches on nothing local. It is used only for the
    /// entry popup, where results do not come from a local list.
    /// </summary>
    private static readonly SearchAlgorithm<IAddress> DaDataAddressSearchAlgorithm = new SearchAlgorithm<IAddress>()
                                                                                    .Freeze();

    /// <summary>
    /// A street is found by its own name or by its city's name. City may be null, so the city name
    /// is null-conditional.
    /// </summary>
    private static readonly SearchAlgorithm<IStreet> StreetSearchAlgorithm = new SearchAlgorithm<IStreet>()
                                                                             .AddProperty(s => s.Name, PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                             .AddProperty(s => s.City?.Name, PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                             .Freeze();

    /// <summary>
    /// a.Street.Name is not null-conditional. Every binding searched with this algorithm must have
    /// a street.
    /// </summary>
    private static readonly SearchAlgorithm<IDeliveryZoneAddressBindingModel> DeliveryZoneSearchAlgorithm = new SearchAlgorithm<IDeliveryZoneAddressBindingModel>()
                                                                                                            .AddProperty(a => a.Street.Name, PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                                            .AddProperty(a => a.StringView, PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                                            .AddProperty(a => a.AdditionalData, PropertySearchMode.Prefix | PropertySearchMode.Subword)
                                                                                                            .Freeze();
  }
}
