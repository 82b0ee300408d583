/*
 * Loads the deliveries screen data, optionally resetting the search string and date period and
 * applying a problem-deliveries filter.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Controllers.Interfaces
{
	public interface IDeliveriesScreenController : IDisposable
	{
		void InitialLoadData(bool resetSearchStringAndDataPeriod, ProblemDeliveriesFilterInfo problemDeliveriesFilterInfo = null);
	}
}
