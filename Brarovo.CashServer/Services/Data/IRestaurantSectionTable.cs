/*
 * Resizable section-plan object bound to one table entity.
 */
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantSectionTable : IRestaurantSectionResizableObject
	{
		ITable Table { get; }
	}
}
