/*
 * Handles the add-new-address button in a search popup over address models. Clicks are refused at
 * the record limit and ignored without delivery restrictions. In manually defined zone mode the
 * shared MokeAddress is the answer; otherwise a street search seeded with the popup's search
 * string yields an address built from the chosen street.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common.Address;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Address = Brarovo.CashServer.Services.Data.Address;

namespace IxteMex.Controllers {
  /// <summary>
  /// Контроллер кнопки <see cref="StringSearchCustomButtonControllerBase{TModel,TUiModel}"/> в модальном окне в результатах поиска адресов.
  /// </summary>
  internal sealed class AddressModelSearchCustomButtonController : StringSearchCustomButtonControllerBase<IAddressModel, StringSearchModel<IAddressModel>> {
    /// <summary>
    /// Checked against the search's source items: at 99 a click proceeds, at 100 it is refused.
    /// </summary>
    private const int MaxAddressesCount = 100;

    /// <summary>
    /// Данные пустого адреса.
    /// </summary>
    public static readonly IAddressModel MokeAddress = ModelFactory.GetAddress();

    /// <summary>
    /// Конструктор контроллера.
    /// </summary>
    /// <param name="popup">Интерфейс всплывающей панели.</param>
    /// <param name="model">Модель контроллера.</param>
    public AddressModelSearchCustomButtonController(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> model)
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

      var restrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
      if (restrictions == null) {
        return;
      }

      // No street is searched here, and the same static instance is handed back on every such
      // click.
      if (restrictions.ZonesMode == DeliveryRestrictionsMode.MANUALLY_DEFINED) {
        ExitWithManualSelectedAnswer(MokeAddress);
        return;
      }

      // A cancelled street search gives null; otherwise the address carries the street and a Line1
      // equal to its name.
      var newAddress = Controllers.GetAddressesAndStreetsOperations().SearchStreetAndCreateNewAddressWithIt(Model.SearchString);
      if (newAddress == null) {
        return;
      }
      ExitWithManualSelectedAnswer(newAddress);
    }
  }
}
