/*
 * Searches for a courier for a delivery, or assigns the current user as its courier.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Controllers.Interfaces
{
	public interface ICourierOperationsController
	{
		/// <summary>
		/// The result pairs the courier with a SearchCourierState value.
		/// </summary>
		Pair<ICourier, SearchCourierState> SearchCourier(SearchCourierViewMode searchCourierViewMode, IDeliveryModel delivery);

		ICourier AssignCourierCurrentUser();
	}
}
