/*
 * A price-category search popup whose custom button ends the search with null as the manually
 * selected answer instead of a category. All other search behaviour comes from the generic
 * string-search base class.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class PriceCategorySearchCustomButtonController :
        StringSearchCustomButtonControllerBase<IClientPriceCategory, StringSearchModel<IClientPriceCategory>>
    {
        public PriceCategorySearchCustomButtonController(
            IPopup control, IStringSearchModel<IClientPriceCategory, StringSearchModel<IClientPriceCategory>> model)
            : base(control, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            ExitWithManualSelectedAnswer(null);
        }
    }
}
