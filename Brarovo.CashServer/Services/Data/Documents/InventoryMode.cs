/*
 * Three values numbered 0 to 2; ContainerWeighting is 0 and so the default.
 */
namespace Brarovo.CashServer.Services.Data.Documents
{
	public enum InventoryMode
	{
		ContainerWeighting,
		ContainersCounting,
		UnitsCalculating
	}
}
