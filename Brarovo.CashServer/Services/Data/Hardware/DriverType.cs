/*
 * Three values 0 to 2; Generic is 0 and so the default.
 */
namespace Brarovo.CashServer.Services.Data.Hardware
{
	public enum DriverType
	{
		Generic,
		Virtual,
		Null,
	}
}
