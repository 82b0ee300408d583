/*
 * Lets the user pick a city from all non-deleted cities in a search popup, matching on the city
 * name, and returns the chosen city or null.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер выбора города
	/// </summary>
	internal sealed class CityOperationController : OperationsController, ICityOperationController
	{
		/// <summary>
		/// Built and frozen once, so every search shares this name-only configuration.
		/// </summary>
		private static readonly SearchAlgorithm<ICity> citiesSearchAlgorithm = new SearchAlgorithm<ICity>().AddProperty(
			o => o.Name, PropertySearchMode.AnywhereAlsoWords).Freeze();

		public ICity SearchCity(ICity selectedCity)
		{
			var city = ViewManager.ShowCitySearchPopup(Services.ServerEntities.GetAllNotDeleted<ICity>(),
				citiesSearchAlgorithm,
				c => null, selectedCity);
			// If the popup gives no result, null is returned instead of throwing.
			return city?.Object;
		}
	}
}
