/*
 * Maps a base tax category to its override for one order type.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface IOverrideVatItem
	{
		IOrderType OrderType { get; }

		ITaxCategory BaseTax { get; }

		ITaxCategory OverrideTax { get; }
	}
}
