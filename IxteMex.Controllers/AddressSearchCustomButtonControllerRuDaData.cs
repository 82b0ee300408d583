/*
 * Handles the add-new-address button in a search popup over plain addresses, with no record limit.
 * It first ensures a stored placeholder street. When delivery restrictions exist, it answers
 * either with a blank address on that street for manually defined zones or with an address typed
 * in an edit popup. Display lines are computed from the typed parts, and in both branches the
 * result is tied to the placeholder street.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Address;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Address = Brarovo.Data.Address;
using Street = Brarovo.Data.Street;

namespace IxteMex.Controllers {
  /// <summary>
  /// Контроллер кнопки <see cref="StringSearchCustomButtonControllerBase{TModel,TUiModel}"/> в модальном окне в результатах поиска адресов.
  /// </summary>
  internal sealed class AddressSearchCustomButtonControllerRuDaData : StringSearchCustomButtonControllerBase<IAddress, StringSearchModel<IAddress>> {

    /// <summary>
    /// Конструктор контроллера.
    /// </summary>
    /// <param name="popup">Интерфейс всплывающей панели.</param>
    /// <param name="model">Модель контроллера.</param>
    public AddressSearchCustomButtonControllerRuDaData(IPopup popup, IStringSearchModel<IAddress, StringSearchModel<IAddress>> model)
      : base(popup, model) {
    }

    /// <summary>
    /// Действие, выполняемое по нажатию на кнопку добавления нового адреса.
    /// </summary>
    protected override void OnStringSearchCustomButtonClick() {
      // Looked up by predefined id and created and saved only when missing, so every click after
      // the first reuses the stored street.
      Guid emptyStreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
      IStreetEntity street = Services.CommonEntities.TryGet<IStreetEntity>(emptyStreetId);
      if (street == null) {
        street = Services.Streets.CreateStreet(emptyStreetId, "----------").ToStreet();
        Services.CommonEntities.Save(new ICommonEntity[] { street });
      }

      // Without restrictions the click ends with no answer, though the placeholder street may
      // already have been saved.
      var restrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
      if (restrictions == null) {
        return;
      }

      // A Street built from the entity's id and name, shared by both branches below.
      var streetFinal = new Street(street.Id, street.Name);
      if (restrictions.ZonesMode == DeliveryRestrictionsMode.MANUALLY_DEFINED) {
        // Every text field is empty, region is null and the last positional argument is null; only
        // the street is set.
        Address addressManuallySearch = new Address(
          isMainAddress: false,
          line1: string.Empty,
          line2: string.Empty,
          house: string.Empty,
          building: string.Empty,
          flat: string.Empty,
          entrance: string.Empty,
          floor: string.Empty,
          doorphone: string.Empty,
          additionalInfo: string.Empty,
          street: streetFinal,
          region: null,
          externalCartographyId: string.Empty,
          index: string.Empty,
          hintTitle: string.Empty,
          hintSubtitle: string.Empty,
          null);
        ExitWithManualSelectedAnswer(addressManuallySearch);
        return;
      }

      var newAddressData = ViewManager.ShowAddressEditPopup(null, BrdLocalResources.AddNewAddressManually);
      if (newAddressData == null) {
        return;
      }

      // An empty house becomes "-" before the lines are computed, so both Line1 and the house
      // field carry it.
      if (newAddressData.House.IsNullOrEmpty()) {
        newAddressData.House = "-";
      }

      bool isUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();

      // Line1 takes city, index, street name, house and building plus the UAE addressing flag;
      // Line2 takes entrance, floor, flat and doorphone.
      string line1 = AddressExtentions.CalculateLine1FromAddressParts(newAddressData.CityName, newAddressData.Index, newAddressData.StreetName, newAddressData.House, newAddressData.Building, isUaeAddressingSystem);
      string line2 = AddressExtentions.CalculateLine2FromAddressParts(newAddressData.Entrance, newAddressData.Floor, newAddressData.Flat, newAddressData.Doorphone);

      // Region is null and the street is the placeholder rather than the popup's street; the
      // popup's Distance goes in as the last positional argument.
      var result = new Address(
        isMainAddress: newAddressData.IsMain,
        line1: line1,
        line2: line2,
        house: newAddressData.House,
        building: newAddressData.Building,
        flat: newAddressData.Flat,
        entrance: newAddressData.Entrance,
        floor: newAddressData.Floor,
        doorphone: newAddressData.Doorphone,
        additionalInfo: newAddressData.AdditionalInfo,
        street: streetFinal,
        region: null,
        externalCartographyId: newAddressData.ExternalCartographyId,
        index: newAddressData.Index, 
        hintTitle: newAddressData.HintTitle, 
        hintSubtitle: newAddressData.HintSubtitle,
        newAddressData.Distance);
      ExitWithManualSelectedAnswer(result);
    }
  }
}
