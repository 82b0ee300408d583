/*
 * Handles the custom button of a string search popup over alcohol product info by ending the
 * search with a manually selected answer equal to the default value of the item type.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class EgaisProductSearchCustomButtonController:
        StringSearchCustomButtonControllerBase
            <IEgaisProductInfo, StringSearchModel<IEgaisProductInfo>>
    {
        public EgaisProductSearchCustomButtonController(IPopup control,
            IStringSearchModel<IEgaisProductInfo, StringSearchModel<IEgaisProductInfo>> model)
            :base(control, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            ExitWithManualSelectedAnswer(default);
        }
    }
}
