/*
 * Handles the add-new-address button in a search popup over address models. A click is refused
 * once the search holds 100 or more items. In manual search mode a placeholder street is ensured,
 * and the address is typed in an edit popup and given computed display lines. Otherwise the
 * address comes from a separate address search and is copied into a new model.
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
using Address = Brarovo.CashServer.Services.Data.Address;

namespace IxteMex.Controllers {
  /// <summary>
  /// Контроллер кнопки <see cref="StringSearchCustomButtonControllerBase{TModel,TUiModel}"/> в модальном окне в результатах поиска адресов.
  /// </summary>
  internal sealed class AddressModelSearchCustomButtonControllerRuDaData : StringSearchCustomButtonControllerBase<IAddressModel, StringSearchModel<IAddressModel>> {
    private const int MaxAddressesCount = 100;

    /// <summary>
    /// Конструктор контроллера.
    /// </summary>
    /// <param name="popup">Интерфейс всплывающей панели.</param>
    /// <param name="model">Модель контроллера.</param>
    public AddressModelSearchCustomButtonControllerRuDaData(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> model)
      : base(popup, model) {
    }

    /// <summary>
    /// Действие, выполняемое по нажатию на кнопку добавления нового адреса.
    /// </summary>
    protected override void OnStringSearchCustomButtonClick() {
      if (Model.SourceItems.Count >= MaxAddressesCount) {
        MessageBox.ShowInfo(CommonUILocalResources.RecordLimitReached);
        return;
      }

      if (Model.IsManuallySearch) {
        ManualStringSearchCustomButtonClick();
        return;
      }

      // The separate search gets a null customer, no address list, an empty search string and a
      // search algorithm with no properties; null means it was cancelled.
      var newAddressData = Controllers.GetAddressesAndStreetsOperations().GetNewAddressNewRuDaData(null);
      if (newAddressData == null) {
        return;
      }

      // The returned address is converted to the service Address type and then copied into a fresh
      // model, which becomes the answer.
      Address addressFinal = Address.FromAddress(newAddressData);

      var addressFinalModel = ModelFactory.GetAddress();
      addressFinalModel.Update(addressFinal);
      ExitWithManualSelectedAnswer(addressFinalModel);
    }

    /// <summary>
    /// Ручной ввод адреса
    /// </summary>
    private void ManualStringSearchCustomButtonClick() {
      // The placeholder street with a predefined id is looked up first and created and saved only
      // when absent, so repeated clicks reuse one stored street. This runs before the restrictions
      // check, so it happens even when the click ends there.
      Guid emptyStreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
      IStreetEntity street = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(emptyStreetId);
      if (street == null) {
        street = ServiceFactory.Instance.Streets.CreateStreet(emptyStreetId, "----------").ToStreet();
        Services.CommonEntities.Save(new ICommonEntity[] { street });
      }

      var restrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
      if (restrictions == null) {
        return;
      }

      // Manually defined zones skip the edit popup and answer with a newly created model that has
      // nothing copied into it.
      if (restrictions.ZonesMode == DeliveryRestrictionsMode.MANUALLY_DEFINED) {
        ExitWithManualSelectedAnswer(ModelFactory.GetAddress());
        return;
      }

      var newAddressData = ViewManager.ShowAddressEditPopup(null, BrdLocalResources.AddNewAddressManually);
      if (newAddressData == null) {
        return;
      }

      // An empty house becomes "-", and that value is what goes into the Address and into Line1.
      if (newAddressData.House.IsNullOrEmpty()) {
        newAddressData.House = "-";
      }

      Address addressFinal = new Address(
        string.Empty,
        string.Empty,
        newAddressData.House,
        newAddressData.Building,
        newAddressData.Flat,
        newAddressData.Entrance,
        newAddressData.Floor,
        newAddressData.Doorphone,
        newAddressData.Index,
        newAddressData.ExternalCartographyId,
        newAddressData.AdditionalInfo,
        newAddressData.StreetId,
        newAddressData.Region,
        newAddressData.IsMain);
      addressFinal.SetStreet(street);

      var addressFinalModel = ModelFactory.GetAddress();
      addressFinalModel.Update(addressFinal);

      bool isUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();

      // Line1 uses the popup's city and street names, not the placeholder street, while Line2 is
      // computed from the built Address. Both are set after Update, so they are the values the
      // answer carries.
      addressFinalModel.Line1 = AddressExtentions.CalculateLine1FromAddressParts(newAddressData.CityName, newAddressData.Index, newAddressData.StreetName, newAddressData.House, newAddressData.Building, isUaeAddressingSystem);
      addressFinalModel.Line2 = AddressExtensions.CalculateLine2(addressFinal);
      ExitWithManualSelectedAnswer(addressFinalModel);
    }
  }
}
