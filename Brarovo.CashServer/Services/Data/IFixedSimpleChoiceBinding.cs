/*
 * Read-only binding of a product as a simple modifier: cooking places, amount limits, default and
 * free-of-charge amounts, and rank. It has the same members as IFixedChildChoiceBinding except
 * HideIfDefaultAmount.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {
	public interface IFixedSimpleChoiceBinding {
		IProduct Product { get; }
		IRestaurantSection CookingPlace { get; }
		IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; }
		ICookingPlaceType CookingPlaceType { get; }
		bool CookWithMainDish { get; }
		int MinimumAmount { get; }
		int MaximumAmount { get; }
		int FreeOfChargeAmount { get; }
		int DefaultAmount { get; }
		int Rank { get; }
		bool AmountIndependentOfParentAmount { get; }
	}
}
