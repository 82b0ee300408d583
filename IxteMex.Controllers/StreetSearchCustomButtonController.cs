/*
 * Handles the custom button of the street search popup, which creates a street from the search
 * text. After a permission check, the user fills in the new street in an edit popup. The code then
 * searches for a street with exactly that name in the chosen city. It answers with the first match
 * if there is one, otherwise with a newly created and saved street.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using Brarovo.Data.Properties;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Rpc;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers
{
    internal sealed class StreetSearchCustomButtonController : StringSearchCustomButtonControllerBase<IStreet, StringSearchModel<IStreet>>
    {
        public StreetSearchCustomButtonController(IPopup popup, IStringSearchModel<IStreet, StringSearchModel<IStreet>> model) : base(popup, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            // A null result from the permission check ends the action with nothing created.
            if (MessageBox.ShowCheckPermission(Permission.DELIVERY_EDIT_STREET) == null)
                return;
            //открыть попап создания новой улици
            var name = Model.SearchString.TrimSafe() ?? string.Empty;
            // The trimmed search text, or an empty string when it is null, prefills the name; a
            // null popup result ends the action.
            var newStreetModel = ViewManager.ShowStreetEditPopup(name);
            if (newStreetModel == null)
                return; //exit

            // A city with a non-empty external id triggers a warning, and choosing Cancel ends the
            // action.
            if (!newStreetModel.City.ExternalId.IsNullOrEmpty() && !MessageBox.ShowOkCancel(string.Format(Resources.KladrNewStreetForSynchronizedCityWarning, newStreetModel.City.Name), CommonUILocalResources.Attention))
                return;

            //проверить, не существует ли улицы с таким же именем
            var searchedStreets = ViewManager.ExecuteWithProgressBar(() => Services.Search.SearchStreets(newStreetModel.Name, new[] { newStreetModel.City }, SearchMode.Equals,
                SearchStreetFields.Name), CommonUILocalResources.PleaseWait);
            //сравнить результаты поиска с именем, введенным пользователем
            if (searchedStreets.Any())
            {
                //улица с таким именем уже существует. выбираем существующую улицу
                ExitWithManualSelectedAnswer(searchedStreets.First());
                return;
            }

            // This is reached only when the equal-name search found no street in that city.
            var newStreet = Services.Streets.GetNewStreet(newStreetModel.Name, newStreetModel.City);
            // The street is saved before it is returned, so the answer carries a stored street.
            Services.CommonEntities.Save(newStreet);
            ExitWithManualSelectedAnswer(newStreet);
        }
    }
}
