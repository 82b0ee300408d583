/*
 * Handles the custom button of the marketing-source string search popup: pressing it leaves the
 * popup through ExitWithManualSelectedAnswer with null rather than a picked source.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class MarketingSourceSearchCustomButtonController : StringSearchCustomButtonControllerBase<IMarketingSource, StringSearchModel<IMarketingSource>>
    {
        public MarketingSourceSearchCustomButtonController(
            IPopup control, 
            IStringSearchModel<IMarketingSource, StringSearchModel<IMarketingSource>> model) : 
            base(control, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            // Null is passed as the answer, so no marketing source is selected.
            ExitWithManualSelectedAnswer(null);
        }
    }
}
