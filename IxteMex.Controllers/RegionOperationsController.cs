using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using Brarovo.Framework.Common.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер операций с регионами
	/// </summary>
	public sealed class RegionOperationsController : OperationsController, IRegionsOperationController
	{
		#region Implementation of IRegionOperationsController

		/// <summary>
		/// Поиск региона.
		/// Предоставляет список регионов для выбора с учетом неудаленных записей согласно логике поиска
		/// </summary>
		/// <returns>
		/// Результат, содержащий информацию о завершенности поиска (<see langword="true"/> - поиск завершен, <see langword="false"/> - поиск отменен)
		/// и выбранный регион, либо <see langword="null"/>, если поиск отменен
		/// </returns>
		public Pair<bool, IRegion> SearchRegion(IRegion initiallySelectedRegion)
		{
			// Only records not marked deleted are offered. The x => null argument supplies no
			// extra value per row.
			var selectedRegion = 
			    ViewManager.ShowDeliveryRegionSearchPopup(Services.ServerEntities.GetAllNotDeleted<IRegion>(), regionSearchAlgorithm, x => null, initiallySelectedRegion);
			// A null popup result means the user cancelled.
			return selectedRegion != null
					? new Pair<bool, IRegion>(true, selectedRegion.Object)
					: new Pair<bool, IRegion>(false, null);
		}
		#endregion

		/// <summary>
		/// Matches regions whose Name starts with the typed text. The algorithm is frozen once and
		/// shared by all instances.
		/// </summary>
		private static readonly SearchAlgorithm<IRegion> regionSearchAlgorithm = new SearchAlgorithm<IRegion>()
			.AddProperty(o => o.Name, PropertySearchMode.StartsWith)
			.Freeze();
	}
}
