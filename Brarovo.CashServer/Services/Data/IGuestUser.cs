/*
 * Bundles a guest's authentication card info with discount card info, both read-only.
 */
using Brarovo.CashServer.Services.Data.CardParsers;

namespace Brarovo.CashServer.Services.Data {
	public interface IGuestUser {
		IGuestAuthCardInfo AuthCardInfo { get; }

		IDiscountCardInfo DiscountCardInfo { get; }
	}
}
