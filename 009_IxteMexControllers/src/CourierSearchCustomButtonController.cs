/*
 * Wires a custom button into the string search popup over users: pressing it leaves the search
 * through the base class's manual-selection exit instead of returning a chosen match.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class CourierSearchCustomButtonController : StringSearchCustomButtonControllerBase<IUser, CourierSearchModel>
    {
        public CourierSearchCustomButtonController(IPopup control, IStringSearchModel<IUser, CourierSearchModel> model) : base(control, model) { }

        protected override void OnStringSearchCustomButtonClick()
        {
            // The match set handed back is built from a null first argument and true, so no user
            // from the search list is passed on.
            ExitWithManualSelectedAnswer(new SearchMatches<IUser>(null, true));
        }
    }
}
