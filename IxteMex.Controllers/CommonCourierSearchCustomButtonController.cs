/*
 * Reacts to the custom button of a courier string search popup by ending the search with a
 * manual-selection answer.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class CommonCourierSearchCustomButtonController :
        StringSearchCustomButtonControllerBase<ICourier, CourierSearchModel>
    {
        public CommonCourierSearchCustomButtonController(IPopup control,
            IStringSearchModel<ICourier, CourierSearchModel> model)
            : base(control, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            // The answer is given null, so no courier is passed with it.
            ExitWithManualSelectedAnswer(null);
        }
    }
}
