using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
	/// <summary>Контроллер дополнительной кнопки всплывающего окна поиска города.</summary>
	internal sealed class CitiesSearchCustomButtonController
		: StringSearchCustomButtonControllerBase<ICity, StringSearchModel<ICity>>
	{
		/// <summary>Контроллер дополнительной кнопки всплывающего окна поиска города.</summary>
		/// <param name="control">Всплывающее окно поиска города.</param>
		/// <param name="model">Модель поиска города.</param>
		public CitiesSearchCustomButtonController(IPopup control, IStringSearchModel<ICity, StringSearchModel<ICity>> model)
			: base(control, model)
		{
		}

		/// <summary>
		/// The extra button ends the search popup with a manual-entry answer carrying no
		/// preselected city, so the caller handles the city by hand.
		/// </summary>
		protected override void OnStringSearchCustomButtonClick()
		{
			ExitWithManualSelectedAnswer(null);
		}
	}
}
