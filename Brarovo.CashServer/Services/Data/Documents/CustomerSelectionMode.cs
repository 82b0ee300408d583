/*
 * Three values numbered 0 to 2; NotApplicable is 0, the default for an unset field.
 */
namespace Brarovo.CashServer.Services.Data.Documents
{
	public enum CustomerSelectionMode
	{
		NotApplicable,
		FromList,
		ByPriceCategories,
	}
}
