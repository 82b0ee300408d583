/*
 * Controls the custom button of a region string-search popup: a click ends the search through the
 * base class's ExitWithManualSelectedAnswer, passing null as the answer.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class RegionSearchCustomButtonController : StringSearchCustomButtonControllerBase<IRegion, StringSearchModel<IRegion>>
	{
		public RegionSearchCustomButtonController(IPopup control, IStringSearchModel<IRegion, StringSearchModel<IRegion>> model)
			: base(control, model)
		{
		}

		protected override void OnStringSearchCustomButtonClick()
		{
            ExitWithManualSelectedAnswer(null);
		}
	}
}
