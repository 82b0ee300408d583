/*
 * Looks up company details by tax id when the search event fires, closing the popup with the found
 * info. A missing provider sets IsError, and a lookup with no match records the tax id in
 * LastProblemTaxId.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class ExternalCompanySearchController : PopupController
    {
        private readonly IExternalCompanySearchModel model;

        public ExternalCompanySearchController(IExternalCompanySearchModel model, IPopup control) : base(control)
        {
            this.model = model;
            Events.StartExternalCompanySearch += Events_OnStartExternalCompanySearch;
        }

        private void Events_OnStartExternalCompanySearch(object sender, RoutedEventArgs args)
        {
            // Both error markers are reset first, so only the outcome of this search is shown.
            model.IsError = false;
            model.LastProblemTaxId = null;
            // Unlike the edit popup, the lookup is called directly in the handler, without a
            // progress bar.
            var (externalCompanyInfo, noProvider) =
                Controller.Services.ApiExtensions.GetExternalCompanyInfo(model.TaxId);
            if (!noProvider)
            {
                if (externalCompanyInfo != null)
                {
                    ClosePopup(externalCompanyInfo);
                    return;
                }
            }
            else
            {
                model.IsError = true;
                return;
            }

            // Reached only when a provider exists but returned no company.
            model.LastProblemTaxId = model.TaxId;
        }
    }
}
