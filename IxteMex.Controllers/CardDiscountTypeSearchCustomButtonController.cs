/*
 * Search popup controller for card discount types. Its custom button ends the search by calling
 * ExitWithManualSelectedAnswer with null rather than with a chosen item.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class CardDiscountTypeSearchCustomButtonController :
        StringSearchCustomButtonControllerBase<ICardDiscountType, StringSearchModel<ICardDiscountType>>
    {
        public CardDiscountTypeSearchCustomButtonController(IPopup control,
            IStringSearchModel<ICardDiscountType, StringSearchModel<ICardDiscountType>> model)
            : base(control, model)
        {
        }

        /// <summary>
        /// The other search behaviour comes from the generic string-search base class.
        /// </summary>
        protected override void OnStringSearchCustomButtonClick()
        {
            ExitWithManualSelectedAnswer(null);
        }
    }
}
