/*
 * Three values 0 to 2; CashRegister is 0 and so the default.
 */
namespace Brarovo.CashServer.Services.Data.Hardware
{
	public enum HardwareType
	{
		CashRegister,
		Printer,
		Scales
	}
}
